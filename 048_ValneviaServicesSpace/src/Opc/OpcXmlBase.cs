/*
 * Reads and writes object trees as "OPCBranchData" XML documents. Save counts the tree first,
 * writes a header with a DateTimeSettings element, then writes Object elements recursively. Each
 * Object holds its Property elements, its child Objects and an optional RealObject element, in
 * that order. Read opens the first Object under the root and recurses: it parses each element's
 * properties before asking the subclass to create the object, then loads the children. Progress
 * counters, Status and the owner name are instance fields reset at the start of each Save or Read,
 * so one instance should run a single operation at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Services.Space.Properties;
using Valnevia.Space.Dictionary.Opc;
using ObjectType = Valnevia.Data.Space.Opc.ObjectType;

namespace Valnevia.Services.Space.Opc
{
    public abstract class OpcXmlBase<O, P, UP, D>
    {
        public const string FileExtention = ".lib.xml";

        protected const string RootNodeName = "OPCBranchData";

        protected const string DateTimeSettingsNodeName = "DateTimeSettings";

        protected const string ObjectOwnerNameAttr = "OwnerName";

        protected const string ObjectNodeName = "Object";
        protected const string RealObjectNodeName = "RealObject";
        protected const string ObjectNameAttr = "Name";
        /// <summary>
        /// The object type is stored in the "DicParentID" attribute and the subtype in "DicUserID";
        /// readers and writers must use these same names.
        /// </summary>
        protected const string ObjectTypeAttr = "DicParentID";
        protected const string ObjectSubTypeAttr = "DicUserID";
        protected const string ObjectNumberAttr = "Number";
        protected const string ObjectTotalCountAttr = "TotalCount";
        protected const string ObjectIdAttr = "ID";
        protected const string ObjectDescriptionAttr = "Description";

        protected const string RootObjectXPath = "/OPCBranchData/Object";

        protected const string PropertyNodeName = "Property";
        protected const string PropertyIdAttr = "ID";
        protected const string PropertyTypeAttr = "DicID";
        protected const string PropertyValueAttr = "Value";
        protected const string PropertyTimestampAttr = "TimeStamp";
        protected const string PropertyQualityAttr = "Quality";
        protected const string PropertySeasonAttr = "Season";
        protected const string ItemIdAttr = "ItemID";

        /// <summary>
        /// Both formats are day-first and differ only in hour width, so timestamps written by
        /// TimestampToString with a single-digit hour parse back.
        /// </summary>
        private static readonly string[] TimestampFormats =
        {
            "dd.MM.yyyy HH:mm:ss",
            "dd.MM.yyyy H:mm:ss"
        };

        /// <summary>
        /// Set by Save and written only on the first object that carries it, then cleared so no
        /// other object repeats it.
        /// </summary>
        private string _ownerName;

        /// <summary>
        /// _totalObjectsCount is the denominator and _processedObjectsCount the numerator of
        /// CurrentProgress.
        /// </summary>
        private int _totalObjectsCount;
        private int _processedObjectsCount;

        #region Providers

        protected abstract O CreateObject(O parent, IEnumerable<UP> properties,
            long type, long subType, string name, long id, int number, string description, D dictionary);

        protected abstract void SetLink(O linkObject, string realPath);

        protected abstract UP CreatePropertyUpdate(long type, long id, string valueString, Quality quality, DateTime timestamp, D dictionary);

        protected abstract O GetImportDestination();

        protected abstract string GetNameObject(O obj);
        protected abstract long GetTypeObject(O obj);
        protected abstract long GetUserIdObject(O obj);
        protected abstract int GetNumberObject(O obj);
        protected abstract long GetIdObject(O obj);
        protected abstract string GetDescriptionObject(O obj);

        protected abstract long GetDicIdProperty(P prop);
        protected abstract string GetValueProperty(P prop);
        protected abstract DateTime GetTimestampProperty(P prop);
        protected abstract Quality GetQualityProperty(P prop);
        protected abstract SeasonType GetSeasonProperty(P prop);

        protected abstract IEnumerable<P> GetPropertiesObject(O obj);
        protected abstract IEnumerable<O> GetChildren(O obj);
        protected abstract string GetRealItemId(O @object);

        protected abstract void Report();

        #endregion

        /// <summary>
        /// Without settings the writer uses code page 1251. The whole tree is counted first so the
        /// root element can carry TotalCount. Cancellation is checked before every object and
        /// property, so a cancelled save throws and leaves a partial document in the stream.
        /// </summary>
        public void Save(Stream stream, O root, SettingsSave settings = null, CancellationToken? cancellation = null)
        {
            XmlWriterSettings writerSettings = settings?.XmlSettings ?? new XmlWriterSettings
            {
                Encoding = Encoding.GetEncoding(1251)
            };

            _totalObjectsCount = CountTotalObjectsCount(root);
            _processedObjectsCount = 0;
            _ownerName = settings?.OwnerName;

            using (XmlWriter writer = XmlWriter.Create(stream, writerSettings))
            {
                WriteHeader(writer);
                WriteObject(writer, root, settings, cancellation, true);
                WriteFooter(writer);
            }
        }

        /// <summary>
        /// Returns default(O) when the root object's definition cannot be created.
        /// </summary>
        public O Read(Stream stream, D dictionary)
        {
            var xmlDoc = new XPathDocument(XmlReader.Create(stream));

            return LoadRoot(xmlDoc, dictionary);
        }

        /// <summary>
        /// Parses only the attributes of the first Object under the root and does not build any
        /// objects.
        /// </summary>
        public static OpcXmlObjectInfo GetRootTypeInfo(Stream stream)
        {
            var xmlDoc = new XPathDocument(XmlReader.Create(stream));

            XPathNodeIterator iterator = xmlDoc.CreateNavigator().Select(RootObjectXPath);
            iterator.MoveNext();
            return ObjectInfo(iterator.Current);
        }

        protected string TimestampToString(DateTime dateTime)
        {
            // Literal quotes keep the dots and colons fixed whatever the current culture's
            // separators are, and H leaves the hour unpadded, so 9 o'clock is written as "9".
            return $"{dateTime:dd'.'MM'.'yyyy H':'mm':'ss}";
        }

        protected string EncodedValue(object Value, PropertyValueType Type)
        {
            return Valnevia.Data.Space.Utils.EncodedValue(Value, Type);
        }

        protected double CurrentProgress
        {
            get
            {
                // Returns 0 while the total is unknown. On read, the total is known only when an
                // element carries TotalCount, and 3 processed out of 12 gives 0.25.
                if (_totalObjectsCount == 0)
                {
                    return 0;
                }
                return (double) _processedObjectsCount/_totalObjectsCount;
            }
        }

        protected string Status { get; private set; }

        private int CountTotalObjectsCount(O root)
        {
            // Counts the root as well: a root with two children, each of which has one child,
            // gives 5.
            return 1 + GetChildren(root).Sum(o => CountTotalObjectsCount(o));
        }

        private O LoadRoot(XPathDocument xmlDoc, D dictionary)
        {
            // Only the first Object under the root element is loaded; any further top-level Object
            // elements are ignored.
            XPathNodeIterator iterator = xmlDoc.CreateNavigator().Select(RootObjectXPath);
            iterator.MoveNext();
            XPathNavigator xmlUpdate = iterator.Current;

            _totalObjectsCount = 0;
            _processedObjectsCount = 0;

            return LoadObject(GetImportDestination(), xmlUpdate, dictionary);
        }

        private static string GetRealObjectItemId(XPathNavigator objectItem)
        {
            // Returns the ItemID of the first RealObject child, or an empty string when there is
            // none.
            XPathNodeIterator childs = objectItem.SelectChildren(RealObjectNodeName, string.Empty);
            while (childs.MoveNext()) return childs.Current.GetAttribute(ItemIdAttr, string.Empty);

            return string.Empty;
        }

        /// <summary>
        /// DicParentID, DicUserID and Number are required. GetAttribute returns an empty string for
        /// a missing attribute, so their Parse calls throw on it. ID is optional and defaults to
        /// -1; TotalCount is optional and defaults to 0. The ID attribute is read through
        /// PropertyIdAttr, which has the same name "ID". The RealObject ItemID is looked up only
        /// for Link objects and is null for all others.
        /// </summary>
        private static OpcXmlObjectInfo ObjectInfo(XPathNavigator objectItem)
        {
            long type = long.Parse(objectItem.GetAttribute(ObjectTypeAttr, string.Empty));
            long subType = long.Parse(objectItem.GetAttribute(ObjectSubTypeAttr, string.Empty));
            string name = objectItem.GetAttribute(ObjectNameAttr, string.Empty);
            string idAttr = objectItem.GetAttribute(PropertyIdAttr, string.Empty);
            long id = string.IsNullOrEmpty(idAttr) ? -1 : long.Parse(idAttr);
            int number = int.Parse(objectItem.GetAttribute(ObjectNumberAttr, string.Empty));
            string description = objectItem.GetAttribute(ObjectDescriptionAttr, string.Empty);
            string totalCountAttr = objectItem.GetAttribute(ObjectTotalCountAttr, string.Empty);
            int totalCount = string.IsNullOrEmpty(totalCountAttr) ? 0 : int.Parse(totalCountAttr);

            string realObjectItemId = type == (long) ObjectType.Link
                ? GetRealObjectItemId(objectItem)
                : null;

            // With no Description attribute, the Value of the first Property whose DicID equals
            // the Description property type is used instead. A clone is moved so that objectItem
            // itself stays on the Object element.
            if (string.IsNullOrEmpty(description))
            {
                XPathNavigator propertiesCopy = objectItem.Clone();
                string descriptionType = Convert.ToInt32(OpcPropertyType.Description).ToString();
                // MoveToChild lands on the first Property, and each following Property is examined
                // in turn.
                bool onProperty = propertiesCopy.MoveToChild(OpcXmlBase<O, P, UP, D>.PropertyNodeName, string.Empty);
                while (onProperty)
                {
                    if (propertiesCopy.GetAttribute(PropertyTypeAttr, string.Empty).Equals(descriptionType))
                    {
                        description = propertiesCopy.GetAttribute(PropertyValueAttr, string.Empty);
                        break;
                    }
                    onProperty = propertiesCopy.MoveToNext(OpcXmlBase<O, P, UP, D>.PropertyNodeName, string.Empty);
                }
            }

            return new OpcXmlObjectInfo(type, subType, name, description, id, number,
                realObjectItemId, totalCount);
        }

        private O LoadObject(O parent, XPathNavigator objectItem, D dictionary)
        {
            // A non-zero TotalCount replaces the running total; elements without the attribute
            // leave it unchanged.
            OpcXmlObjectInfo info = ObjectInfo(objectItem);

            if (info.TotalObjectCount != 0)
            {
                _totalObjectsCount = info.TotalObjectCount;
            }

            Status = string.Format(Resources.ImportingObject, info.Name);
            Report();

            // Properties are parsed before CreateObject so the factory receives all of them at
            // once.
            O newObj = CreateObject(parent, GetUpdateProperties(objectItem, dictionary),
                info.Type, info.SubType, info.Name, info.Id, info.Number, info.Description, dictionary);
            objectItem.SelectChildren(OpcXmlBase<O, P, UP, D>.PropertyNodeName, string.Empty);

            // The object counts as processed even when creation fails, so progress still advances.
            ++_processedObjectsCount;

            // A failed creation skips the link and every child element beneath this one.
            if (newObj == null)
            {
                return default(O);
            }

            if (!string.IsNullOrWhiteSpace(info.RealObject))
            {
                // The link is set before the children are loaded.
                SetLink(newObj, info.RealObject);
            }

            Report();

            LoadChildren(newObj, objectItem, dictionary);

            return newObj;
        }

        /// <summary>
        /// Children are attached only through the parent passed to CreateObject; the objects
        /// LoadObject returns are not collected here.
        /// </summary>
        private void LoadChildren(O @object, XPathNavigator objectItem, D dictionary)
        {
            XPathNodeIterator aChildren = objectItem.SelectChildren(OpcXmlBase<O, P, UP, D>.ObjectNodeName, string.Empty);
            if (aChildren == null || aChildren.Count == 0) return;
            while (aChildren.MoveNext()) LoadObject(@object, aChildren.Current, dictionary);
        }

        private IEnumerable<UP> GetUpdateProperties(XPathNavigator objectItem, D dictionary)
        {
            var list = new List<UP>();
            XPathNodeIterator iterator = objectItem.SelectChildren(OpcXmlBase<O, P, UP, D>.PropertyNodeName, string.Empty);

            while (iterator.MoveNext())
            {
                XPathNavigator xmlUpdate = iterator.Current;

                // DicID is required and throws when it is missing or not a number. A missing ID
                // becomes -1, and the Season attribute is not read at all.
                long type = long.Parse(xmlUpdate.GetAttribute(PropertyTypeAttr, string.Empty));
                string idAttr = xmlUpdate.GetAttribute(PropertyIdAttr, string.Empty);
                long id = string.IsNullOrEmpty(idAttr) ? -1 : long.Parse(idAttr);
                string valueString = xmlUpdate.GetAttribute(PropertyValueAttr, string.Empty);
                // When the Quality attribute is absent, quality defaults to Good combined with
                // LimitOk; when present it is parsed as a short.
                Quality quality = Quality.Good | Quality.LimitOk;
                string qualityAttr = xmlUpdate.GetAttribute(PropertyQualityAttr, string.Empty);
                if (!string.IsNullOrEmpty(qualityAttr))
                {
                    quality = (Quality) short.Parse(qualityAttr);
                }
                DateTime timestamp;
                if (!DateTime.TryParseExact(xmlUpdate.GetAttribute(PropertyTimestampAttr, string.Empty),
                    TimestampFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out timestamp))
                {
                    // A missing or unparsable timestamp becomes the OLE Automation zero date.
                    timestamp = DateTime.FromOADate(0);
                }

                UP updProp = CreatePropertyUpdate(type, id, valueString, quality, timestamp, dictionary);
                if (updProp != null)
                {
                    list.Add(updProp);
                }
            }

            return list;
        }

        /// <summary>
        /// Attributes are written in a fixed order, and TotalCount is added only for the root call.
        /// Description and owner name are written only when settings are given. The description
        /// additionally needs SaveDescription and non-blank text, and the owner name appears only
        /// on the first object, then is cleared. Properties come before children, and the
        /// RealObject element comes last.
        /// </summary>
        private void WriteObject(XmlWriter writer, O @object, SettingsSave settings, CancellationToken? cancellation = null, bool writeTotalCount = false)
        {
            cancellation?.ThrowIfCancellationRequested();
            Status = string.Format(Resources.ExportingObject, GetNameObject(@object));
            Report();
            
            writer.WriteStartElement(ObjectNodeName);

            writer.WriteAttributeString(ObjectNameAttr, GetNameObject(@object));
            writer.WriteAttributeString(ObjectTypeAttr, GetTypeObject(@object).ToString());
            writer.WriteAttributeString(ObjectSubTypeAttr, GetUserIdObject(@object).ToString());
            writer.WriteAttributeString(ObjectNumberAttr, GetNumberObject(@object).ToString());
            if (writeTotalCount)
            {
                writer.WriteAttributeString(ObjectTotalCountAttr, _totalObjectsCount.ToString());
            }
            if (settings != null)
            {
                if (settings.SaveDescription && !string.IsNullOrWhiteSpace(GetDescriptionObject(@object)))
                {
                    writer.WriteAttributeString(ObjectDescriptionAttr, GetDescriptionObject(@object));
                }

                if (!string.IsNullOrWhiteSpace(_ownerName))
                {
                    writer.WriteAttributeString(ObjectOwnerNameAttr, _ownerName);
                    _ownerName = null;
                }
            }

            foreach (P prop in GetPropertiesObject(@object))
            {
                WriteProperty(writer, prop, cancellation);
            }

            // The counter advances after the properties but before the children, so a parent is
            // counted before its subtree.
            ++_processedObjectsCount;

            Report();

            foreach (O child in GetChildren(@object))
            {
                WriteObject(writer, child, settings, cancellation);
            }

            WriteRealItemId(writer, @object);

            writer.WriteEndElement();
        }

        private void WriteRealItemId(XmlWriter writer, O @object)
        {
            // A blank item ID writes no RealObject element, which is how non-reference objects are
            // told apart on read.
            string realItemId = GetRealItemId(@object);
            if (string.IsNullOrWhiteSpace(realItemId))
            {
                return;
            }

            writer.WriteStartElement(RealObjectNodeName);
            writer.WriteAttributeString(ItemIdAttr, realItemId);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Escapes text by assigning it as InnerText and reading back the markup, so characters
        /// such as &amp; and &lt; come out as entity references.
        /// </summary>
        private static string XmlEscape(string unescaped)
        {
            var doc = new XmlDocument();
            XmlElement node = doc.CreateElement("root");
            node.InnerText = unescaped;
            return node.InnerXml;
        }

        /// <summary>
        /// Inverse of XmlEscape. The input is parsed as markup, so text that is not a well-formed
        /// fragment makes the InnerXml assignment throw.
        /// </summary>
        public static string XmlUnescape(string escaped)
        {
            var doc = new XmlDocument();
            XmlElement node = doc.CreateElement("root");
            node.InnerXml = escaped;
            return node.InnerText;
        }

        private void WriteProperty(XmlWriter writer, P property, CancellationToken? cancellation = null)
        {
            cancellation?.ThrowIfCancellationRequested();
            // No ID attribute is written, so a property read back from this output gets -1 as its
            // id.
            writer.WriteStartElement(OpcXmlBase<O, P, UP, D>.PropertyNodeName);

            writer.WriteAttributeString(OpcXmlBase<O, P, UP, D>.PropertyTypeAttr, GetDicIdProperty(property).ToString());

            try
            {
                writer.WriteAttributeString(OpcXmlBase<O, P, UP, D>.PropertyValueAttr, GetValueProperty(property));
            }
            catch (Exception)
            {
                throw;
            }

            writer.WriteAttributeString(OpcXmlBase<O, P, UP, D>.PropertyTimestampAttr, TimestampToString(GetTimestampProperty(property)));
            // Quality and Season are written as their integer values; on read, Quality is parsed
            // as a short.
            writer.WriteAttributeString(OpcXmlBase<O, P, UP, D>.PropertyQualityAttr,
                ((int) GetQualityProperty(property)).ToString());
            writer.WriteAttributeString(OpcXmlBase<O, P, UP, D>.PropertySeasonAttr,
                ((int) GetSeasonProperty(property)).ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Closes the root element that WriteHeader opened; the two must stay paired around
        /// WriteObject.
        /// </summary>
        private void WriteFooter(XmlWriter writer)
        {
            writer.WriteEndElement();
        }

        private void WriteHeader(XmlWriter writer)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement(RootNodeName);

            // This element only describes the date format; Read does not consult it.
            writer.WriteStartElement(DateTimeSettingsNodeName);
            writer.WriteAttributeString("ShortDateFormat", "dd.MM.yyyy");
            writer.WriteAttributeString("DateSeparator", "46");
            writer.WriteAttributeString("LongTimeFormat", "H:mm:ss");
            writer.WriteAttributeString("TimeSeparator", "58");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Null XmlSettings selects the default code-page-1251 writer. OwnerName, when non-blank,
        /// is written only on the root object, and SaveDescription controls whether non-blank
        /// descriptions are written.
        /// </summary>
        public class SettingsSave
        {
            public XmlWriterSettings XmlSettings;
            public string OwnerName;
            public bool SaveDescription;
        }
    }

    /// <summary>
    /// Holds the attributes parsed from one Object element. Id is -1 and TotalObjectCount 0 when
    /// those attributes are absent. RealObject is null for non-link objects and empty for a link
    /// that has no RealObject child.
    /// </summary>
    public class OpcXmlObjectInfo
    {
        public readonly long Type;
        public readonly long SubType;
        public readonly string Name;
        public readonly long Id;
        public readonly int Number;
        public readonly string Description;
        public readonly string RealObject;
        public readonly int TotalObjectCount;

        public OpcXmlObjectInfo(long type, long subType, string name, string description,
            long id, int number, string realObject, int totalCount)
        {
            Type = type;
            SubType = subType;
            Name = name;
            Description = description;
            Id = id;
            Number = number;
            RealObject = realObject;
            TotalObjectCount = totalCount;
        }
    }
}
