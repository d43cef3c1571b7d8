using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
    /// <summary>
    /// Editable copy of one tariff calendar: its days, the weeks built from those days and the
    /// seasons built from those weeks (see <see cref="CalendarConverter"/>).
    /// </summary>
    public class CalendarViewModel : ViewModelBase
    {
        string _name;

        public CalendarViewModel()
        {
            DaysInfo = new DaysViewModel();
            WeeksInfo = new WeeksViewModel(DaysInfo);
            SeasonsInfo = new SeasonsViewModel(WeeksInfo);
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// Shown read-only, as a preview of a device's calendar.
        /// </summary>
        public bool IsPreview { get; set; }

        public DaysViewModel DaysInfo { get; }

        public WeeksViewModel WeeksInfo { get; }

        public SeasonsViewModel SeasonsInfo { get; }
    }
}
