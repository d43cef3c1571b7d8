using System;
using System.Globalization;
using System.Linq;
using Valnevia.Data.Space;

namespace Valnevia.Swift.Wpf.ViewModel
{
	/// <summary>
	/// A value the dictionary keeps on one of its own objects (object -2: its format version), read
	/// as the start chain compares a server's dictionary with the local one: the default value of
	/// the object's property of that type.
	/// </summary>
	internal static class DictionaryObjectExtensions
	{
		public static T Get<T>(this IObjectDefinition definition, PropertyType type, T defaultValue = default)
		{
			var value = definition.PropertiesStatic.Concat(definition.Properties).FirstOrDefault(p => p.Type == type)?.DefaultValue;
			return value == null || value is string { Length: 0 } ? defaultValue : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
