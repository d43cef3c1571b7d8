namespace Valnevia.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Перечислимые типы не могут наследоваться от других типов
/// С помощью генериков и отражения можно применить наследование или аггрегацию для добавления 
/// Этот класс предоставляет удобные способы для поиска и проверки значения в диапазоне перечислимого типа 
/// </summary>
public static class EnumTraits<TEnum> where TEnum : struct, Enum
{
	/// <summary>
	/// Per-TEnum static state, filled once by the static constructor.
	/// </summary>
	private static readonly HashSet<TEnum> _valuesSet;

	public static bool IsEmpty { get; }
	public static long MinValue { get; }
	public static long MaxValue { get; }
	public static TEnum[] EnumValues { get; }

	static EnumTraits()
	{
		var enumType = typeof(TEnum);
		var underlyingType = Enum.GetUnderlyingType(enumType);
		// GetValues lists aliases (same value, different names) once per name; the set keeps each
		// value once.
		EnumValues = (TEnum[])Enum.GetValues(typeof(TEnum));
		_valuesSet = new HashSet<TEnum>(EnumValues);

		// Values are widened to long so MinValue and MaxValue work for any underlying integral
		// type.
		var values = EnumValues.Select(v => Convert.ChangeType(v, underlyingType)).Select(Convert.ToInt64).ToList();
		IsEmpty = values.Count == 0;
		// For an enum with no members MinValue and MaxValue stay 0.
		if (IsEmpty)
		{
			return;
		}

		var sortedValues = values.OrderBy(v => v).ToList();
		MinValue = sortedValues.Min();
		MaxValue = sortedValues.Max();
	}

	/// <summary>
	/// Only declared values are valid; an undeclared flag combination or a cast number like
	/// (TEnum)99 is rejected.
	/// </summary>
	public static bool IsValid(TEnum value)
	{
		return _valuesSet.Contains(value);
	}
}
