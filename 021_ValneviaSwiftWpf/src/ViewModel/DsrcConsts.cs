using Valnevia.Data.Space;

namespace Valnevia.Swift.Wpf.ViewModel
{
	/// <summary>
	/// Identifiers of the dictionary's own data.
	/// </summary>
	public static class DsrcConsts
	{
		/// <summary>The dictionary's format version, on its object -2.</summary>
		public const PropertyType ssFormatVerPID = PropertyType.DictionaryVersion;
	}
}
