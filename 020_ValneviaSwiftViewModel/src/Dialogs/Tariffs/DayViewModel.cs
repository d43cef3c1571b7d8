/*
 * Holds one day type's name and a tariff level for each of its 24 hours, kept in a fixed array
 * that starts with every hour at level 1. Writes go through SetTarif, which clamps levels to 1..4
 * and raises a notification named after the matching per-hour property. The Hour0..Hour23 wrappers
 * and the Hours array read the same array, so they show the same values. DaysViewModel and
 * WeeksViewModel hold references to these objects, and WeeksViewModel listens for Name changes to
 * refresh its labels.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
    public class DayViewModel : ViewModelBase
    {

        /// <summary>
        /// One slot per hour, index 0..23; the reference never changes, and Hours exposes this same
        /// array, so writes made through Hours skip the clamp and raise no notification.
        /// </summary>
        private readonly int[] _hours;
        private int _dayType;

        private string _name;

        public DayViewModel()
        {
            Name = String.Empty;
            _hours = Enumerable.Repeat(1, 24).ToArray();
            _dayType = 0;
        }

        /// <summary>
        /// hour must be 0..23, or the array access throws IndexOutOfRangeException. The early
        /// return compares the raw value before clamping: if hour 5 holds 4 and 7 arrives, they
        /// differ, 7 is clamped to 4, stored, and the notification is still raised.
        /// </summary>
        public void SetTarif(int hour, int tariff)
        {
            if (_hours[hour] == tariff)
                return;

            //Повышаем/понижаем тариф в соответсвии с ограничениями
            if (tariff < 1) tariff = 1;
            if (tariff > 4) tariff = 4;
            _hours[hour] = tariff;

            // The name built here, such as "Hour5", must match the wrapper property so that a
            // bound cell rereads its value.
            RaisePropertyChanged($"Hour{hour}");
        }

        public int[] Hours => _hours;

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

        public int DayType { get => _dayType; set => _dayType = value; }

        //Для прямой привязки без конвертеров
        public int Hour0
        {
            get => _hours[0];
            // Through the binding, 0 is stored as 1 and 9 as 4, by SetTarif's clamp.
            set => SetTarif(0,value);
        }

        public int Hour1
        {
            get => _hours[1];
            set => SetTarif(1, value);
        }

        public int Hour2
        {
            get => _hours[2];
            set => SetTarif(2, value);
        }

        public int Hour3
        {
            get => _hours[3];
            set => SetTarif(3, value);
        }

        public int Hour4
        {
            get => _hours[4];
            set => SetTarif(4, value);
        }

        public int Hour5
        {
            get => _hours[5];
            set => SetTarif(5, value);
        }

        public int Hour6
        {
            get => _hours[6];
            set => SetTarif(6, value);
        }

        public int Hour7
        {
            get => _hours[7];
            set => SetTarif(7, value);
        }

        public int Hour8
        {
            get => _hours[8];
            set => SetTarif(8, value);
        }

        public int Hour9
        {
            get => _hours[9];
            set => SetTarif(9, value);
        }

        public int Hour10
        {
            get => _hours[10];
            set => SetTarif(10, value);
        }

        public int Hour11
        {
            get => _hours[11];
            set => SetTarif(11, value);
        }

        public int Hour12
        {
            get => _hours[12];
            set => SetTarif(12, value);
        }

        public int Hour13
        {
            get => _hours[13];
            set => SetTarif(13, value);
        }

        public int Hour14
        {
            get => _hours[14];
            set => SetTarif(14, value);
        }

        public int Hour15
        {
            get => _hours[15];
            set => SetTarif(15, value);
        }

        public int Hour16
        {
            get => _hours[16];
            set => SetTarif(16, value);
        }

        public int Hour17
        {
            get => _hours[17];
            set => SetTarif(17, value);
        }

        public int Hour18
        {
            get => _hours[18];
            set => SetTarif(18, value);
        }

        public int Hour19
        {
            get => _hours[19];
            set => SetTarif(19, value);
        }

        public int Hour20
        {
            get => _hours[20];
            set => SetTarif(20, value);
        }

        public int Hour21
        {
            get => _hours[21];
            set => SetTarif(21, value);
        }

        public int Hour22
        {
            get => _hours[22];
            set => SetTarif(22, value);
        }

        public int Hour23
        {
            get => _hours[23];
            set => SetTarif(23, value);
        }
    }
}
