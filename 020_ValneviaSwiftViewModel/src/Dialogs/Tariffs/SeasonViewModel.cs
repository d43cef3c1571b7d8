/*
 * Holds one season: a display name, a start date and the week type it uses, each raising a
 * notification only when the value changes. Name starts null, which SeasonsViewModel uses to spot
 * unnamed additions. SeasonsViewModel sets Week to an object from WeeksViewModel.Weeks, so edits
 * to that week show through every season that points at it.
 */
using System;
using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
    public class SeasonViewModel : ViewModelBase
    {
        private WeekViewModel _week;
        private DateTime _startTime;

        private string _name;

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

        public DateTime StartDate
        {
            get => _startTime;
            set
            {
                if (_startTime != value)
                {
                    _startTime = value;
                    RaisePropertyChanged("StartDate");
                }
            }
        }

        public WeekViewModel Week
        {
            get => _week;
            set
            {
                if (_week != value)
                {
                    _week = value;
                    RaisePropertyChanged("Week");
                }
            }
        }
    }
}
