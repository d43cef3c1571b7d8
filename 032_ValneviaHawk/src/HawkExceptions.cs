/*
 * Defines exceptions for an unknown parameter id, an unsupported device type and a protocol a
 * device type does not support. Each one fills a resource format string with its arguments and
 * keeps those arguments as read-only properties for handlers.
 */
using System;

namespace Valnevia.Hawk
{
    public class HawkUnknownParamIdException : HawkException
    {
        /// <summary>
        /// The resource format string receives paramId as argument 0.
        /// </summary>
        public HawkUnknownParamIdException(ulong paramId) : base(String.Format(Properties.Resources.HawkUnknownParamId, paramId))
        {
            ParamId = paramId;
        }

        public ulong ParamId { get; }
    }

    public class UnsupportedDeviceTypeException : HawkException
    {
        public UnsupportedDeviceTypeException(DeviceType deviceType) : base(String.Format(Properties.Resources.UnsupportedDeviceType, deviceType))
        {
            DeviceType = deviceType;
        }

        public DeviceType DeviceType { get; }
    }

    public class UnsupportedProtocolForDeviceTypeException : HawkException
    {
        /// <summary>
        /// The resource format string receives deviceType as argument 0 and protocolType as
        /// argument 1.
        /// </summary>
        public UnsupportedProtocolForDeviceTypeException(DeviceType deviceType, ProtocolType protocolType) : base(String.Format(Properties.Resources.UnsupportedProtocolForDeviceType, deviceType, protocolType))
        {
            DeviceType = deviceType;
            ProtocolType = protocolType;
        }

        public DeviceType DeviceType { get; }
        public ProtocolType ProtocolType { get; }
    }
}
