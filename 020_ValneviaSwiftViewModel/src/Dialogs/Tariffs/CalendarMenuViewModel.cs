/*
 * Builds the tariff calendar submenu: Add and Remove, a separator, then Import and Export. Each
 * entry is bound to the matching command of the repository view model.
 */
using System;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Strings;
using Valnevia.Swift.ViewModel.Base;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
	using Properties = Valnevia.Swift.Strings.Properties;

	internal class CalendarMenuViewModel : MenuItemViewModel
	{
		readonly CalendarRepositoryViewModel _repository;

		public CalendarMenuViewModel(ISwiftCore core, CalendarRepositoryViewModel repository) : base(Properties.Resources.TariffCalendar)
		{
			_repository = repository ?? throw new ArgumentNullException(nameof(repository));

			// The repository creates each command once and caches it, so this menu shares the same
			// instance, key gesture and can-execute test.
			Add(global::Common.Strings.Properties.Resources.Add, _repository.AddTariffCalendarCommand);
			Add(global::Common.Strings.Properties.Resources.Remove, _repository.RemoveSelectedTariffCalendarCommand);

			AddSeparator();

			Add(global::Common.Strings.Properties.Resources.Import, _repository.ImportTariffCalendarCommand);
			Add(global::Common.Strings.Properties.Resources.Export, _repository.ExportTariffCalendarCommand);
		}
	}
}
