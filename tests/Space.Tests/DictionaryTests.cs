/*
 * Checks the shipped dictionary through the SpaceDictionary and OpcDictionary readers. It covers
 * object definitions, their tags, properties and relations, value lists, and how ObjectsFilter
 * turns tags into object types. One test edits a temporary copy of the file to cover a property
 * that has no value list.
 */
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Dictionary.Opc;
using Xunit;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace Space.Tests;

public class DictionaryTests
{
    [Fact]
    public void ShippedDictionaryLoadsThroughDbUtils()
    {
        var dictionary = SpaceFixture.LoadDictionary();

        // The SpodesDevice definition is checked for its type, its electric-meter tag, a
        // historical Value property and a DeviceAddress of 16.
        var device = dictionary.GetObjectByID((int)ObjectConsts.SpodesDevice);
        Assert.Equal(ObjectType.Device, device.Type);
        Assert.True(device.CheckTag(Valnevia.Data.TagID.ClassElectricMeter));
        Assert.True(device.GetProperty(PropertyType.Value).IsHistorical());
        Assert.Equal(16, device.Get<int>(PropertyType.DeviceAddress));
        // A SpodesDevice may sit under a Group, while an agent is linked to a device rather than
        // containing it.
        Assert.Contains(device, dictionary.SupportedSubObjects(dictionary.GetObjectByID((int)ObjectConsts.Group)));
        Assert.Equal(Relation.LinkObject, dictionary.RelationBetweenObjects((int)ObjectConsts.SpodesDeviceAgent, (int)ObjectConsts.SpodesDevice).Type);
        // The shipped dictionary allows three object kinds at the root.
        Assert.Equal(3, dictionary.SupportedObjects(ObjectType.Root, ObjectSubtype.AnySubtype).Count());
    }

    [Fact]
    public void FilterTypesComeFromTheDictionary()
    {
        var dictionary = SpaceFixture.Dictionary;

        // All yields no types. The electric-meter tag on devices yields only SpodesDevice, and the
        // Hidden tag matches no device definition.
        Assert.Empty(ObjectsFilter.All.ToTypes(dictionary));
        Assert.Equal(new[] { ObjectConsts.SpodesDevice }, ObjectsFilter.ByTagsAndCategories(new[] { Valnevia.Data.TagID.ClassElectricMeter }, ObjectType.Device).ToTypes(dictionary));
        Assert.Empty(ObjectsFilter.ByTagsAndCategories(new[] { Valnevia.Data.TagID.Hidden }, ObjectType.Device).ToTypes(dictionary));
    }

    [Fact]
    public void OpcDictionaryReadsValueLists()
    {
        using var connection = DbUtils.CreateConnection(DbUtils.CreateConnectionString(SpaceFixture.DictionaryPath));
        var opc = new OpcDictionary(connection);

        // Value list 1 holds these two strings, in their stored order.
        Assert.Equal(new[] { "9600", "19200" }, opc.EnumsDefinition[1].Values.Select(v => v.ValueDescription));
    }

    [Fact]
    public void OpcPropertyWithoutValueListLoads()
    {
        // The edit goes to a temporary copy, so the shipped file stays unchanged for the other
        // tests.
        var path = Path.Combine(Path.GetTempPath(), $"space-dic-{Guid.NewGuid():N}.db");
        File.Copy(SpaceFixture.DictionaryPath, path);
        // Pooling=False makes disposing the connection close the file, so the edit is on disk
        // before the dictionary opens it.
        using (var connection = new Microsoft.Data.Sqlite.SqliteConnection($"Data Source={path};Pooling=False"))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            // Deletes value list 0 and clears property 1's link, which leaves property 1 with no
            // value list.
            command.CommandText = "DELETE FROM DicEnums WHERE ID = 0; UPDATE DicProperty SET EnumID = NULL WHERE ID = 1;";
            command.ExecuteNonQuery();
        }

        using var dicConnection = DbUtils.CreateConnection(DbUtils.CreateConnectionString(path));
        Assert.Null(new OpcDictionary(dicConnection).GetPropertyByID(1).ValueEnum);
    }
}
