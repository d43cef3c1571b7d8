/*
 * Reads the DescriptionAttribute text of an enum value; the three methods differ only in their
 * fallbacks. Each one looks up the field named by ToString, so a combined flags value or an
 * undefined number, whose ToString is not a member name, finds no field.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace VELRENIA
{
    public static class EnumExtensions
    {
        public static string Description(this Enum enumObj)
        {
            var fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            // A missing field gives an empty string here, while a member without the attribute
            // gives its own name.
            if (fieldInfo == null)
                return string.Empty;

            var attribArray = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attribArray.Length == 0)
                return enumObj.ToString();

            var attrib = attribArray[0] as DescriptionAttribute;
            return attrib != null
                ? attrib.Description
                : string.Empty;
        }

        public static string DescriptionEx(this Enum enumObj)
        {
            var fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            // Both fallbacks return ToString; for example, an undefined value 7 yields "7".
            if (fieldInfo == null)
                return enumObj.ToString();

            var attr = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return attr != null ? attr.Description : enumObj.ToString();
        }

        public static string DescriptionWithValue(this Enum enumObj)
        {
            string descr = String.Empty;
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            if (fieldInfo != null)
            {
                var attribArray = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attribArray.Length == 0)
                    descr = enumObj.ToString();

                else
                {
                    var attrib = attribArray[0] as DescriptionAttribute;
                    descr = (attrib == null ? String.Empty : attrib.Description);
                }
            }
            // A member with value 2 and description Foo gives "Foo : 2". A value outside the Int16
            // range makes Convert.ToInt16 throw OverflowException.
            return descr + " : " + Convert.ToInt16(enumObj);
        }
    }
}
