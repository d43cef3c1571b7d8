/*
 * Maps address-space objects to model objects by the numeric ID of their definition. Device agents
 * become one of four device classes and logical channels one of three channel classes. The
 * IsSupported checks and the create switches list the same IDs, so callers such as the loader can
 * filter links with IsSupportedChannel or IsSupportedDevice first and then create without reaching
 * the default branch. The two-argument CreateDevice builds the device and then attaches it to a
 * channel.
 */
using System;
using Grid;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Strings.Properties;
using ChannelObject = Valnevia.Swift.Model.Objects.Channel;

namespace Valnevia.Swift.Model.Core
{
    internal static class Factory
    {
        #region Public

        /// <summary>
        /// Checks run in a fixed order: null argument, supported definition, then the agent's
        /// device. Each failure throws before any object is built, and both the resolved device
        /// object and the agent itself are handed to the constructor.
        /// </summary>
        public static Device CreateDevice(IObjectBase agent)
        {
            if (agent == null)
                throw new ArgumentNullException(nameof(agent));

            if(!IsSupportedDevice(agent))
                throw new SwiftException(string.Format(Resources.ObjectIsNotSupportedDeviceAgent, agent.Name, agent.Id));

            IObjectBase device = agent.DeviceForAgent();
            if (device == null)
                throw new SwiftException(string.Format(Resources.AgentWithOutDeviceError, agent.Name));
            switch ((ObjectConsts)agent.Definition.ID)
            {
                case ObjectConsts.MIRC04Dcu:
                    return new ValneviaC04(device, agent);
                case ObjectConsts.MIRC05Dcu:
                    return new ValneviaC05(device, agent);
                case ObjectConsts.MIRC07Dcu:
                    return new ValneviaC07(device, agent);
                case ObjectConsts.VALNEVIAMk01Dcu:
                    return new ValneviaMk01(device, agent);
                // Reached only if IsSupportedDevice accepts an ID that this switch lacks, so a new
                // device type must be added to both lists.
                default:
                    throw new SwiftException(Resources.LogicErrorInProgram);
            }
        }
        /// <summary>
        /// Unlike CreateDevice, needs no second object: the channel class is built from the logical
        /// channel alone, after the null and support checks.
        /// </summary>
        public static ChannelObject CreateChannel(IObjectBase logicalChannel)
        {
            if (logicalChannel == null)
                throw new ArgumentNullException(nameof(logicalChannel));

            if(!IsSupportedChannel(logicalChannel))
                throw new SwiftException(string.Format(Resources.ObjectIsNotSupportedLogicalChannel, logicalChannel.Name, logicalChannel.Id));

            switch ((ObjectConsts)logicalChannel.Definition.ID)
            {
                case ObjectConsts.TcpIpChannel:
                    return new TcpIpChannel(logicalChannel);
                case ObjectConsts.SerialChannel:
                    return new SerialChannel(logicalChannel);
                case ObjectConsts.Mb01Channel:
                    return new Mb02Channel(logicalChannel);
                default:
                    throw new SwiftException(Resources.LogicErrorInProgram);
            }
        }

        /// <summary>
        /// Throws on a null argument instead of returning false, so it cannot serve as a
        /// null-tolerant filter.
        /// </summary>
        public static bool IsSupportedChannel(IObjectBase logicalChannel)
        {
            if (logicalChannel == null)
                throw new ArgumentNullException(nameof(logicalChannel));

            switch ((ObjectConsts)logicalChannel.Definition.ID)
            {
                case ObjectConsts.SerialChannel:
                case ObjectConsts.TcpIpChannel:
                case ObjectConsts.Mb01Channel:
                    return true;
                default:
                    return false;
            }
        }
        public static bool IsSupportedDevice(IObjectBase agent)
        {
            if(agent == null)
                throw new ArgumentNullException(nameof(agent));

            switch ((ObjectConsts)agent.Definition.ID)
            {
                case ObjectConsts.MIRC04Dcu:
                case ObjectConsts.MIRC05Dcu:
                case ObjectConsts.MIRC07Dcu:
                case ObjectConsts.VALNEVIAMk01Dcu:
                    return true;
                default:
                    return false;
            }
        }

        public static Device CreateDevice(IObjectBase deviceAgent, ChannelObject channel)
        {
            Device device = CreateDevice(deviceAgent);
            device.SetChannel(channel);
            return device;
        }

        #endregion
    }
}
