/*
 * Mirrors the shared recent-files list as menu items and rebuilds the whole submenu whenever that
 * list changes. Each item passes its own file path to the shared open command.
 */
using System.Collections.Specialized;
using Valnevia.Swift.ViewModel.Base;
using R = Valnevia.Swift.Strings.Properties.Resources;

namespace Valnevia.Swift.ViewModel.Area.Top.Menu
{
    /// <summary>
    /// Submenu of the files opened last; choosing one opens it.
    /// </summary>
    class RecentFilesViewModel : MenuItemViewModel
    {
        private readonly SharedCommands _sharedCommands;

        public RecentFilesViewModel(SharedCommands sharedCommands) : base(R.RecentFiles)
        {
            _sharedCommands = sharedCommands;
            _sharedCommands.RecentFiles.CollectionChanged += OnRecentFilesChanged;
            // Fills once now, because the event only reports later changes.
            Fill();
        }

        private void OnRecentFilesChanged(object sender, NotifyCollectionChangedEventArgs e) => Fill();

        private void Fill()
        {
            // Clearing first keeps the items in the list's order and drops files that have left
            // the list.
            Items.Clear();
            foreach (var file in _sharedCommands.RecentFiles)
                Add(file, _sharedCommands.OpenRecentFileCommand, file);
        }
    }
}
