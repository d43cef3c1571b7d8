using System;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.ViewModel.Base;

namespace Valnevia.Swift.ViewModel.Dialogs.Indicators
{
    /// <summary>
    /// Menu that binds Add, Remove, Import and Export to the repository's commands.
    /// </summary>
    internal class DisplayConfigMenuViewModel : MenuItemViewModel
    {
        public DisplayConfigMenuViewModel(ISwiftCore core, DisplayConfigsRepositoryViewModel repository)
            : base(Valnevia.Swift.Strings.Properties.Resources.IndicatorsList)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));

            Add(global::Common.Strings.Properties.Resources.Add, repository.AddConfigCommand);
            Add(global::Common.Strings.Properties.Resources.Remove, repository.RemoveSelectedConfigCommand);

            AddSeparator();

            Add(global::Common.Strings.Properties.Resources.Import, repository.ImportConfigCommand);
            Add(global::Common.Strings.Properties.Resources.Export, repository.ExportConfigCommand);
        }
    }
}
