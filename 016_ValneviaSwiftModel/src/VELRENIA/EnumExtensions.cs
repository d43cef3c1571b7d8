using System;
using Valnevia.Utils.Extensions;

namespace VELRENIA
{
    /// <summary>
    /// The description (DescriptionAttribute) of an enum value, over the enum helpers of the
    /// utilities part.
    /// </summary>
    public static class EnumExtensions
    {
        public static string Description<TEnum>(this TEnum value) where TEnum : Enum, IConvertible => value.GetDescription();
    }
}
