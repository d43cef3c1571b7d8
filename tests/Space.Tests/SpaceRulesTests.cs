/*
 * Checks the rules an AddressSpace takes from its dictionary: which object types may sit where in
 * the tree, which links may be made or closed and when, and how property values are validated
 * against their definitions. It also checks which connection type DbUtils picks from a connection
 * string. Spaces run over the in-memory AddressSpaceStorageStub with the fixture's shared
 * dictionary.
 */
using Microsoft.Data.Sqlite;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Connections;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Xunit;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace Space.Tests;

public class SpaceRulesTests
{
    [Fact]
    public void ObjectsFollowTheDictionaryRelations()
    {
        var space = SpaceFixture.CreateSpace(new AddressSpaceStorageStub());
        _ = space.Roots;
        var root = space.AddObject(null, SpaceFixture.Def(ObjectConsts.PhysicRoot));

        // A Group may not be a root, and a device may not sit directly under the physical root.
        // Both adds throw, and the single root left shows neither was added.
        Assert.Throws<ObjectDefinitionException>(() => space.AddObject(null, SpaceFixture.Def(ObjectConsts.Group)));
        Assert.Throws<ObjectDefinitionException>(() => space.AddObject(root, SpaceFixture.Def(ObjectConsts.SpodesDevice)));
        Assert.Single(space.Roots);
    }

    [Fact]
    public void LinksAreCheckedBeforeTheyChange()
    {
        var space = SpaceFixture.CreateSpace(new AddressSpaceStorageStub());
        var group = space.AddObject(space.AddObject(null, SpaceFixture.Def(ObjectConsts.PhysicRoot)), SpaceFixture.Def(ObjectConsts.Group));
        var meter = space.AddObject(group, SpaceFixture.Def(ObjectConsts.SpodesDevice));
        var channel = space.AddObject(space.AddObject(null, SpaceFixture.Def(ObjectConsts.CommunicationRoot)), SpaceFixture.Def(ObjectConsts.ConnectDirectTcpIp));
        var agent = space.AddObject(channel, SpaceFixture.Def(ObjectConsts.SpodesDeviceAgent));
        var from = DateTimeOffset.UtcNow.AddHours(-2);

        // The link must go from agent to meter, so the reverse is refused. A duplicate of a live
        // link is refused, and so is a deactivation time before the link's start.
        Assert.Throws<ObjectDefinitionException>(() => space.Link((meter, agent, 1d, from, DateTimeOffset.MaxValue)));
        var link = space.Link((agent, meter, 1d, from, DateTimeOffset.MaxValue)).Single();
        Assert.Throws<ObjectLinkInstanceException>(() => space.Link((agent, meter, 1d, from, DateTimeOffset.MaxValue)));
        Assert.Throws<ObjectLinkInstanceException>(() => space.Deactivate((link, from.AddHours(-1))));

        // Closing one hour after the start sets To on the link's first interval. Closing it a
        // second time throws, with the agent's name in the message.
        space.Deactivate((link, from.AddHours(1)));
        Assert.Equal(from.AddHours(1), link.Times[0].To);
        var error = Assert.Throws<ObjectLinkInstanceException>(() => space.Deactivate((link, from.AddHours(1))));
        Assert.Contains(agent.Name, error.Message);
    }

    [Fact]
    public void ValuesAreValidatedAgainstTheirDefinition()
    {
        var address = SpaceFixture.Def(ObjectConsts.SpodesDevice).GetProperty(PropertyType.DeviceAddress);

        Assert.Equal(ValidationResult.Valid, address.ValidateValue(100));
        Assert.Equal(ValidationResult.OutOfRange, address.ValidateValue(70000));
        // A null value passes validation.
        Assert.Equal(ValidationResult.Valid, address.ValidateValue(null));
    }

    [Fact]
    public void TextIsValidatedAgainstEveryConstraint()
    {
        // The constraint string sets three rules the value must meet: at least two characters, at
        // most five, and only word characters. So "a b" fails on the pattern alone.
        var name = new PropertyDefinition(1, 1, "Name", "", PropertyType.Comment, typeof(string), PropertyValueType.String, "",
            default, null, null, @"MinLength(2),MaxLength(5),RegExpr(^\w+$)", Valnevia.Data.AccessRight.ReadWrite, null, [], 0);

        Assert.Equal(ValidationResult.Valid, name.ValidateValue("abc"));
        Assert.Equal(ValidationResult.TooShort, name.ValidateValue("a"));
        Assert.Equal(ValidationResult.TooLong, name.ValidateValue("abcdef"));
        Assert.Equal(ValidationResult.Invalid, name.ValidateValue("a b"));
    }

    [Fact]
    public void ConnectionKindFollowsTheConnectionString()
    {
        Assert.IsType<SqliteConnection>(DbUtils.CreateConnection("Data Source=dictionary.db"));
        using var pg = DbUtils.CreateConnection("Host=127.0.0.1;Database=dictionary");
        Assert.IsType<PostgreSqlDbConnectionWrapper>(pg);
        using var command = pg.CreateCommand();
        // Setting CommandText on the PostgreSQL wrapper strips the square brackets around
        // identifiers.
        command.CommandText = "SELECT [ID] FROM [CfgDicObject]";
        Assert.Equal("SELECT ID FROM CfgDicObject", command.CommandText);
    }
}
