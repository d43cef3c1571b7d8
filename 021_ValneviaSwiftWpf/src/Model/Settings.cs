using System.Collections.Generic;
using System.Configuration;

namespace Valnevia.Swift.Model
{
	/// <summary>
	/// The configurator's user settings (the work mode, the last space file, the server of the remote
	/// mode, the search history), kept by the .NET settings provider in the user's config file.
	/// Changes are kept in memory until <see cref="Save"/>.
	/// </summary>
	public static class Settings
	{
		private static readonly Store Default = (Store)SettingsBase.Synchronized(new Store());

		private static Queue<string> _searchHistory;

		public static bool LocalMode
		{
			get => Default.LocalMode;
			set => Default.LocalMode = value;
		}

		public static string LastAddressSpacePath
		{
			get => Default.LastAddressSpacePath;
			set => Default.LastAddressSpacePath = value;
		}

		public static SunriseConnectionSettings Sunrise => Default.Sunrise ?? (Default.Sunrise = new SunriseConnectionSettings());

		public static Queue<string> SearchHistory => _searchHistory ?? (_searchHistory = new Queue<string>(Default.SearchHistory ?? new string[0]));

		public static void Save()
		{
			if (_searchHistory != null)
				Default.SearchHistory = _searchHistory.ToArray();
			// The server settings are changed in place, so they are marked as changed before saving.
			Default.Sunrise = Sunrise;
			Default.Save();
		}

		private sealed class Store : ApplicationSettingsBase
		{
			[UserScopedSetting, DefaultSettingValue("True")]
			public bool LocalMode { get => (bool)this[nameof(LocalMode)]; set => this[nameof(LocalMode)] = value; }

			[UserScopedSetting, DefaultSettingValue("")]
			public string LastAddressSpacePath { get => (string)this[nameof(LastAddressSpacePath)]; set => this[nameof(LastAddressSpacePath)] = value; }

			[UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
			public SunriseConnectionSettings Sunrise { get => (SunriseConnectionSettings)this[nameof(Sunrise)]; set => this[nameof(Sunrise)] = value; }

			[UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
			public string[] SearchHistory { get => (string[])this[nameof(SearchHistory)]; set => this[nameof(SearchHistory)] = value; }
		}
	}

	/// <summary>
	/// The server of the remote work mode and the channel chosen on it.
	/// </summary>
	public class SunriseConnectionSettings
	{
		public string Host { get; set; }

		public int Port { get; set; }

		public int ChannelId { get; set; }

		public string ChannelName { get; set; }
	}
}
