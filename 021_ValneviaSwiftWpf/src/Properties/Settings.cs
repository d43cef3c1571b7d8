using System.Configuration;

namespace Valnevia.Swift.Wpf.Properties
{
	/// <summary>
	/// The shell's settings: the folder of the configurator's files and the names of the dictionary
	/// database and of the default space file in it.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		/// <summary>Under the common application data (dictionary) and the user's documents (space file); an absolute path is used as it is.</summary>
		[UserScopedSetting, DefaultSettingValue("Valnevia Swift")]
		public string SwiftFolder { get => (string)this[nameof(SwiftFolder)]; set => this[nameof(SwiftFolder)] = value; }

		[UserScopedSetting, DefaultSettingValue("dictionary.db")]
		public string DictionaryBaseName { get => (string)this[nameof(DictionaryBaseName)]; set => this[nameof(DictionaryBaseName)] = value; }

		[UserScopedSetting, DefaultSettingValue("AddressSpace.sqlite")]
		public string AddressSpaceStoreXML { get => (string)this[nameof(AddressSpaceStoreXML)]; set => this[nameof(AddressSpaceStoreXML)] = value; }
	}
}
