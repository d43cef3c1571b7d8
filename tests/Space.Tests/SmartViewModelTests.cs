/*
 * Checks that a SmartViewModel over the device address definition turns a string into a number,
 * validates it against that definition and raises ErrorsChanged when the error state changes.
 */
using Valnevia.Controls.Smart.ViewModel;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Xunit;

namespace Space.Tests;

public class SmartViewModelTests
{
    [Fact]
    public void ValueIsNormalisedAndValidatedWithErrorEvents()
    {
        var address = SpaceFixture.Def(ObjectConsts.SpodesDevice).GetProperty(PropertyType.DeviceAddress);
        var model = new SmartViewModel(16, address);
        var errors = new List<string>();
        model.ErrorsChanged += (_, e) => errors.Add(e.PropertyName);

        model.Value = "70000";
        Assert.Equal((70000, true, InfoStateEnum.Error), (model.Value, model.HasErrors, model.State));
        Assert.Equal(SmartViewModel.GetDescriptionByValidationResult(Valnevia.Services.Space.ValidationResult.OutOfRange), model.Message);

        model.Value = "100";
        Assert.Equal((100, false), (model.Value, model.HasErrors));
        // One event fires when 70000 puts the value in error and one when 100 clears it, both
        // named Value.
        Assert.Equal(new[] { "Value", "Value" }, errors);
    }
}
