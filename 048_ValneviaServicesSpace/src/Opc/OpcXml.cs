/*
 * Binds the generic XML reader/writer to IOpcObject and IOpcProperty. On save, the accessor
 * overrides feed names, dictionary IDs, encoded values and reference targets to the base writer.
 * On read, CreatePropertyUpdate turns each Property element into an ObjectPropertyArg, and
 * CreateObject builds an OpcObject from the dictionary definition and attaches those properties.
 * Reading starts with no parent, Report is empty and SetLink does nothing, so link targets stored
 * in the file are not applied to the objects read.
 */
using System;
using System.Collections.Generic;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using ObjectType = Valnevia.Data.Space.Opc.ObjectType;

namespace Valnevia.Services.Space.Opc
{
    public class OpcXml : OpcXmlBase<IOpcObject, IOpcProperty, ObjectPropertyArg, IOpcSpaceDictionary>
    {
        protected override IOpcObject GetImportDestination()
        {
            // With a null destination the root object read from the file has no parent.
            return null;
        }

        protected override string GetNameObject(IOpcObject obj)
        {
            return obj.Name;
        }

        protected override long GetTypeObject(IOpcObject obj)
        {
            return (long)obj.Definition.Type;
        }

        protected override long GetUserIdObject(IOpcObject obj)
        {
            return obj.Definition.UserID;
        }

        protected override int GetNumberObject(IOpcObject obj)
        {
            return obj.Number;
        }

        protected override long GetIdObject(IOpcObject obj)
        {
            return obj.ID;
        }

        protected override string GetDescriptionObject(IOpcObject obj)
        {
            return obj.Description;
        }

        protected override long GetDicIdProperty(IOpcProperty prop)
        {
            return prop.Definition.ID;
        }

        protected override string GetValueProperty(IOpcProperty prop)
        {
            // Values are written in their encoded form, chosen by the property definition's value
            // type.
            return prop.EncodedValue().ToString();
        }

        protected override DateTime GetTimestampProperty(IOpcProperty prop)
        {
            return prop.Timestamp;
        }

        protected override Quality GetQualityProperty(IOpcProperty prop)
        {
            return prop.Quality;
        }

        protected override SeasonType GetSeasonProperty(IOpcProperty prop)
        {
            return prop.Season;
        }

        protected override IEnumerable<IOpcObject> GetChildren(IOpcObject obj)
        {
            return obj.Children;
        }

        /// <summary>
        /// Only a reference object with a linked target yields a name, namely the target's
        /// FullName. Every other object gives an empty string, and the base writer then emits no
        /// RealObject element.
        /// </summary>
        protected override string GetRealItemId(IOpcObject @object)
        {
            if (@object is IOpcRefObject)
            {
                var realObject = @object as IOpcRefObject;
                if (realObject.RealObject != null)
                {
                    return realObject.RealObject.FullName;
                }
            }
            return string.Empty;
        }

        protected override IEnumerable<IOpcProperty> GetPropertiesObject(IOpcObject obj)
        {
            return obj.Properties;
        }

        /// <summary>
        /// The object definition is found by type and subtype. When the dictionary has none, null
        /// is returned, and the base reader then skips the object together with its whole subtree.
        /// New objects start with null data and an empty property list.
        /// </summary>
        protected IOpcObject CreateNewObject(IOpcObject parent, long type, long subType, string name, long id, int number, string description,
            IOpcSpaceDictionary dictionary)
        {
            var definitionObject = dictionary.GetObjectByType((ObjectType)type, (int)subType);
            if (definitionObject == null)
            {
                return null;
            }
            IOpcObject newObj = new OpcObject((int)id, number, name, description, null, new List<IOpcProperty>(), definitionObject, parent);
            return newObj;
        }

        /// <summary>
        /// Left empty, so the Status and progress the base class updates before each call are not
        /// reported anywhere.
        /// </summary>
        protected override void Report()
        {
        }

        /// <summary>
        /// Each update becomes an OpcProperty constructed with newObj as its owner and ID -1; the
        /// constructed property is not kept in a variable here.
        /// </summary>
        protected override IOpcObject CreateObject(IOpcObject parent, IEnumerable<ObjectPropertyArg> propertiesUpdate, long type, long subType, string name, long id, int number, string description,
            IOpcSpaceDictionary dictionary)
        {
            var newObj = CreateNewObject(parent, type, subType, name, id, number, description, dictionary);
            if (newObj == null)
            {
                return null;
            }
            foreach (var opcProperty in propertiesUpdate)
            {
                new OpcProperty(-1, newObj, opcProperty.PropertyDefinition, opcProperty.Value, opcProperty.Timestamp, opcProperty.Quality);
            }
            return newObj;
        }

        /// <summary>
        /// The RealObject ItemID read from the file reaches this method and is ignored.
        /// </summary>
        protected override void SetLink(IOpcObject linkObject, string realPath)
        {
        }

        /// <summary>
        /// The property definition is looked up by the DicID value passed as type, and the id
        /// argument is not used. An unknown DicID returns null, so the base reader drops that
        /// property. The text is converted to a typed value according to the definition's
        /// ValueType.
        /// </summary>
        protected override ObjectPropertyArg CreatePropertyUpdate(long type, long id, string valueString, Quality quality, DateTime timestamp,
            IOpcSpaceDictionary dictionary)
        {
            var definitionProperty = dictionary.GetPropertyByID((int)type);
            if (definitionProperty == null)
            {
                return null;
            }
            object value = Valnevia.Data.Space.Utils.GetTypedValue(valueString, definitionProperty.ValueType);
            return new ObjectPropertyArg {PropertyDefinition = definitionProperty, Value = value, Quality = quality, Timestamp = timestamp};
        }
    }
}
