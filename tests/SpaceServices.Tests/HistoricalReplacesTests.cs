/*
 * Exercises SpaceHistoricalReplacesLogic, which records, as dated links, which object fills a
 * one-to-one slot of another over time. The first test replaces a group's meter, refuses a repeat
 * and a self-target, deletes the replace, then replaces again with a newly created device. The
 * second moves a meter to another group and back.
 */
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.HistoricalReplaces;
using Valnevia.Services.Space.Logic;
using Xunit;

namespace SpaceServices.Tests;

public class HistoricalReplacesTests
{
    [Fact]
    public void ReplacesTheMeterOfAGroupInTime()
    {
        var (space, _, group, _) = Fixture.Tree();
        var logic = new SpaceLogic(space);
        // The first meter is added through SpaceLogic under the group and heads the history. The
        // second starts in the external devices storage.
        var first = logic.AddObject(group, Fixture.Def(ObjectConsts.SpodesDevice));
        var second = space.AddObject(space.GetObjectsByType(ObjectConsts.PknOutsideDevices).Single(), Fixture.Def(ObjectConsts.SpodesDevice));
        var replaces = new SpaceHistoricalReplacesLogic(space, logic);
        var spec = ReplaceSpecification.OneToOne(ObjectConsts.Group, ObjectConsts.SpodesDevice);
        var at = new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero);

        replaces.MakeReplace(group, second, at, spec);
        var history = replaces.GetReplaces(group, spec).OrderBy(r => r.Interval.From).ToList();
        Assert.Equal(new[] { first, second }, history.Select(r => r.Target));
        // Replacing at a given time closes the old holder's interval there and leaves the new
        // holder's interval open until MaxValue.
        Assert.Equal((at, DateTimeOffset.MaxValue), (history[0].Interval.To, history[1].Interval.To));
        Assert.Throws<InvalidOperationException>(() => replaces.MakeReplace(group, second, at, spec));
        // Repeating the same replace at the same time throws InvalidOperationException, and so
        // does naming the group as its own target.
        Assert.Throws<InvalidOperationException>(() => replaces.MakeReplace(group, group, at.AddDays(1), spec));

        // Deleting the replace removes its link and reopens the first meter's interval to
        // MaxValue.
        Assert.True(replaces.DeleteReplace(group, second, at, spec).IsLinkDeleted);
        Assert.Equal(DateTimeOffset.MaxValue, Assert.Single(replaces.GetReplaces(group, spec)).Interval.To);

        var created = replaces.MakeReplaceWithCreate(group, ObjectConsts.SpodesDevice, at.AddDays(2), spec);
        Assert.Equal(new[] { first, created }, replaces.GetReplaces(group, spec).OrderBy(r => r.Interval.From).Select(r => r.Target));
        // MakeReplaceWithCreate creates a device of the given type and closes the first meter's
        // interval at the replace time.
        Assert.Equal(at.AddDays(2), replaces.GetReplaces(group, spec).Single(r => r.Target == first).Interval.To);
    }

    [Fact]
    public void MovingAMeterBackToItsGroupReusesTheLink()
    {
        var (space, root, first, _) = Fixture.Tree();
        var meter = new SpaceLogic(space).AddObject(first, Fixture.Def(ObjectConsts.SpodesDevice));
        var second = space.AddObject(root, Fixture.Def(ObjectConsts.Group));
        var replaces = new SpaceHistoricalReplacesLogic(space, new SpaceLogic(space));
        // With LinkDirection.Up the slot is followed through the meter's incoming links, so what
        // gets replaced is the group above the meter.
        var spec = ReplaceSpecification.OneToOne(ObjectConsts.SpodesDevice, ObjectConsts.Group, Valnevia.Space.LinkDirection.Up);
        var at = new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero);

        replaces.MakeReplace(meter, second, at, spec);
        replaces.MakeReplace(meter, first, at.AddDays(1), spec);

        Assert.Equal(new[] { first, second, first }, replaces.GetReplaces(meter, spec).OrderBy(r => r.Interval.From).Select(r => r.Target));
        // Three history entries rest on two incoming group links, so the return to the first group
        // reuses its earlier link instead of making a third.
        Assert.Equal(2, meter.AllIncomingLinks.Count(l => l.From.Is(ObjectConsts.Group)));
    }
}
