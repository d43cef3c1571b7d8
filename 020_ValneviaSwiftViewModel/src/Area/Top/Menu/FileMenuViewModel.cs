/*
 * Builds the File menu. It adds the shared open, save, save-as, export and import commands, then
 * the recent-files and debug-level entries, and finally exit, with separators between the groups.
 * The menu shows the entries in the same order as the Add calls.
 */
using System;
using Common.Strings.Properties;
using Valnevia.Swift.ViewModel.Base;
using R = Valnevia.Swift.Strings.Properties.Resources;

namespace Valnevia.Swift.ViewModel.Area.Top.Menu
{
    class FileMenuViewModel : MenuItemViewModel
    {
        private readonly SharedCommands _sharedCommands;

        public FileMenuViewModel(SharedCommands sharedCommands) : base(Resources.File)
        {
            _sharedCommands = sharedCommands ?? throw new ArgumentNullException(nameof(sharedCommands));
            
            Add(R.OpenAddressSpace, sharedCommands.OpenAddressSpaceCommand);
            Add(R.SaveSpace, _sharedCommands.SaveCommand);
            Add(R.SaveAsSpace, _sharedCommands.SaveAsCommand);

            AddSeparator();

            Add(R.ExportSpaceChannel, _sharedCommands.ExportAddressSpaceCommand);
            Add(R.ImportSpaceChannel, _sharedCommands.ImportAddressSpaceCommand);
            
            AddSeparator();

            // The recent-files entry is given the same shared commands object as the other
            // entries.
            Add(new RecentFilesViewModel(sharedCommands));
            
            Add(new DebugLevelViewModel());

            AddSeparator();
            
            Add(Resources.Exit, _sharedCommands.ExitCommand);
        }
    }
}
