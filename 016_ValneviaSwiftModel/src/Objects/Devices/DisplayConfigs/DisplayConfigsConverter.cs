/*
 * Converts display configurations between serialized bytes and ConfigDisplay objects. Each item in
 * the bytes is an address: class ID, logical name and attribute. Each Ids entry in ConfigDisplay
 * is a Measures value, and every measure maps to one address.
 */
using System.Linq;
using Grid;
using Valnevia.Data.Display;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;


namespace Valnevia.Swift.Model.Objects.Devices.DisplayConfigs
{
    using Measures = Valnevia.Data.Display.Measures;
    public class DisplayConfigsConverter
    {
        /// <summary>
        /// Builds a fresh ConfigDisplay whose Ids are decoded from the bytes. Name is not set.
        /// </summary>
        public static ConfigDisplay ToSunriseModel(byte[] config)
        {
            var configDisplay = new ConfigDisplay();
            FillConfig(config, configDisplay);
            return configDisplay;
        }

        private static void FillConfig(byte[] config, ConfigDisplay sunriseConfig)
        {
            var dlmsItems = new DLMSArray<CaptureObjectDefinition>();
            // Decoding starts at offset 0, so the buffer must begin with the array itself.
            dlmsItems.Deserialize(config, 0);

            sunriseConfig.Ids = dlmsItems.Items
                .Select(x => ParameterFactory.Create(x.CID, x.LogicalName, x.AttributeIndex).ToMeasure())
                .ToArray();
        }

        /// <summary>
        /// Writes the encoded config straight into the parameter's Value.
        /// </summary>
        public static void ToSwiftModel(ConfigDisplay sunriseConfig, TypedParameter<byte[]> config)
        {
            config.Value = GetDlms(sunriseConfig);
        }

        /// <summary>
        /// When the device has the DisplayParametersWithoutPhaseAccounting tag, the config is
        /// encoded unchanged. Otherwise the phase A and phase B current measures are removed first.
        /// </summary>
        public static void ToDlmsData(ConfigDisplay sunriseConfig, Device device, out byte[] config)
        {
            var data = device.DeviceObject.CheckTag(TagID.DisplayParametersWithoutPhaseAccounting)
                ? sunriseConfig
                : GetNotPhaseAccountData(sunriseConfig);

            config = GetDlms(data);
        }

        /// <summary>
        /// Returns a copy that keeps Name and the order of the remaining Ids. Only phase A and
        /// phase B current are dropped.
        /// </summary>
        private static ConfigDisplay GetNotPhaseAccountData(ConfigDisplay data)
        {
            return new ConfigDisplay
            {
                Name = data.Name,
                Ids = data.Ids.Where(x => x != Measures.Device_Current_PhaseA && x != Measures.Device_Current_PhaseB)
                    .ToArray()
            };
        }

        /// <summary>
        /// Items are added in Ids order, so the display sequence is preserved in the bytes.
        /// </summary>
        private static byte[] GetDlms(ConfigDisplay config)
        {
            var dlmsItems = new DLMSArray<CaptureObjectDefinition>();
            foreach (var measures in config.Ids)
            {
                dlmsItems.Items.Add(BuildCaptureObjectDefinition(measures));
            }

            return dlmsItems.SerializeWithType();
        }

        /// <summary>
        /// The class ID is narrowed to ushort and the attribute to sbyte to fit
        /// CaptureObjectDefinition.
        /// </summary>
        private static CaptureObjectDefinition BuildCaptureObjectDefinition(Measures id)
        {
            var captureObject = id.ToParameterAddress();
            return new CaptureObjectDefinition(
                (ushort)captureObject.ClassId,
                captureObject.LogicalName,
                (sbyte)captureObject.Attribute);
        }
    }
}
