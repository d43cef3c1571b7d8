/*
 * Reads the first attribute of type TAttribute, inherited ones included, from a member or type and
 * maps it through valueSelector, returning default(TValue) when none is applied.
 */
namespace Valnevia.Utils.Extensions;

using System;
using System.Linq;
using System.Reflection;

public static class AttributesExtensions
{
	public static TValue GetAttributeValue<TAttribute, TValue>(
		this ICustomAttributeProvider p, Func<TAttribute, TValue> valueSelector) where TAttribute : Attribute
	{
		if (p.GetCustomAttributes(typeof(TAttribute), true).FirstOrDefault() is TAttribute att)
		{
			return valueSelector(att);
		}

		return default(TValue);
	}
}
