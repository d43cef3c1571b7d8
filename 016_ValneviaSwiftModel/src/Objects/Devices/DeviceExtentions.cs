/*
 * Maps device type codes to this model's device types: a DeviceCodeInfo's numeric type is cast to
 * ObjectConsts and translated case by case, with four MIRC types mapped to their C counterparts.
 */
using Grid;
using Valnevia.Data.Tariffs;
using VELRENIA.Model;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.Common;
using Valnevia.Services.Space.Logic;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public static class DeviceExtentions
    {
		public static ObjectConsts SwiftDeviceType(this DeviceCodeInfo info)
            => ((ObjectConsts)info.DeviceType).VelreniaToSwiftDeviceType();

        public static ObjectConsts VelreniaToSwiftDeviceType(this ObjectConsts velreniaType)
        {
            switch (velreniaType)
            {
                case ObjectConsts.DeviceType_MIRC01:
                    return ObjectConsts.DeviceType_C01;
                case ObjectConsts.DeviceType_MIRC04:
                    return ObjectConsts.DeviceType_C04;
                case ObjectConsts.DeviceType_MIRC05:
                    return ObjectConsts.DeviceType_C05;
                case ObjectConsts.DeviceType_MIRC07:
                    return ObjectConsts.DeviceType_C07;
                // Any type outside the four mapped ones throws NotImplementedException instead of
                // returning a value, so callers get no fallback type.
                default:
                    throw new System.NotImplementedException("Неподдерживаемый тип устройства");
            }
        }
    }
}
