/*
 * Reads metadata attached to enum fields through reflection, either the Description text or any
 * attribute type, from the field named by the value.
 */
namespace Valnevia.Utils.Extensions;

using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

public static class EnumExtensions
{
	public static string GetDescription<TEnum>(this TEnum enumObj) where TEnum : Enum, IConvertible
	{
		string value = enumObj.ToString();
		var field = typeof(TEnum).GetField(value);
		// A value that is not a single named field, such as an undefined number or a combination
		// of flags, has no field, so an empty string is returned.
		if (field == null) return string.Empty;
		object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);    //захватываем описание

		if (objs.Length == 0)    //если описания нет
			return value;        //возвращаем текстовое представление на англ. языке

		var descriptionAttribute = (objs[0] as DescriptionAttribute);      //получаем описание

		return descriptionAttribute?.Description ?? string.Empty;   //возвращаем описание
	}

	public static TAttribute GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
	{
		var type = value.GetType();
		var name = Enum.GetName(type, value);
		// SingleOrDefault throws when the field carries more than one attribute of that type.
		return type.GetField(name)
			.GetCustomAttributes(false)
			.OfType<TAttribute>()
			.SingleOrDefault();
	}
}
