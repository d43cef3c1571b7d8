using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace VELRENIA.Model.DLMS
{
    /// <summary>
    /// Action item of a register monitor: the script to run (script table logical name and selector).
    /// All zero means no action.
    /// </summary>
    public class ActionItem : DLMSStructure, IEquatable<ActionItem>
    {
        public LogicalName ScriptLogicalName { get; set; } = new LogicalName();
        public ushort ScriptSelector { get; set; }

        public bool Undefined => ScriptSelector == 0 && ScriptLogicalName.Bytes.All(b => b == 0);

        protected override int FieldCount => 2;

        protected override void WriteFields(AXdrWriter writer)
        {
            ScriptLogicalName.Serialize(writer);
            writer.WriteLongUnsigned(ScriptSelector);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            ScriptLogicalName = new LogicalName();
            ScriptLogicalName.Deserialize(reader);
            ScriptSelector = reader.ReadLongUnsigned();
        }

        public bool Equals(ActionItem other) =>
            other != null && ScriptSelector == other.ScriptSelector && ScriptLogicalName.Equals(other.ScriptLogicalName);

        public override bool Equals(object obj) => Equals(obj as ActionItem);

        public override int GetHashCode() => ScriptLogicalName.GetHashCode() ^ ScriptSelector;
    }

    /// <summary>
    /// Action set of a register monitor threshold: the action when the value goes up through the
    /// threshold and the one when it goes down.
    /// </summary>
    public class ActionSet : DLMSStructure, IEquatable<ActionSet>
    {
        public ActionItem ActionUp { get; set; } = new ActionItem();
        public ActionItem ActionDown { get; set; } = new ActionItem();

        public bool Undefined => ActionUp.Undefined && ActionDown.Undefined;

        protected override int FieldCount => 2;

        protected override void WriteFields(AXdrWriter writer)
        {
            ActionUp.Serialize(writer);
            ActionDown.Serialize(writer);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            ActionUp = new ActionItem();
            ActionUp.Deserialize(reader);
            ActionDown = new ActionItem();
            ActionDown.Deserialize(reader);
        }

        public bool Equals(ActionSet other) => other != null && ActionUp.Equals(other.ActionUp) && ActionDown.Equals(other.ActionDown);

        public override bool Equals(object obj) => Equals(obj as ActionSet);

        public override int GetHashCode() => ActionUp.GetHashCode() ^ (ActionDown.GetHashCode() << 1);
    }

    /// <summary>
    /// The actions a monitored value needs: the value (with the number of the monitor that watches
    /// it) and the action sets of its low and high thresholds.
    /// </summary>
    public class ThresholdActions
    {
        public ValueDefinition ValueDefinition { get; set; }
        public ActionSet LoActions { get; set; } = new ActionSet();
        public ActionSet HiActions { get; set; } = new ActionSet();
    }

    /// <summary>
    /// Actions of monitored values, read from an XML file:
    /// <code>
    /// &lt;Actions&gt;
    ///   &lt;ValueDefinition Name=".." CID="3" LN="1.0.32.7.0.255" Att="2" Monitor="1"&gt;
    ///     &lt;Lo&gt;&lt;Up LN="0.0.10.0.106.255" Selector="1"/&gt;&lt;Down LN=".." Selector=".."/&gt;&lt;/Lo&gt;
    ///     &lt;Hi&gt;...&lt;/Hi&gt;
    ///   &lt;/ValueDefinition&gt;
    /// &lt;/Actions&gt;
    /// </code>
    /// </summary>
    public class ActionsDictionary
    {
        private readonly List<ThresholdActions> _items = new List<ThresholdActions>();

        public IReadOnlyList<ThresholdActions> Items => _items;

        public void Load(string fileName)
        {
            var root = XDocument.Load(fileName).Root ?? throw new FormatException(fileName);
            _items.Clear();
            foreach (var element in root.Elements("ValueDefinition"))
            {
                var definition = new ValueDefinition(
                    ushort.Parse((string)element.Attribute("CID"), CultureInfo.InvariantCulture),
                    (string)element.Attribute("LN"),
                    sbyte.Parse((string)element.Attribute("Att"), CultureInfo.InvariantCulture))
                {
                    Name = (string)element.Attribute("Name"),
                    LoadControlMonitorNum = (int?)element.Attribute("Monitor") ?? 0,
                };
                _items.Add(new ThresholdActions
                {
                    ValueDefinition = definition,
                    LoActions = ReadSet(element.Element("Lo")),
                    HiActions = ReadSet(element.Element("Hi")),
                });
            }
        }

        /// <summary>Returns the actions of the value, or null when the file has none for it.</summary>
        public ThresholdActions FindActions(ValueDefinition definition) =>
            _items.FirstOrDefault(i => i.ValueDefinition.Equals(definition));

        private static ActionSet ReadSet(XElement element) => new ActionSet
        {
            ActionUp = ReadItem(element?.Element("Up")),
            ActionDown = ReadItem(element?.Element("Down")),
        };

        private static ActionItem ReadItem(XElement element)
        {
            var item = new ActionItem();
            if (element != null)
            {
                item.ScriptLogicalName = new LogicalName((string)element.Attribute("LN"));
                item.ScriptSelector = (ushort)(int)element.Attribute("Selector");
            }
            return item;
        }
    }

    /// <summary>
    /// Byte helpers of the DLMS layer.
    /// </summary>
    public static class Utils
    {
        /// <summary>Upper case hex pairs separated by spaces, e.g. "01 0A FF".</summary>
        public static string ByteArrayToHexString(byte[] bytes) =>
            bytes == null ? string.Empty : BitConverter.ToString(bytes).Replace("-", " ");

        /// <summary>Reverse of <see cref="ByteArrayToHexString"/>; spaces and dashes are ignored.</summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            var digits = new string((hex ?? string.Empty).Where(Uri.IsHexDigit).ToArray());
            if (digits.Length % 2 != 0)
                throw new FormatException(hex);
            return Enumerable.Range(0, digits.Length / 2)
                .Select(i => byte.Parse(digits.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture))
                .ToArray();
        }
    }
}

namespace VELRENIA.Model.DLMS.Codes
{
    /// <summary>
    /// Names of DLMS attributes ("CID=..;LN=..;Att=..") for texts where the device has no parameter
    /// of that address, read once from DlmsCodes.xml in the dictionaries folder when it is there
    /// (<c>&lt;Codes&gt;&lt;Code Address=".." Name=".."/&gt;&lt;/Codes&gt;</c>).
    /// </summary>
    public static class DLMSCodes
    {
        public const string FileName = "DlmsCodes.xml";

        private static readonly Lazy<Dictionary<string, string>> Names = new Lazy<Dictionary<string, string>>(Load);

        /// <summary>The attribute's name, or null when none is known.</summary>
        public static string GetName(string address)
        {
            return address != null && Names.Value.TryGetValue(address, out var name) ? name : null;
        }

        private static Dictionary<string, string> Load()
        {
            var result = new Dictionary<string, string>();
            var path = System.IO.Path.Combine(Valnevia.Swift.Model.Utils.GetAssemblyFolder(),
                Valnevia.Swift.Model.Properties.Settings.Default.DictionariesFolder, FileName);
            if (!System.IO.File.Exists(path))
                return result;
            foreach (var code in XDocument.Load(path).Root.Elements("Code"))
                result[(string)code.Attribute("Address")] = (string)code.Attribute("Name");
            return result;
        }
    }
}
