/*
 * Builds the concrete address space by giving the base class three factory callbacks that turn
 * stored records into objects, properties and links, each checked against the owner's dictionary
 * definition. The base class decides when each factory runs; SetNumber writes through the base add
 * or update path.
 */
using Valnevia.Data;
using Valnevia.Data.Measures;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Properties;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text;

namespace Valnevia.Services.Space
{
    public class AddressSpace : AddressSpaceBase<SpaceObject, Property, Link>, ISpace
    {
        /// <summary>
        /// Missing optional arguments fall back to a fresh Cache and to Guid.NewGuid.
        /// </summary>
        public AddressSpace(
            ISpaceStorage storage, ISpaceDictionary dictionary, ILogger<AddressSpace> logger, Delegates<SpaceObject, Property, Link>.GuidCreator guidCreator = null, ICache<SpaceObject, Property, Link> cache = null)
        {
            var alloc = cache ?? new Cache<SpaceObject, Property, Link>();
            Init(storage, dictionary, CreateObject, CreateProperty, CreateLink, guidCreator ?? Guid.NewGuid, alloc, logger);
        }

        private static Link CreateLink(LinkObjectFullInfo info, SpaceObject from, SpaceObject to, LinkObjectFullInfo[] linkTimes)
        {
            // Only the first relation whose target definition ID matches the destination's
            // definition is used; any later matches are ignored.
            var objectRelation = from.Definition.Relations.FirstOrDefault(r => r.Object.ID == to.Definition.ID);
            if (objectRelation == null)
            {
                throw new ObjectLinkException(string.Format(Resources.UnsupportedLinkBetweebObject,
                    from.Id, to.Id,
                    from.Definition.ID, from.Definition.Name, from.Definition.Type,
                    to.Definition.ID, to.Definition.Name, to.Definition.Type)
                );
            }

            // Each entry in linkTimes becomes one interval, so an empty array yields a link with
            // no intervals.
            return new Link(
                info.LinkId, from, to,
                objectRelation,
                linkTimes.Select(ToTimeInterval).ToArray());
        }

        private static Property CreateProperty(ObjectProperty propertyInfo, SpaceObject owner)
        {
            // The stored definition ID is cast straight to PropertyType, so the lookup succeeds
            // only when the owner's definition declares that property.
            var propertyDef = owner.Definition.GetProperty((PropertyType)propertyInfo.DefinitionId);
            if (propertyDef == null)
            {
                throw new PropertyException(
                    string.Format(Resources.PropertyUnsupportedByObject,
                        propertyInfo.DefinitionId, propertyInfo.Id, propertyInfo.OwnerId),
                    propertyInfo.Id);
            }

            if (propertyDef.IsBlob())
            {
                // The normalized value is written back into propertyInfo itself, so the caller's
                // record changes before the Property is built.
                propertyInfo.Value = PrepareBlobValue(propertyInfo.Value, propertyDef);
            }
            return new Property(owner, propertyInfo, propertyDef);
        }

        /// <summary>
        /// Binary blobs accept byte arrays and turn null into an empty array. String blobs accept
        /// strings, decode byte arrays as UTF-8 (bytes 0x48 0x69 give "Hi") and turn null into an
        /// empty string. Every other combination, including a non-blob value type, reaches the
        /// throw.
        /// </summary>
        private static object PrepareBlobValue(object argValue, IPropertyDefinition def)
        {
            if (def.ValueType == PropertyValueType.BinaryBlob)
            {
                if (argValue is byte[] value)
                {
                    return value;
                }
                if (argValue == null)
                {
                    return new byte[0];
                }
            }
            else if (def.ValueType == PropertyValueType.StringBlob)
            {
                if (argValue is string value)
                {
                    return value;
                }
                if (argValue is byte[] bytes)
                {
                    return Encoding.UTF8.GetString(bytes);
                }
                if (argValue == null)
                {
                    return string.Empty;
                }
            }
            throw new AssException($"Не могу прочитать блоб с ожидаемым типом {def.ValueType} и типом значения: {argValue?.GetType().FullName}");
        }

        /// <summary>
        /// The number is kept in the ObjectNumber property, which is added when the object lacks it.
        /// </summary>
        public void SetNumber(SpaceObject obj, int number)
        {
            var property = obj[PropertyType.ObjectNumber];
            if (property == null)
            {
                // Adding creates the property already holding the value, so the early return skips
                // the update. Both paths stamp Quality.Good and the current local time.
                AddProperties((obj, new[] { new PropertyArgs(PropertyType.ObjectNumber, number, Quality.Good, DateTimeOffset.Now) }));
                return;
            }
            UpdateProperty(this, property, number, Quality.Good, DateTimeOffset.Now);
        }

        private SpaceObject CreateObject(ObjectInfo objectInfo)
        {
            // This must be an instance method because it reads the dictionary from the base
            // ReadContext and hands the base Reader and Writer to each object.
            var objDef = ReadContext.Dictionary.GetObjectByID(objectInfo.DefinitionId);
            if (objDef == null)
            {
                throw new ObjectDefinitionException(string.Format(Resources.UnknownObjectDefinitionId, objectInfo.DefinitionId));
            }
            return new SpaceObject(objectInfo, objDef, Reader, Writer);
        }
    }
}
