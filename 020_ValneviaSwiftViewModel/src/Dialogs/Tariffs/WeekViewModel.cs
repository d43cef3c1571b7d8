/*
 * Represents one week type as seven day slots, Monday at index 0 through Sunday at 6 as
 * WeeksViewModel fills them, each a shared DayViewModel reference that starts null. SetDay
 * replaces one slot, raises a notification named like "Days.3" and, when the slot really changes,
 * records the given week type.
 */
using System;
using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
    public class WeekViewModel : ViewModelBase
    {
        private DayViewModel[] _days;
        private int _weekType;
        private string _name;

        public WeekViewModel()
        {
            Name = String.Empty;
            _days = new DayViewModel[7];
            WeekType = 0;
        }

        public void SetDay(int index, DayViewModel day, int weekType)
        {
            if (_days[index] == day)
                return;

            _days[index] = day;
            RaisePropertyChanged("Days." + index);

            WeekType = weekType;
        }

        public DayViewModel[] Days => _days;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public int WeekType { get => _weekType; set => _weekType = value; }
    }
}
