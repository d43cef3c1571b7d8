/*
 * Root DEVICE element of the old format, holding meter settings as attributes and its channels as
 * repeated CHANNEL children with no wrapper element. The Guid and the daylight flag pass through
 * proxies that turn them into the braced string and the 0/1 number the file uses.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Grid.MeteringsStorageXML.XML.Old
{
    [XmlRoot("DEVICE")]
    public class Device
    {
        [XmlAttribute("NAME_DEVICE")]
        public string Name;

        [XmlAttribute("IDTYPE_DEVICE")]
        public int Type;

        /// <summary>
        /// Written wrapped in braces. Guid.Parse accepts the value on load with or without them.
        /// </summary>
        [XmlAttribute("UUID")]
        public string IdProxy
        {
            get
            {
                return "{" + Id.ToString() + "}";
            }
            set
            {
                Id = Guid.Parse(value);
            }
        }

        [XmlIgnore]
        public Guid Id;

        [XmlIgnore]
        public bool DaylightMode;

        [XmlAttribute("DAYLIGHT")]
        public int DaylightModeProxy
        {
            get
            {
                return DaylightMode ? 1 : 0;
            }
            set
            {
                // Any non-zero DAYLIGHT value reads as true, but only 0 or 1 is ever written.
                DaylightMode = value == 0 ? false : true;
            }
        }

        [XmlAttribute("GMT_SHIFT")]
        public int GmtShift;

        /// <summary>
        /// Ki, Ku and Range keep these defaults when a loaded file lacks the attribute.
        /// </summary>
        [XmlAttribute("COEF_I")]
        public int Ki = 1;

        [XmlAttribute("COEF_U")]
        public int Ku = 1;

        [XmlAttribute("SERIAL_NUMBER")]
        public string SerialNumber;

        [XmlAttribute("RANGE")]
        public double Range = 10000;

        [XmlAttribute("IMP_UNIT")]
        public int DeviceConst;

        [XmlElement("CHANNEL")]
        public List<Channel> Channels;

        public Device()
        {
            this.Type = 1;
            this.Channels = new List<Channel>();
        }
    }
}
