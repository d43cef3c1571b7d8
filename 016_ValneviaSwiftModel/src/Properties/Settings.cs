using System.IO;

namespace Valnevia.Swift.Model.Properties
{
    /// <summary>
    /// Settings of the configurator model: the files it reads, relative to its assembly folder.
    /// </summary>
    public sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        /// <summary>Folder of the dictionaries (event codes, HopeToDevice, DLMS codes).</summary>
        public string DictionariesFolder { get; set; } = "Dictionaries";

        public string EventCodesXml { get; set; } = "EventCodes.xml";

        public string HopeToDeviceCodeXml { get; set; } = "HopeToDevice.xml";

        /// <summary>Texts of the status and hardware failure register bits, in <see cref="DictionariesFolder"/>.</summary>
        public string DeviceStateXml { get; set; } = "DeviceState.xml";

        public string ThresholdsDefaultsXml { get; set; } = Path.Combine("Dictionaries", "ThresholdsDefaults.xml");

        public string ThresholdActionsXml { get; set; } = Path.Combine("Dictionaries", "ThresholdActions.xml");

        public string RelayActionsXml { get; set; } = Path.Combine("Dictionaries", "RelayActions.xml");

        public string DefaultYearScheduleFilePath { get; set; } = Path.Combine("Dictionaries", "DefaultYearSchedule.xml");

        /// <summary>Sandboxes started per logical processor for local command execution.</summary>
        public int MaxCountSandboxForLogicProcessor { get; set; } = 1;
    }
}
