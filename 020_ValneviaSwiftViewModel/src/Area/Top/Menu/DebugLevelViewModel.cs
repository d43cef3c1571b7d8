/*
 * Builds one checkable item per NLog level and checks the lowest level that any rule of the
 * current configuration enables. Choosing an item sets every rule to log from that level through
 * Fatal, then moves the check mark to it.
 */
using System.Linq;
using GalaSoft.MvvmLight.CommandWpf;
using NLog;
using Valnevia.Swift.ViewModel.Base;

namespace Valnevia.Swift.ViewModel.Area.Top.Menu
{
    /// <summary>
    /// Submenu of the logging levels; the checked one is the lowest level the program's log
    /// writes.
    /// </summary>
    class DebugLevelViewModel : MenuItemViewModel
    {
        public DebugLevelViewModel() : base(nameof(LogLevel))
        {
            var command = new RelayCommand<LogLevel>(SetLevel);
            foreach (var level in LogLevel.AllLoggingLevels)
                Add(level.Name, command, level).IsCheckable = true;
            // With no configuration or no rules, FirstOrDefault gives null, so no item is checked.
            Check(LogManager.Configuration?.LoggingRules.SelectMany(r => r.Levels).OrderBy(l => l.Ordinal).FirstOrDefault());
        }

        private void SetLevel(LogLevel level)
        {
            var configuration = LogManager.Configuration;
            // Without a loaded configuration nothing is changed and the check marks stay as they
            // are.
            if (configuration == null)
                return;
            foreach (var rule in configuration.LoggingRules)
                rule.SetLoggingLevels(level, LogLevel.Fatal);
            // This makes loggers that already exist pick up the changed rules.
            LogManager.ReconfigExistingLoggers();
            Check(level);
        }

        private void Check(LogLevel level)
        {
            // Checks the chosen level's item and clears all the others.
            foreach (var item in Items)
                item.IsChecked = Equals(item.CommandParameter, level);
        }
    }
}
