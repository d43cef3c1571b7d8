/*
 * Moves settings once from the WPF Properties.Settings store into Model.Settings.
 * LoadAndInitialize runs TryLoad, which upgrades the old store and copies each value across if the
 * store is not yet marked as migrated. The load counts as successful only when a last
 * address-space database path came through. On success the old store is marked as migrated and
 * saved. The model is then saved in the new format by attaching a handler to SaveSettingsRequested
 * around a single SaveSettings call. Any exception during loading is logged and treated as not
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Features.I18n;
using Valnevia.Swift.Model.Properties;
using Valnevia.Swift.Wpf.Crutches;
using Valnevia.Swift.Wpf.Properties;
using NLog;
using Settings = Valnevia.Swift.Wpf.Properties.Settings;

namespace Valnevia.Swift.Wpf;

[SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable")]
internal sealed class SettingsLoaderSaver
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly object _locker = new();

    private SettingsLoaderSaver() { }

    /// <summary>
    /// Each access creates a new instance, so calls share no state.
    /// </summary>
    public static SettingsLoaderSaver Instance => new();

    public void LoadAndInitialize()
    {
        if (TryLoad())
        {
            // Once this flag is saved, later LoadSettings calls return false before copying
            // anything, so the copy is not repeated.
            Settings.Default.SettingsWasMigratedToModel = true;
            Settings.Default.Save();
            // The handler is attached for this one SaveSettings call only. Other save requests
            // never reach it.
            Model.Settings.SaveSettingsRequested += SaveSettingsToNewFormat;
            Model.Settings.SaveSettings(this);
            Model.Settings.SaveSettingsRequested -= SaveSettingsToNewFormat;
        }
    }

    /// <summary>
    /// The asynchronous save is not awaited and may still be running after LoadAndInitialize
    /// returns.
    /// </summary>
    private void SaveSettingsToNewFormat(object? sender, EventArgs e) => TaskExtensions.FireAndForget(SettingsLoader.Instance.SaveSettings());

    private bool TryLoad()
    {
        try
        {
            if (!LoadSettings()) return false;
            // A copy that yields no last database path counts as a failure, so nothing is marked
            // or saved.
            return !(string.IsNullOrEmpty(Model.Settings.LastAddressSpaceDbPath));
        }
        catch (Exception ex)
        {
            _logger.Error(ex);
            return false;
        }
    }

    private bool LoadSettings()
    {
        // Upgrade carries values over from an earlier application version's settings. Setting
        // Upgraded makes later calls skip this step.
        if (!Settings.Default.Upgraded)
        {
            Settings.Default.Upgrade();
            Settings.Default.Upgraded = true;
        }

        // The store was already migrated, so nothing is copied and the caller gets false.
        if (Settings.Default.SettingsWasMigratedToModel) return false;

        Model.Settings.LastAddressSpaceDbPath = Settings.Default.LastAddressSpaceDbPath;
        Model.Settings.ResetToFactorySetSystemTime = Settings.Default.ResetToFactorySetSystemTime;
        Model.Settings.ResetToFactorySwitchOnAllRelays = Settings.Default.ResetToFactorySwitchOnAllRelays;
        Model.Settings.LogLevel = LogLevel.FromString(Settings.Default.LogLevel);
        // This runs right after LogLevel is copied, so it sees the migrated level.
        ApplyLoggerLevel.ApplyAppLoggerLevel();
        Model.Settings.SortingTypeOfDevice = Settings.Default.SortDevicesType;
        Model.Settings.SortingTypeOfChannels = Settings.Default.SortChannelsType;
        Model.Settings.SortingTypeOfFolders = Settings.Default.SortFoldersType;
        Model.Settings.DeviceSortOptions = Settings.Default.DeviceSortOptions;
        Model.Settings.ReportVerifyProtocolState = Settings.Default.ReportVerifyProtocolState;
        Model.Settings.ReportAdjustmentProtocolState = Settings.Default.ReportAdjustmentProtocolState;
        Model.Settings.ReportPowerQualityState = Settings.Default.ReportPowerQualityState;
        Model.Settings.DeveloperModeEnabled = Settings.Default.DeveloperModeEnabled;
        // The stored integer is cast to the enum. A stored Script value is then replaced by
        // Console.
        Model.Settings.DevicePollingSystemType = (Model.Core.DevicePollingSystemType)Settings.Default.DevicePollingSystemType;
        if (Model.Settings.DevicePollingSystemType == Model.Core.DevicePollingSystemType.Script)
            Model.Settings.DevicePollingSystemType = Model.Core.DevicePollingSystemType.Console;
        // An empty or unparseable language string falls back to Language.Auto.
        if (Enum.TryParse(Settings.Default.Language, out Language language)) Model.Settings.Language = language;
        else Model.Settings.Language = Language.Auto;
        LoadRecentFiles();
        LoadFiltersHistory();
        return true;
    }

    /// <summary>
    /// Copies the stored search history, in order, into a queue and drops null entries. A missing
    /// collection gives an empty queue.
    /// </summary>
    private static void LoadFiltersHistory()
    {
        Queue<string> result = new();
        var searchHistory = Settings.Default.SearchHistory;
        if (searchHistory is not null)
            foreach (var item in searchHistory)
                if (item is not null)
                    result.Enqueue(item);
        Model.Settings.SearchHistory = result;
    }

    private static void LoadRecentFiles()
    {
        var result = new List<string>();
        var collection = Settings.Default.RecentFiles;
        // With no stored list, the last database path (if set) becomes the only entry. Otherwise
        // null entries are dropped and the last path is not added.
        if (collection == null)
        {
            if (Model.Settings.LastAddressSpaceDbPath != null) result.Add(Model.Settings.LastAddressSpaceDbPath);
        }
        else foreach (var item in collection) if (item != null) result.Add(item);
        Model.Settings.RecentFiles = result;
    }
}
