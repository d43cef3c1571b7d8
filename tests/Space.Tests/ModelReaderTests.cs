/*
 * Checks that SpaceObjectReader projects a tree of space objects into attribute-mapped classes.
 * SpaceObjectType picks the objects of that type, plain properties take the object's id and name,
 * SpaceProperty properties take property values, and SpaceChildren collects child objects of the
 * mapped child type. A class with no mapping is refused with InvalidOperationException.
 */
using Valnevia.Data.Space;
using Valnevia.Space.Extensions.Shared.MappedModels.Mapping.Attributes;
using Valnevia.Space.Storage;
using Valnevia.Space3.Extensions.EntityReader;
using Xunit;

namespace Space.Tests;

public class ModelReaderTests
{
    [SpaceObjectType(ObjectConsts.Group)]
    public class GroupModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        [SpaceProperty(PropertyType.Comment)] public string Comment { get; set; }
        [SpaceChildren] public MeterModel[] Meters { get; set; }
    }

    [SpaceObjectType(ObjectConsts.SpodesDevice)]
    public class MeterModel
    {
        public string Name { get; set; }
        [SpaceProperty(PropertyType.SerialNumber)] public string Serial { get; set; }
        [SpaceProperty(PropertyType.DeviceAddress)] public int Address { get; set; }
    }

    public class Unmapped
    {
        public string Name { get; set; }
    }

    [Fact]
    public void SpaceObjectsProjectIntoModels()
    {
        var space = SpaceFixture.CreateSpace(new AddressSpaceStorageStub());
        var root = space.AddObject(null, SpaceFixture.Def(ObjectConsts.PhysicRoot));
        var group = space.AddObject(root, SpaceFixture.Def(ObjectConsts.Group));
        var meter = space.AddObject(group, SpaceFixture.Def(ObjectConsts.SpodesDevice));
        space.Rename(space, (group, "Substation"), (meter, "Meter"));
        // Only the serial number is set, so Comment and Address keep whatever a new object has.
        space.UpdateProperty(space, meter[PropertyType.SerialNumber], "42", Quality.Good, DateTimeOffset.Now);

        var model = new SpaceObjectReader(space).Read<GroupModel>().Single();

        // An unset comment reads as an empty string.
        Assert.Equal((group.Id, "Substation", ""), (model.Id, model.Name, model.Comment));
        var child = Assert.Single(model.Meters);
        // Address reads 16 without ever being set.
        Assert.Equal(("Meter", "42", 16), (child.Name, child.Serial, child.Address));
        Assert.Throws<InvalidOperationException>(() => new SpaceObjectReader(space).Read<Unmapped>().ToList());
    }
}
