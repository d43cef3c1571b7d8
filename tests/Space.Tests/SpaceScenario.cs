using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Xunit;

namespace Space.Tests;

/// <summary>
/// One pass over a space the way its callers use it: build a small tree, change it, then read it
/// back through a second space over the same storage.
/// </summary>
public static class SpaceScenario
{
    public static void BuildChangeAndReopen(Func<ISpaceStorage> openStorage, bool storesValues = true, bool keepsHistory = true)
    {
        var space = SpaceFixture.CreateSpace(openStorage());
        var events = new List<string>();
        space.ObjectsCreated += (_, e) => events.Add("created");
        space.ObjectsChanged += (_, e) => events.Add("changed");
        space.PropertiesChanged += (_, e) => events.Add("property");
        space.LinksCreated += (_, e) => events.Add("linked");
        space.LinksDeactivated += (_, e) => events.Add("unlinked");

        Assert.Empty(space.Roots);
        var root = space.AddObject(null, SpaceFixture.Def(ObjectConsts.PhysicRoot));
        var group = space.AddObject(root, SpaceFixture.Def(ObjectConsts.Group));
        var meter = space.AddObject(group, SpaceFixture.Def(ObjectConsts.SpodesDevice));
        var channel = space.AddObject(space.AddObject(null, SpaceFixture.Def(ObjectConsts.CommunicationRoot)), SpaceFixture.Def(ObjectConsts.ConnectDirectTcpIp));
        var agent = space.AddObject(channel, SpaceFixture.Def(ObjectConsts.SpodesDeviceAgent));

        space.Rename(space, (meter, "Meter 1"));
        var serial = meter[PropertyType.SerialNumber];
        space.UpdateProperty(space, serial, "0123456789", Quality.Good, DateTimeOffset.Now);
        // Value is tagged Historical: an older reading goes to its history, the live value stays
        var now = DateTimeOffset.UtcNow;
        space.UpdateProperty(space, meter[PropertyType.Value], 5d, Quality.Good, now);
        space.UpdateProperty(space, meter[PropertyType.Value], 3d, Quality.Good, now.AddHours(-1));
        var installed = DateTimeOffset.UtcNow.AddDays(-1);
        var link = space.Link((agent, meter, 1d, installed, DateTimeOffset.MaxValue)).Single();
        space.Deactivate((link, DateTimeOffset.UtcNow));

        // each added object raises its creation and the link from its owner
        var expected = Enumerable.Repeat(new[] { "created", "linked" }, 6).SelectMany(e => e)
            .Concat(new[] { "changed", "property", "property", "linked", "unlinked" });
        Assert.Equal(expected, events);
        Assert.Equal("0123456789", meter[PropertyType.SerialNumber].Value);
        Assert.False(link.IsAlive());
        Assert.Equal(2, space.Roots.Count);

        // property values reach the storage through the space's write queue
        Assert.True(space.IsPropertyQueueEmpty.Wait(TimeSpan.FromSeconds(20)));
        var reopened = SpaceFixture.CreateSpace(openStorage());
        var read = reopened.GetObjectById(meter.Id);
        Assert.Equal("Meter 1", read.Name);
        Assert.Equal(16, read[PropertyType.DeviceAddress].Value);
        if (storesValues) // the in-memory stub keeps no value updates
            Assert.Equal(("0123456789", 5d), (read[PropertyType.SerialNumber].Value, read[PropertyType.Value].Value));
        if (keepsHistory) // the SQLite file keeps no history
            Assert.Contains(3d, read[PropertyType.Value].Values.Select(v => v.Value));
        Assert.Equal(new[] { meter.Id }, reopened.GetObjectsByType(ObjectConsts.SpodesDevice).Select(o => o.Id));
        Assert.Equal(2, reopened.Roots.Count);
        Assert.Equal(4, reopened.LoadRecursive(reopened.Roots)); // group, meter, channel, agent
        Assert.Equal(group.Id, read.AllIncomingLinks.Single(l => l.Definitition.Type == Relation.Contains).From.Id);

        // a property lost in the storage is added back to the object
        openStorage().RemoveProperties(new[] { group[PropertyType.Comment].Id });
        var third = SpaceFixture.CreateSpace(openStorage());
        var loaded = third.GetObjectById(group.Id);
        Assert.Null(loaded[PropertyType.Comment]);
        var comment = third.AddProperties((loaded, new[] { loaded.Definition.GetProperty(PropertyType.Comment).ToPropertyArgs() })).Single();
        Assert.Same(comment, loaded[PropertyType.Comment]);

        // deactivating an object closes its links and raises its event
        var deactivated = new List<int>();
        third.ObjectsDeactivated += (_, e) => deactivated.AddRange(e.Objects.Select(o => o.Id));
        var thirdAgent = third.GetObjectById(agent.Id);
        var owner = thirdAgent.AllIncomingLinks.Single(l => l.Definitition.Type == Relation.Contains);
        third.Deactivate((thirdAgent, DateTimeOffset.UtcNow));
        Assert.Equal(new[] { agent.Id }, deactivated);
        Assert.False(owner.IsAlive());

        reopened.Delete(reopened.GetObjectById(group.Id));
        Assert.Null(SpaceFixture.CreateSpace(openStorage()).GetObjectById(group.Id));
    }
}
