/*
 * Defines the XML model of a measures store. A root MeasuresStorage holds devices, and each device
 * has measure channels of raw timestamped values plus a list of events. XmlSerializer maps the
 * whole tree, mostly as attributes, and the static Load and instance Save methods read or write it
 * in one call. Constructors create empty lists so new objects can be filled directly; a load fills
 * them from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Valnevia.Measures.Storage.Xml
{
    /// <summary>
    /// Winter is 0, Summer is 1 and Undefined is -1, but XmlSerializer writes the member name
    /// rather than the number.
    /// </summary>
    public enum Season
    {
        Winter,
        Summer,
        Undefined = -1
    }

    [XmlRoot]
    public class RawMeasure
    {
        [XmlAttribute]
        public double Value;
        [XmlAttribute]
        public DateTime Timestamp;
        [XmlAttribute]
        public Season Season;
        [XmlAttribute]
        public Valnevia.Data.Measures.Validity Validity;

        public RawMeasure()
        { }
        /// <summary>
        /// Copy constructor
        /// </summary>
        public RawMeasure(RawMeasure src)
        {
            this.Value = src.Value;
            this.Timestamp = src.Timestamp;
            this.Season = src.Season;
            this.Validity = src.Validity;
        }
        public override string ToString()
        {
            // Formats in the current culture, so the decimal separator and the date layout depend
            // on it.
            return $"{this.Value}, {this.Timestamp} {this.Season}, {this.Validity}";
        }
    }

    [XmlRoot]
    public class MeasureChannel
    {
        [XmlAttribute]
        public int Type;
        [XmlAttribute]
        public Valnevia.Data.Measures.IntervalType Interval;
        [XmlAttribute]
        public Valnevia.Data.Measures.ValueInterpretation ValueType;

        /// <summary>
        /// Written as a RawMeasures wrapper holding one RawMeasure element per item.
        /// </summary>
        [XmlArray("RawMeasures"), XmlArrayItem("RawMeasure")]
        public List<RawMeasure> RawMeasures;

        public MeasureChannel()
        {
            this.RawMeasures = new List<RawMeasure>();
        }
    }

    [XmlRoot("Event")]
    public class Event
    {
        [XmlAttribute]
        public int TypeId;
        [XmlAttribute]
        public DateTime Timestamp;
        [XmlAttribute]
        public double Value;
        /// <summary>
        /// Has no attribute marker, so this nullable value is written as a child element rather
        /// than an attribute.
        /// </summary>
        public double? PrevValue;
        [XmlAttribute]
        public DateTime TimeReceipt;
    }

    [XmlRoot]
    public class Device
    {
        [XmlAttribute]
        public int TypeId;
        [XmlAttribute]
        public string SerialNumber;
        [XmlAttribute]
        public int Const;
        [XmlAttribute]
        public double Ki;
        [XmlAttribute]
        public double Ku;
        [XmlAttribute]
        public double EnergyToImpulsesK;
        [XmlAttribute]
        public double EnergyToImpulsesDivider;
        [XmlAttribute]
        public int Profile1Period;
        [XmlAttribute]
        public double Range;
        [XmlAttribute]
        public bool DaylightMode;
        /// <summary>
        /// Not serialized itself. UIIDProxy writes it in braces and sets it through Guid.Parse,
        /// which throws on a malformed value.
        /// </summary>
        [XmlIgnore]
        public Guid UIID;
        [XmlAttribute("UIID")]
        public string UIIDProxy
        {
            get { return "{" + UIID.ToString() + "}"; }
            set { UIID = Guid.Parse(value); }
        }

        [XmlArray("MeasureChannels"), XmlArrayItem("MeasureChannel")]
        public List<MeasureChannel> MeasureChannels;

        [XmlArray("Events"), XmlArrayItem("Event")]
        public List<Event> Events;

        public Device()
        {
            this.MeasureChannels = new List<MeasureChannel>();
            this.Events = new List<Event>();
            this.UIID = Guid.Empty;
        }
    }

    /// <summary>
    /// Хранилище идентификаторов измерительных каналов
    /// </summary>
    [XmlRoot(IsNullable=false)]
    public class MeasuresStorage
    {
        /// <summary>
        /// Written as a Devices wrapper holding one Device element per item.
        /// </summary>
        [XmlArray("Devices"), XmlArrayItem("Device")]
        public List<Device> Devices;

        public MeasuresStorage()
        {
            this.Devices = new List<Device>();
        }

        public void Save(Stream stream)
        {
            // Serializes this object and everything under it in one pass.
            XmlSerializer s = new XmlSerializer(typeof(MeasuresStorage));
            s.Serialize(stream, this);
        }

        public void Save(string fileName)
        {
            // FileMode.Create overwrites an existing file, unlike the old-format savers, which use
            // CreateNew.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                this.Save(fs);
            }
        }

        static public MeasuresStorage Load(Stream stream)
        {
            XmlSerializer s = new XmlSerializer(typeof(MeasuresStorage));
            return (MeasuresStorage)s.Deserialize(stream);
        }

        /// <summary>
        /// Lets callers load from text that is already in memory, such as a StringReader.
        /// </summary>
        static public MeasuresStorage Load(TextReader reader)
        {
            XmlSerializer s = new XmlSerializer(typeof(MeasuresStorage));
            return (MeasuresStorage)s.Deserialize(reader);
        }

        static public MeasuresStorage Load(string fileName)
        {
            // FileShare.Read lets other readers open the file during the load. The file closes
            // once Load(Stream) returns.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Load(fs);
            }
        }
    }
}
