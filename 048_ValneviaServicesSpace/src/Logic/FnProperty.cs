/*
 * Reads property facts: an object's unique-ID text, whether a property type or definition counts
 * as an address property, and static default values from an object's definition. The PropertyType
 * range checks depend on the numeric order of PropertyType values.
 */
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using System;

namespace Valnevia.Services.Space.Logic
{
    public static class FnProperty
    {

        /// <summary>
        /// Returns "-" when the object has no UniqueID property.
        /// </summary>
        internal static string GetGUID(this IReadOnlyObject Object)
            => Object[PropertyType.UniqueID]?.Value.ToString() ?? "-";
        

        public static bool IsAddressObjInfCenters(this IPropertyDefinition definition)
            => definition.Type.IsAddressObjInfCenters();

        /// <summary>
        /// Decides by tag alone, unlike the PropertyType overload, which uses a type range and a
        /// fixed list.
        /// </summary>
        public static bool IsAddressWithDefValue(this IPropertyDefinition definition)
            => definition.CheckTag(TagID.ByteModbusCommunicationCenterInfCenterAdress);

        public static bool IsAddressObjInfCenters(this PropertyType type)
            => type >= PropertyType.LocationLatitude && type <= PropertyType.Security;

        public static bool IsAddressWithDefValue(this PropertyType type)
            => type >= PropertyType.FilterPriority && type <= PropertyType.Security
            || type == PropertyType.Name
            || type == PropertyType.Ip
            || type == PropertyType.ExternalKeyValue
            || type == PropertyType.ExternalKeyName
            || type == PropertyType.ExternalKeyType
            || type == PropertyType.ModbusCommunicationCenterInfCenterAdress;

        public static T GetPropStatic<T>(this IReadOnlyObject Object, PropertyType property, T defValue)
            => Object.Definition.GetPropStatic(property, defValue);

        public static T GetPropStatic<T>(this IObjectDefinition Object, PropertyType property, T defValue)
        {
            var def = Object.PropertyStaticByType(property);
            if (def == null)
                return defValue;

            var target = typeof(T);
            // Enums go through Convert.ToInt64 and Enum.ToObject, so a default of 3 yields the
            // member with value 3. Other types use Convert.ChangeType, which throws if the default
            // cannot be converted.
            return target.IsEnum ? (T)Enum.ToObject(target, Convert.ToInt64(def.DefaultValue)) : (T)Convert.ChangeType(def.DefaultValue, target);
        }
    }
}
