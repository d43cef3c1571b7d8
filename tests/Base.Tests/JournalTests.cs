/*
 * Checks the journal's PutRecord and two licence option types. PutRecord is built through its long
 * and short constructors, then compared field by field, round-tripped through System.Text.Json,
 * compared by value and hash, and fed blank product or module names. The option types are checked
 * only for the JSON they produce.
 */
using System.Text.Json;
using Valnevia.Journal;
using Valnevia.Licensing.ProductOptions;
using Xunit;

namespace Base.Tests;

public class JournalTests
{
    /// <summary>
    /// One fixed instant for every record, so records built separately in a test are equal and
    /// round-tripped timestamps can be compared exactly.
    /// </summary>
    static readonly DateTimeOffset At = new(2024, 5, 6, 7, 8, 9, TimeSpan.FromHours(3));

    [Fact]
    public void PutRecord_CarriesTheEventAndSurvivesJson()
    {
        var record = new PutRecord("Swift", "Hawk", "scope-1", "Meter", "server", "10.0.0.5", Code.ChangeProperty,
            "{}", At, "admin", "Period", 30, 15, "by hand");
        Assert.Equal(("server", "10.0.0.5", "by hand"), (record.Host, record.SourceHost, record.Comment));
        var back = JsonSerializer.Deserialize<PutRecord>(JsonSerializer.Serialize(record))!;
        Assert.Equal((record.Product, record.Module, record.Scope, record.Object, record.Code, record.Timestamp),
            (back.Product, back.Module, back.Scope, back.Object, back.Code, back.Timestamp));
        // Value is held as object, so System.Text.Json hands it back as a JsonElement rather than
        // the int 30 that went in.
        Assert.Equal(30, ((JsonElement)back.Value!).GetInt32());
        Assert.Equal("admin", back.User);
    }

    [Fact]
    public void PutRecord_ShortFormsDefaultHostUserAndParameter()
    {
        var a = new PutRecord("Swift", "Hawk", "pc-1", Code.Started, At);
        // The short form takes the host as its third argument, leaves user, parameter and scope
        // empty, and leaves extended data null.
        Assert.Equal(("pc-1", "", "", "", null), (a.Host, a.User, a.Parameter, a.Scope, a.ExtendedData));
        var b = new PutRecord("Swift", "Hawk", "pc-1", Code.Started, "data", At, "admin", "Rate", 1, 0);
        Assert.Equal(("data", "pc-1", (object)0), (b.ExtendedData, b.Host, b.PreviousValue));
        Assert.Equal(a, new PutRecord("Swift", "Hawk", "pc-1", Code.Started, At));
        Assert.Equal(a.GetHashCode(), new PutRecord("Swift", "Hawk", "pc-1", Code.Started, At).GetHashCode());
        // Records compare by value: the same arguments give equal records and equal hashes, while
        // adding a user makes them differ.
        Assert.NotEqual(a, new PutRecord("Swift", "Hawk", "pc-1", Code.Started, At, "admin"));
    }

    [Theory]
    [InlineData(" ", "Hawk")]
    [InlineData("Swift", "")]
    public void PutRecord_RefusesMissingProductOrModule(string product, string module)
    {
        Assert.Throws<ArgumentException>(() => new PutRecord(product, module, "pc-1", Code.Started, At));
        // Both constructors reject a whitespace-only product and an empty module.
        Assert.Throws<ArgumentException>(() => new PutRecord(product, module, "s", "o", "h", "pc-1", Code.Started, "d", At, "u", "p", 1, 0, "c"));
    }

    [Fact]
    public void LicenceLimits_ToJson()
    {
        Assert.Equal("{\"MaxDevicesCount\":250}", new EmAccountingModuleOptions(250).ToJson());
        // ulong.MaxValue is written as its exact integer, not as a rounded floating-point number.
        Assert.Equal("{\"MaxChannelsCount\":18446744073709551615}", new Opc5Options(ulong.MaxValue).ToJson());
    }
}
