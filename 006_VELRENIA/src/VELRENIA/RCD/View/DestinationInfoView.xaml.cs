/*
 * Public, mutable lookup from Cyrillic display names to replacement text; indexing it with an
 * unknown key throws KeyNotFoundException.
 */
using System.Windows.Controls;

namespace VELRENIA.RCD.View
{
	public static class EnumDescriptionTranslater
	{
		public static System.Collections.Generic.Dictionary<string, string> Description = 
			new System.Collections.Generic.Dictionary<string, string>
			{
				{ "Оптопорт", "InfraredDA" },
				{ "МБ-02", "MB-02" },
			};
	}
}
