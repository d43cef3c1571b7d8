/*
 * Serves the menus' commands over the core and the main window's view model. Opening a file,
 * whether picked in a dialog or from the recent list, saves the current space, starts the program
 * again on that file and closes the window. Save, save as, export and import each run inside a
 * modal progress dialog through RunLongOperation. The repositories show in plain modal dialogs.
 * Both kinds of dialog set the main view model's InDialog for as long as they are open. The recent
 * list is kept newest first and trimmed to RecentFilesCount by AddRecentFile, which MainViewModel
 * also calls whenever PathAddressSpace changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Dialogs;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.ViewModel.Base.Channels;
using Valnevia.Swift.ViewModel.Dialogs.Common;
using Valnevia.Swift.ViewModel.Dialogs.Indicators;
using Valnevia.Swift.ViewModel.Dialogs.Tariffs;
using R = Valnevia.Swift.Strings.Properties.Resources;

namespace Valnevia.Swift.ViewModel
{
    /// <summary>
    /// Commands of the menus: the address space file (open, save, save as, recent files, export
    /// and import of channels), the repositories and exit.
    /// </summary>
    public class SharedCommands
    {
        /// <summary>
        /// How many files the recent list keeps.
        /// </summary>
        internal const int RecentFilesCount = 10;

        private readonly ISwiftCore _core;
        private readonly MainViewModel _main;

        internal SharedCommands(ISwiftCore core, MainViewModel main, ObservableCollection<string> recentFiles)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
            _main = main ?? throw new ArgumentNullException(nameof(main));
            // The caller's collection is kept itself rather than copied, so every change made here
            // shows in it. A null gives a list that lives only as long as this object.
            RecentFiles = recentFiles ?? new ObservableCollection<string>();

            OpenAddressSpaceCommand = new RelayCommand(OpenAddressSpace, () => !_core.RemoteConnection);
            // The file already open is disabled in the recent list. The paths are compared as
            // exact strings, so the same file written with different case counts as another file.
            OpenRecentFileCommand = new RelayCommand<string>(Open, path => !_core.RemoteConnection && path != _main.PathAddressSpace);
            // Unlike open and save as, saving has no condition and stays available while the core
            // has a remote connection.
            SaveCommand = new RelayCommand(() => RunLongOperation(Common.Strings.Properties.Resources.Saving, (t, p) => _core.Save()));
            SaveAsCommand = new RelayCommand(SaveAs, () => !_core.RemoteConnection);
            ExportAddressSpaceCommand = new RelayCommand(ExportAddressSpace, () => _main.Channels.Any());
            ImportAddressSpaceCommand = new RelayCommand(ImportAddressSpace);
            ShowTariffCalendarsCommand = new RelayCommand(() => ShowRepository(new CalendarRepositoryViewModel(_core), R.TariffCalendar));
            ShowDisplayConfigsCommand = new RelayCommand(() => ShowRepository(new DisplayConfigsRepositoryViewModel(_core), R.IndicatorsList));
            ExitCommand = new RelayCommand(() => Application.Current?.MainWindow?.Close());
        }

        /// <summary>
        /// Files opened last, newest first.
        /// </summary>
        public ObservableCollection<string> RecentFiles { get; }

        public ICommand OpenAddressSpaceCommand { get; }

        /// <summary>
        /// Opens the file given as the parameter.
        /// </summary>
        public ICommand OpenRecentFileCommand { get; }

        public ICommand SaveCommand { get; }

        public ICommand SaveAsCommand { get; }

        public ICommand ExportAddressSpaceCommand { get; }

        public ICommand ImportAddressSpaceCommand { get; }

        public ICommand ShowTariffCalendarsCommand { get; }

        public ICommand ShowDisplayConfigsCommand { get; }

        public ICommand ExitCommand { get; }

        /// <summary>
        /// Puts the file first in the recent list.
        /// </summary>
        internal void AddRecentFile(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            // Worked example: with [a, b, c], adding b removes it at index 1 and inserts it first,
            // giving [b, a, c]. Adding a new path to a full list of 10 makes 11 entries, and the
            // oldest one at the end is dropped.
            var index = RecentFiles.IndexOf(path);
            if (index >= 0)
                RecentFiles.RemoveAt(index);
            RecentFiles.Insert(0, path);
            while (RecentFiles.Count > RecentFilesCount)
                RecentFiles.RemoveAt(RecentFiles.Count - 1);
        }

        /// <summary>
        /// Writes the selected channels (all when none is selected) with their devices to a file.
        /// </summary>
        internal void Export(string path, IProgress<double> progress, CancellationToken token)
        {
            // Selected devices are ignored here. A selection that holds only devices therefore
            // exports every channel.
            var selected = _main.State.SelectedItems.OfType<ChannelViewModel>().ToArray();
            var channels = (selected.Length > 0 ? selected : _main.Channels.AsEnumerable())
                .Select(c => c.GetObject())
                .Select(c => new ModelChannel(c, c.Devices));
            _core.ExportObjects(true, path, channels, progress, token);
        }

        /// <summary>
        /// Adds the channels kept in a file, with their devices.
        /// </summary>
        internal void Import(string path, IProgress<double> progress, CancellationToken token) =>
            _core.ImportObjects(true, path, progress, token);

        private void OpenAddressSpace()
        {
            var file = Service.OpenFileDialogService(R.AddressSpaceFileFilter);
            if (file.Confirmed)
                Open(file.FileName);
        }

        /// <summary>
        /// The space is bound to the running core: the program starts again on the other file, as
        /// it starts on a file named on its command line, and this window closes.
        /// </summary>
        private void Open(string path)
        {
            // Saves before leaving, so the new process does not start while unsaved changes
            // remain. The path is then put in the recent list before the window closes.
            SaveCommand.Execute(null);
            AddRecentFile(path);
            // The quotes keep a path with spaces as a single command-line argument. When
            // Environment.ProcessPath is null, the program's folder is combined with the process
            // name.
            Process.Start(Environment.ProcessPath ?? System.IO.Path.Combine(_main.PathExeFile, Process.GetCurrentProcess().ProcessName), $"\"{path}\"");
            ExitCommand.Execute(null);
        }

        private void SaveAs()
        {
            var file = Service.SaveFileDialogService(R.AddressSpaceFileFilter);
            if (!file.Confirmed)
                return;
            // The core gets both the current path and the chosen one. Failures are shown inside
            // the dialog rather than thrown, so the chosen file enters the recent list either way.
            RunLongOperation(Common.Strings.Properties.Resources.Saving, (t, p) => _core.SaveAs(_main.PathAddressSpace, file.FileName));
            AddRecentFile(file.FileName);
        }

        private void ExportAddressSpace()
        {
            var file = Service.SaveFileDialogService(R.ExportChannelsFilesFiltersV2);
            if (file.Confirmed)
                RunLongOperation(R.Exporting, (t, p) => Export(file.FileName, p, t));
        }

        private void ImportAddressSpace()
        {
            var file = Service.OpenFileDialogService(R.ExportChannelsFilesFiltersAll);
            if (file.Confirmed)
                RunLongOperation(Common.Strings.Properties.Resources.Import, (t, p) => Import(file.FileName, p, t));
        }

        private void RunLongOperation(string title, Action<CancellationToken, IProgress<double>> operation)
        {
            // While InDialog is set, the main window's commands that check it, such as adding
            // channels, wait. The finally block clears it even when the dialog throws.
            _main.InDialog = true;
            try
            {
                var dialog = new LongOperationViewModel(title, (t, p) =>
                {
                    try
                    {
                        // The dialog passes its cancellation token and progress sink. A
                        // cancellation exception is not caught here, so the dialog itself sees it.
                        operation(t, p);
                    }
                    catch (Exception ex) when (!(ex is OperationCanceledException))
                    {
                        // The operation may run off the window's thread, so the error box is shown
                        // through the application's dispatcher.
                        Application.Current?.Dispatcher.Invoke(() => Service.ShowError(ex.Message));
                    }
                }, true);
                Service.ShowModal(_main, dialog, dialog.Title, MessageBoxButton.OK, dialog.Config);
            }
            finally
            {
                _main.InDialog = false;
            }
        }

        private void ShowRepository(object repository, string title)
        {
            _main.InDialog = true;
            try
            {
                // Each call builds a new repository view model, so every opening starts from the
                // core's current data.
                Service.ShowModal(_main, repository, title, MessageBoxButton.OK);
            }
            finally
            {
                _main.InDialog = false;
            }
        }
    }
}
