/*
 * Covers SpaceLogic and the services around it on the tree from Fixture.Tree. It tests copying
 * subtrees with their values and history, text search with hops and finders, and SpaceMigration
 * between two dictionaries. The migration tests keep the AddressSpaceStorageStub, so a space can
 * be recreated from it under the newer dictionary.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.Logic;
using Valnevia.Services.Space.Migration;
using Valnevia.Services.Space.Search;
using Valnevia.Services.Space.Search.Finders;
using Valnevia.Space;
using Valnevia.Space.Storage;
using Xunit;

namespace SpaceServices.Tests;

public class SpaceServicesTests
{
    [Fact]
    public void CopiesASubtreeWithItsValues()
    {
        // Tree returns a space with a root, a group and a channel; this test does not use the
        // channel.
        var (space, root, group, _) = Fixture.Tree();
        var logic = new SpaceLogic(space);
        var meter = logic.AddObject(group, Fixture.Def(ObjectConsts.SpodesDevice));
        space.UpdateProperty(space, meter[PropertyType.SerialNumber], "SN-1", Quality.Good, DateTimeOffset.Now);

        // Copies group under root together with its Contains children and names the copy "Copy".
        var copy = CopyObjects.CopyObject(logic, space, root, group, CancellationToken.None, "Copy", CopyObjects.CopyContains);

        Assert.Equal("Copy", copy.Name);
        Assert.Same(root, copy.Parent());
        var copiedMeter = copy.Children().Single();
        Assert.NotSame(meter, copiedMeter);
        Assert.Equal("SN-1", copiedMeter[PropertyType.SerialNumber].Value);
        // Copying group into meter, one of its own descendants, must throw.
        Assert.Throws<Exception>(() => CopyObjects.CopyObject(logic, space, meter, group, CancellationToken.None, null, CopyObjects.CopyContains));
    }

    [Fact]
    public void CopyKeepsEachHistoryValueOnce()
    {
        var (space, root, group, _) = Fixture.Tree();
        var logic = new SpaceLogic(space);
        var meter = logic.AddObject(group, Fixture.Def(ObjectConsts.SpodesDevice));
        var now = DateTimeOffset.UtcNow;
        // A current value of 5, plus an older value of 3 timestamped one hour earlier.
        space.UpdateProperty(space, meter[PropertyType.Value], 5d, Quality.Good, now);
        space.UpdateProperty(space, meter[PropertyType.Value], 3d, Quality.Good, now.AddHours(-1));

        var copy = CopyObjects.CopyObject(logic, space, root, group, CancellationToken.None, "Copy", CopyObjects.CopyContains);

        // After skipping the first entry, the copied history holds the older 3 exactly once.
        Assert.Equal(new object[] { 3d }, copy.Children().Single()[PropertyType.Value].Values.Skip(1).Select(v => v.Value));
    }

    [Fact]
    public void FindsObjectsByText()
    {
        var (space, root, group, channel) = Fixture.Tree();
        var logic = new SpaceLogic(space);
        // After the rename, only the group's name contains "north", in any letter case.
        space.Rename(space, (group, "Substation North"));
        space.AddObject(root, ObjectConsts.Group, "Substation South");
        logic.AddDevice(channel, ObjectConsts.SpodesDevice, out var agent, out _);
        // This address text is what the communication finder searches.
        space.UpdateProperty(space, agent[PropertyType.VALUE], "10.0.0.7", Quality.Good, DateTimeOffset.Now);

        // The lowercase query finds the group but not "Substation South".
        var byName = ObjectsSearcher.Find(space, SearchObjectsArg.ByName("north", ObjectsFilter.All, Array.Empty<Guid>()));
        Assert.Equal(new[] { group }, byName);
        var feeder = space.AddObject(group, ObjectConsts.Group, "North feeder");
        // Starting at root and hopping to alive children returns only group, not the newer "North
        // feeder".
        Assert.Equal(new[] { group }, ObjectsSearcher.Find(space, SearchObjectsArg.ByName("north", ObjectsFilter.All, new[] { root.GlobalId }).WithHopArgs(HopArgs.AliveChildren)));
        // Starting at the feeder and hopping to alive parents finds group, but not its sibling
        // "Substation South".
        Assert.Equal(new[] { group }, ObjectsSearcher.Find(space, SearchObjectsArg.ByName("substation", ObjectsFilter.All, new[] { feeder.GlobalId }).WithHopArgs(HopArgs.AliveParents)));

        var processor = new SearchProcessor<SpaceObject>();
        processor.RegisterFinder(new CommunicationFinder(space));
        // A query with the finder's prefix matches a fragment of the agent's address. A fragment
        // that does not match, or an unknown prefix, returns nothing.
        Assert.Equal(new[] { agent }, processor.SearchObjects("Связь: 0.0.7"));
        Assert.Empty(processor.SearchObjects("Связь: 192.168"));
        Assert.Empty(processor.SearchObjects("Нет такого: 1"));
    }

    [Fact]
    public void MigrationAddsTheNewDictionarysProperties()
    {
        var storage = new AddressSpaceStorageStub();
        var (space, _, group, _) = Fixture.Tree(storage);
        // The newer dictionary is the shipped one plus one relation row with the default 'none',
        // which the assertion reads back as the group's SerialNumber.
        var newer = Fixture.LoadDictionary(
            "INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (900, 600033, 987, 'none', NULL, 'Номер', 0, 0, NULL, NULL, 2, NULL, NULL);");

        var migrated = new SpaceMigration(space, storage, Fixture.Dictionary, newer, NullLogger.Instance).Migrate();

        // One property is added to the existing objects.
        Assert.Equal(1, migrated);
        var reopened = Fixture.CreateSpace(storage, newer);
        Assert.Equal("none", reopened.GetObjectById(group.Id)[PropertyType.SerialNumber].Value);
        // A second run on the migrated space finds nothing left to add.
        Assert.Equal(0, new SpaceMigration(reopened, storage, Fixture.Dictionary, newer, NullLogger.Instance).Migrate());
    }

    [Fact]
    public void MigrationFillsARaisedRequiredCount()
    {
        var storage = new AddressSpaceStorageStub();
        var (space, _, _, channel) = Fixture.Tree(storage);
        // Before migration, one child of definition 700010 exists under channel.
        space.AddObject(channel, Fixture.Def((ObjectConsts)700010));
        // The two dictionaries differ only in the required count of relation 700201: at least one
        // in the older, exactly three in the newer.
        var older = Fixture.LoadDictionary("UPDATE CfgRelObjects SET MinNum = 1 WHERE ID = 700201;");
        var newer = Fixture.LoadDictionary("UPDATE CfgRelObjects SET MinNum = 3, MaxNum = 3 WHERE ID = 700201;");

        new SpaceMigration(space, storage, older, newer, NullLogger.Instance).Migrate();

        // Migration adds the two missing children so that three are present.
        Assert.Equal(3, channel.Children().Count(c => c.Definition.ID == 700010));
    }
}
