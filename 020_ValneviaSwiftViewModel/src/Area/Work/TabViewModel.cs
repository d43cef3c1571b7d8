using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Area.Work
{
    /// <summary>
    /// Tab of the work area: visible while the selection suits it, told when it is shown or
    /// hidden.
    /// </summary>
    public abstract class TabViewModel : ViewModelBase
    {
        private bool _isSelected;

        /// <summary>
        /// The tab is offered for the current selection.
        /// </summary>
        public bool IsVisible => CalculateTabIsVisible();

        /// <summary>
        /// The tab is the one shown; selecting shows it and leaving hides it.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                if (value)
                    Show();
                else
                    Hide();
            }
        }

        public abstract void Show();

        public abstract void Hide();

        protected abstract bool CalculateTabIsVisible();
    }
}
