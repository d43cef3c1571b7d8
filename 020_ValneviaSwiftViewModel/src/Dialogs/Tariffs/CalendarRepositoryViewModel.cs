/*
 * Backs the tariff calendar dialog, which holds a list of the core's calendars, a selection and an
 * editable copy of the selected calendar. The list starts sorted by name and is then kept in step
 * through the core's added and removed events, which append or drop items. Selecting an item
 * converts its stored data into a fresh CalendarViewModel. Save converts that copy back and
 * replaces the stored data, while Restore discards edits by converting again. Cleanup must run to
 * detach from the core and from every item's calendar.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Strings.Properties;
using Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Strings;
using Valnevia.Swift.ViewModel.Base;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
	using Properties = Valnevia.Swift.Strings.Properties;

	public class CalendarRepositoryViewModel : ViewModelBase
	{
		#region Fields

		CalendarItemViewModel _selectedCalendar;
		readonly ISwiftCore _core;
		RelayCommand _restoreCurrentCalendarCommand;
		RelayCommand _saveCurrentCalendarCommand;
		/// <summary>
		/// This is the editable copy shown in the dialog; edits stay here until Save writes them
		/// back.
		/// </summary>
		CalendarViewModel _calendar;
		ObservableCollection<CalendarItemViewModel> _calendars;
		RelayCommand _removeSelectedTariffCalendarCommand;
		RelayCommand _addTariffCalendarCommand;
		UIRelayCommand _exportTariffCalendarCommand;
		UIRelayCommand _importTariffCalendarCommand;

		#endregion

		#region Constructors

		public CalendarRepositoryViewModel(ISwiftCore core)
		{
			_core = core ?? throw new ArgumentNullException(nameof(core));
			_core.TariffCalendarAdded += OnCalendarAdded;
			_core.TariffCalendarRemoved += OnCalendarRemoved;

			Title = Properties.Resources.TariffCalendars;
			Menu = CreateMenu();
			_calendar = new CalendarViewModel();
			_calendars = new ObservableCollection<CalendarItemViewModel>();
			// Only the initial list is sorted; calendars added later are appended at the end.
			foreach (var c in from c in _core.TariffCalendars orderby c.Name select c)
			{
				_calendars.Add(new CalendarItemViewModel(c));
			}
		}

		#endregion

		#region Lifecycle

		public override void Cleanup()
		{
			_core.TariffCalendarAdded -= OnCalendarAdded;
			_core.TariffCalendarRemoved -= OnCalendarRemoved;

			// Each item also holds an event subscription on its calendar, so it must be cleaned up
			// too.
			foreach (var c in _calendars)
			{
				c.Cleanup();
			}
			base.Cleanup();
		}

		#endregion


		#region Properties

		public string Title { get; }

		public MenuItemViewModel Menu { get; }

		public CalendarViewModel Calendar
		{
			get
			{
				return _calendar;
			}
			set
			{
				if (_calendar != value)
				{
					_calendar = value;
					RaisePropertyChanged(nameof(Calendar));
				}
			}
		}

		public ObservableCollection<CalendarItemViewModel> Calendars => _calendars;

		/// <summary>
		/// Commands are created on first access and cached, so bindings always see the same
		/// instance.
		/// </summary>
		public ICommand RestoreCurrentCalendarCommand => _restoreCurrentCalendarCommand ?? (_restoreCurrentCalendarCommand = new RelayCommand(RestoreCurrentCalendar));

		public ICommand SaveCurrentCalendarCommand => _saveCurrentCalendarCommand ?? (_saveCurrentCalendarCommand = new RelayCommand(SaveCurrentCalendar));

		public CalendarItemViewModel SelectedCalendar
		{
			get
			{
				return _selectedCalendar;
			}
			set
			{
				if (_selectedCalendar != value)
				{
					_selectedCalendar = value;
					RaisePropertyChanged(nameof(SelectedCalendar));

					// If conversion fails, the error is shown and Calendar keeps its previous
					// copy. Deselecting with null also leaves Calendar unchanged.
					try
					{
						if (_selectedCalendar != null)
						{
							var calendar = new CalendarViewModel();
							CalendarConverter.ToViewModel(_selectedCalendar.Calendar.Data, calendar);
							Calendar = calendar;
						}
					}
					catch (Exception x)
					{
						global::Dialogs.Service.ShowError(x.Message);
					}
					RaisePropertyChanged(nameof(IsCalendarSelected));
				}
			}
		}

		public bool IsCalendarSelected => _selectedCalendar != null;

		public bool IsRepositoryEmpty => _calendars.Count == 0;

		public ICommand AddTariffCalendarCommand
		{
			get
			{
				return _addTariffCalendarCommand ?? (_addTariffCalendarCommand = new UIRelayCommand(AddTariffCalendar,
					Key.Insert, null));
			}
		}

		public ICommand RemoveSelectedTariffCalendarCommand
		{
			get
			{
				return _removeSelectedTariffCalendarCommand ?? (_removeSelectedTariffCalendarCommand = new UIRelayCommand(RemoveSelectedTariffCalendar,
					CanRemoveSelectedTariffCalendar, Key.Delete, null));
			}
		}

		public ICommand ExportTariffCalendarCommand
		{
			get
			{
				// Export is bound to Ctrl+E and import to Ctrl+I, while Add and Remove use Insert
				// and Delete.
				return _exportTariffCalendarCommand ?? (_exportTariffCalendarCommand = new UIRelayCommand(ExportTariffCalendar, CanExportTariffCalendar,
					Key.E, ModifierKeys.Control, null));
			}
		}

		public ICommand ImportTariffCalendarCommand
		{
			get
			{
				return _importTariffCalendarCommand ?? (_importTariffCalendarCommand = new UIRelayCommand(ImportTariffCalendar,
					Key.I, ModifierKeys.Control, null));
			}
		}

		#endregion

		#region Helpers

		void ImportTariffCalendar()
		{
			try
			{
				var result = Service.OpenFileDialogService(Properties.Resources.TariffCalendarFilesFilters);
				if (!result.Confirmed)
					return;

				using (FileStream fs = new FileStream(result.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					var calendar = Valnevia.Data.Tariffs.TariffCalendar.LoadFrom(fs);
					// The file is parsed before the core entry is created, so a read or parse
					// failure adds nothing.
					_core.AddTariffCalendar().Data = calendar;
					// Selecting after Data is assigned makes the editor show the imported content;
					// Last() picks the item that OnCalendarAdded appended.
					SelectedCalendar = Calendars.Last();
				}
			}
			catch (Exception x)
			{
				Service.ShowError($"{Properties.Resources.ImportTariffCalendarFailed}: {x.Message}");
			}
		}

		bool CanExportTariffCalendar()
		{
			return _selectedCalendar != null;
		}

		void ExportTariffCalendar()
		{
			try
			{
				if (!CanExportTariffCalendar())
					return;

				// The selected calendar's name is offered as the file name.
				var result = Service.SaveFileDialogService(Properties.Resources.TariffCalendarFilesFilters, false, true, _selectedCalendar.Name);
				if (!result.Confirmed)
					return;

				// FileMode.Create overwrites an existing file.
				using (FileStream fs = new FileStream(result.FileName, FileMode.Create, FileAccess.Write))
				{
					_selectedCalendar.Calendar.Data.SaveTo(fs);
				}

			}
			catch (Exception x)
			{
				Service.ShowError($"{Properties.Resources.ExportTariffCalendarFailed}: {x.Message}");
			}
		}

		bool CanRemoveSelectedTariffCalendar()
		{
			return (SelectedCalendar != null);
		}

		void RemoveSelectedTariffCalendar()
		{
			// The default answer, and any answer other than Yes, cancels the removal.
			if (global::Dialogs.Service.MessageBox(Properties.Resources.RemoveTariffCalendarConfirmation,
					Resources.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Question,
					MessageBoxResult.No) != MessageBoxResult.Yes)
				return;

			try
			{
				// The position is taken before the core removes the calendar, and the neighbour to
				// select is chosen from it. Removing index 2 of four selects the new index 1;
				// removing index 0 selects the new first item.
				var index = _calendars.IndexOf(SelectedCalendar);
				_core.RemoveTariffCalendar(SelectedCalendar.Calendar);
				if (_calendars.Count > 0)
				{
					if (index == 0)
					{
						SelectedCalendar = _calendars[0];
					}
					else
					{
						SelectedCalendar = _calendars[index - 1];
					}
				}
			}
			catch (Exception x)
			{
				global::Dialogs.Service.ShowError($"{Properties.Resources.RemoveTariffCalendarFailed}: {x.Message}");
			}
		}

		void AddTariffCalendar()
		{
			try
			{
				_core.AddTariffCalendar();
				// Last() is the item that OnCalendarAdded appended, so a new calendar is selected
				// and opened for editing at once.
				SelectedCalendar = Calendars.Last();
			}
			catch (Exception x)
			{
				global::Dialogs.Service.ShowError($"{Properties.Resources.AddTariffCalendarFailed}: {x.Message}");
			}
		}

		void SaveCurrentCalendar()
		{
			// Only an explicit No cancels; Yes proceeds.
			if (global::Dialogs.Service.MessageBox(Properties.Resources.SaveUserChangesInTariffCalendarConfirmation,
					Resources.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Question,
					MessageBoxResult.No) == MessageBoxResult.No)
				return;

			try
			{
				// ToModel builds a whole new model calendar from the edited copy, and that
				// calendar replaces the stored data rather than patching it.
				_selectedCalendar.Calendar.Data = CalendarConverter.ToModel(_calendar);
			}
			catch (Exception x)
			{
				global::Dialogs.Service.ShowError(x.Message);
			}
		}

		void RestoreCurrentCalendar()
		{
			if (global::Dialogs.Service.MessageBox(Properties.Resources.UndoUserChangesInTariffCalendarConfirmation,
					Resources.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Question,
					MessageBoxResult.No) == MessageBoxResult.No)
				return;

			if (_selectedCalendar == null)
				return;

			var calendar = new CalendarViewModel();
			// Nothing is restored when no calendar is selected; there is no catch here, unlike in Save.
			CalendarConverter.ToViewModel(_selectedCalendar.Calendar.Data, calendar);
			// A fresh copy replaces the edited one, so all unsaved edits are lost.
			Calendar = calendar;
		}

		MenuItemViewModel CreateMenu()
		{
			// The root has no title and holds the calendar submenu as its only child.
			var menu = new MenuItemViewModel(string.Empty);
			menu.Add(new CalendarMenuViewModel(_core, this));
			return menu;
		}

		void OnCalendarAdded(object sender, TypedEventArgs<TariffCalendar> e)
		{
			_calendars.Add(new CalendarItemViewModel(e.Source));
			// Both handlers refresh IsRepositoryEmpty because the list count has changed.
			RaisePropertyChanged(nameof(IsRepositoryEmpty));
		}

		void OnCalendarRemoved(object sender, TypedEventArgs<TariffCalendar> e)
		{
			// Items are matched by the model reference, not by name, so calendars with equal names
			// stay distinct.
			var item = _calendars.FirstOrDefault(c => c.Calendar == e.Source);
			if (item != null)
				_calendars.Remove(item);

			RaisePropertyChanged(nameof(IsRepositoryEmpty));
		}

		#endregion
	}
}
