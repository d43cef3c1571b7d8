/*
 * Wraps one core tariff calendar for display in a list and exposes its name. Any change the
 * calendar reports raises a Name change notice. Cleanup must be called to detach from the
 * calendar's Changed event.
 */
using System;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
	public class CalendarItemViewModel : ViewModelBase
	{
		readonly TariffCalendar _calendar;

		public CalendarItemViewModel(TariffCalendar calendar)
		{
			_calendar = calendar ?? throw new ArgumentNullException(nameof(calendar));
			_calendar.Changed += OnCalendarChanged;
		}

		public override void Cleanup()
		{
			_calendar.Changed -= OnCalendarChanged;
			base.Cleanup();
		}

		public string Name
		{
			get
			{
				return _calendar.Name;
			}
			set
			{
				// Only a real change is written and announced.
				if (_calendar.Name != value)
				{
					_calendar.Name = value;
					RaisePropertyChanged(nameof(Name));
				}
			}
		}

		internal TariffCalendar Calendar => _calendar;

		void OnCalendarChanged(object sender, TypedEventArgs<TariffCalendar> e)
		{
			RaisePropertyChanged(nameof(Name));
		}
	}
}
