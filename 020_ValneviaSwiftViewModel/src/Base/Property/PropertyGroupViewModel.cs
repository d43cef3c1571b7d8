using System;
using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Base.Property
{
    /// <summary>
    /// A titled group of settings that the view can expand or collapse.
    /// </summary>
    public class PropertyGroupViewModel : ViewModelBase
    {
        private bool _isExpanded = true;

        public PropertyGroupViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
                OnExpandChanged?.Invoke(this, new ExpandedEventArgs(value));
            }
        }

        /// <summary>
        /// Raised when the group is expanded or collapsed.
        /// </summary>
        public event EventHandler<ExpandedEventArgs> OnExpandChanged;
    }
}
