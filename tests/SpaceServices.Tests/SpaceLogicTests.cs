using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.Logic;
using Valnevia.Space.Dictionary;
using Xunit;

namespace SpaceServices.Tests;

public class SpaceLogicTests
{
    [Fact]
    public void DevicesFollowTheDictionaryRules()
    {
        var (space, root, group, channel) = Fixture.Tree();
        var logic = new SpaceLogic(space);

        Assert.Equal(new[] { ObjectConsts.SpodesDevice }, logic.AllowedDefinitionsToCreate(group).Select(d => (ObjectConsts)d.ID));

        // a device added through a channel is made in the external devices storage, its agent under the channel
        logic.AddDevice(channel, ObjectConsts.SpodesDevice, out var agent, out var device);
        Assert.Equal(ObjectConsts.SpodesDeviceAgent, (ObjectConsts)agent.Definition.ID);
        Assert.Same(channel, agent.Parent());
        Assert.Equal(ObjectConsts.PknOutsideDevices, (ObjectConsts)device.Parent().Definition.ID);
        Assert.Same(device, agent.DeviceForAgent());
        Assert.Equal(1, device.GetNumber());

        // a second agent for the same device, then the device alone in a group
        var second = logic.AddAgentForDevice(channel, device);
        Assert.Same(device, second.GetDevice());
        var meter = logic.AddObject(group, Fixture.Def(ObjectConsts.SpodesDevice));
        Assert.Same(group, meter.Parent());

        // removing an agent keeps a device that another agent still uses; removing the device takes its agents
        logic.RemoveObject(second);
        Assert.True(second.IsZombi);
        Assert.False(device.IsZombi);
        logic.RemoveObjects(new[] { device });
        Assert.True(agent.IsZombi && device.IsZombi);
    }

    [Fact]
    public void AdditionsTheDictionaryDoesNotAllowAreRefused()
    {
        var (space, root, group, channel) = Fixture.Tree();
        var logic = new SpaceLogic(space);

        Assert.Throws<AddressSpaceException>(() => logic.AddObject(group, Fixture.Def(ObjectConsts.ConnectDirectTcpIp)));
        Assert.Throws<ArgumentException>(() => logic.AddDevice(channel, ObjectConsts.Group, out _, out _));
        Assert.Throws<ArgumentException>(() => logic.AddAgentForDevice(channel, group));
        Assert.DoesNotContain(logic.AllowedDefinitionsToCreate(channel), d => d.IsAgent());
        Assert.False(logic.IsAllowDelete(null));
    }
}
