/*
 * Holds one row of the device table: identifying codes, electrical ratings, interface and slot
 * flags, and free-text fields. XmlParser fills it property by property when it reads the table,
 * and ILorlaVexInfo exposes it read-only. Default is one shared instance that lookups return when
 * a serial number has no match, and IsDefault tells it apart by reference. String properties start
 * empty rather than null, so an unparsed object or Default yields empty strings.
 */
using System.Xml.Serialization;

namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Описание кода устройства.
    /// </summary>
    [XmlType(TypeName = "DeviceCodeInfo")]
    public class DeviceCodeInfo : ILorlaVexInfo
    {
        /// <summary>
        /// Информация об устройстве по-умолчанию (для случаев, когда программа не смогла определить устройство).
        /// </summary>
        public static DeviceCodeInfo Default { get; } = new DeviceCodeInfo
        {
            AccuracyClassP = string.Empty,
            AccuracyClassQ = string.Empty,
            DeviceCode = string.Empty,
            DeviceName = string.Empty,
            ExchangeProtocol = string.Empty,
            LinkChannels = string.Empty,
            PowerSupplyVoltage = string.Empty,
            Relays = string.Empty,
        };

        /// <summary>
        /// The XmlElement names match the keys of XmlParser's rule table, but that parser sets
        /// properties through its own table rather than reading these attributes.
        /// </summary>
        [XmlElement("DeviceCode")]
        public string DeviceCode { get; set; } = string.Empty;

        /// <summary>
        /// The factory keys its lookup on this value. It is matched against the first six digits of
        /// a serial number parsed as an integer, so leading zeros are not kept.
        /// </summary>
        [XmlElement("HopeCode")]
        public int HopeCode { get; set; }

        [XmlElement("DeviceName")]
        public string DeviceName { get; set; } = string.Empty;

        /// <summary>
        /// Stored as a plain int and cast to the DeviceType enum by the extension methods. A value
        /// with no enum member still casts without error.
        /// </summary>
        [XmlElement("DeviceType")]
        public int DeviceType { get; set; }

        [XmlElement("AccuracyClassP")]
        public string AccuracyClassP { get; set; } = string.Empty;

        [XmlElement("AccuracyClassQ")]
        public string AccuracyClassQ { get; set; } = string.Empty;

        [XmlElement("AmperageBase")]
        public int AmperageBase { get; set; }

        [XmlElement("AmperageMax")]
        public int AmperageMax { get; set; }

        /// <summary>
        /// Parsed with the invariant culture, so the source text uses a dot as the decimal
        /// separator whatever the machine's locale.
        /// </summary>
        [XmlElement("RatedVoltage")]
        public double RatedVoltage { get; set; }

        [XmlElement("HasRS485")]
        public bool HasRS485 { get; set; }

        [XmlElement("HasRS485Second")]
        public bool HasRS485Second { get; set; }

        [XmlElement("HasPLC")]
        public bool HasPLC { get; set; }

        [XmlElement("HasPLCModification")]
        public bool HasPLCModification { get; set; }

        [XmlElement("HasPLCG3")]
        public bool HasPLCG3 { get; set; }

        [XmlElement("HasZibBeeSL")]
        public bool HasZibBeeSL { get; set; }

        [XmlElement("HasCAN")]
        public bool HasCAN { get; set; }

        [XmlElement("HasEthernet")]
        public bool HasEthernet { get; set; }

        [XmlElement("HasZigBee")]
        public bool HasZigBee { get; set; }

        [XmlElement("HasRadoInterface")]
        public bool HasRadoInterface { get; set; }

        [XmlElement("HasGSM")]
        public bool HasGSM { get; set; }

        [XmlElement("HasBluetooth")]
        public bool HasBluetooth { get; set; }

        [XmlElement("Relays")]
        public string Relays { get; set; } = string.Empty;

        [XmlElement("RelayCount")]
        public int RelayCount { get; set; }

        [XmlElement("ImpulsInput")]
        public bool ImpulsInput { get; set; }

        [XmlElement("TSCount")]
        public int TSCount { get; set; }

        [XmlElement("NeutralCurrentControl")]
        public bool NeutralCurrentControl { get; set; }

        [XmlElement("IlluminationIndicator")]
        public bool IlluminationIndicator { get; set; }

        [XmlElement("EquipmentPlacement")]
        public bool EquipmentPlacement { get; set; }

        [XmlElement("SlotZigBee")]
        public bool SlotZigBee { get; set; }

        [XmlElement("SlotRadio")]
        public bool SlotRadio { get; set; }

        [XmlElement("SlotGSM")]
        public bool SlotGSM { get; set; }

        [XmlElement("LinkChannels")]
        public string LinkChannels { get; set; } = string.Empty;

        [XmlElement("ExchangeProtocol")]
        public string ExchangeProtocol { get; set; } = string.Empty;

        [XmlElement("PowerSupplyVoltage")]
        public string PowerSupplyVoltage { get; set; } = string.Empty;

        [XmlElement("BackupPower")]
        public double BackupPower { get; set; }

        [XmlElement("HasRussianCPU")]
        public bool HasRussianCPU { get; set; }

        /// <summary>
        /// Compares by reference, so a separate object holding the same empty values does not count
        /// as the default.
        /// </summary>
        public bool IsDefault() => ReferenceEquals(this, Default);
    }
}
