using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;

namespace Valnevia.Swift.Model
{
	/// <summary>
	/// The configurator's user settings (the work mode, the last space file, the server of the remote
	/// mode, the search history, the recent files), kept by the .NET settings provider in the user's config file.
	/// Changes are kept in memory until <see cref="Save"/>, but for the recent files.
	/// </summary>
	public static class Settings
	{
		private static readonly Store Default = (Store)SettingsBase.Synchronized(new Store());

		private static Queue<string> _searchHistory;

		private static ObservableCollection<string> _recentFiles;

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

		/// <summary>
		/// Files opened last, newest first. Saved as they change: opening another file starts the
		/// program again on it before this one exits.
		/// </summary>
		public static ObservableCollection<string> RecentFiles
		{
			get
			{
				if (_recentFiles == null)
				{
					_recentFiles = new ObservableCollection<string>(Default.RecentFiles ?? new string[0]);
					_recentFiles.CollectionChanged += (s, e) => Save();
				}
				return _recentFiles;
			}
		}

		public static void Save()
		{
			if (_searchHistory != null)
				Default.SearchHistory = _searchHistory.ToArray();
			if (_recentFiles != null)
				Default.RecentFiles = _recentFiles.ToArray();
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

			[UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
			public string[] RecentFiles { get => (string[])this[nameof(RecentFiles)]; set => this[nameof(RecentFiles)] = value; }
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
