using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.ViewModel.Base;

namespace Valnevia.Swift.ViewModel
{
    /// <summary>
    /// Selection of the tree shared by the work area: the items selected now and before, and the
    /// notice that it changed.
    /// </summary>
    public class StateViewModel : ViewModelBase
    {
        private BaseItemViewModel[] _selectedItems = new BaseItemViewModel[0];
        private BaseItemViewModel[] _oldSelectedItems = new BaseItemViewModel[0];

        /// <summary>
        /// Raised after SelectedItems has changed.
        /// </summary>
        public event Action ChangedSelectedItems;

        /// <summary>
        /// Items selected in the tree.
        /// </summary>
        public IEnumerable<BaseItemViewModel> SelectedItems => _selectedItems;

        /// <summary>
        /// Items that were selected before the last change.
        /// </summary>
        public IEnumerable<BaseItemViewModel> OldSelectedItems => _oldSelectedItems;

        /// <summary>
        /// Selected item shown in the status bar.
        /// </summary>
        public BaseItemViewModel SelectedItem => _selectedItems.FirstOrDefault();

        /// <summary>
        /// Replaces the selection and tells the work area.
        /// </summary>
        internal void Select(IEnumerable<BaseItemViewModel> items)
        {
            _oldSelectedItems = _selectedItems;
            _selectedItems = (items ?? Enumerable.Empty<BaseItemViewModel>()).ToArray();
            foreach (var item in _oldSelectedItems)
                item.IsSelected = false;
            foreach (var item in _selectedItems)
                item.IsSelected = true;
            RaisePropertyChanged(nameof(SelectedItems));
            RaisePropertyChanged(nameof(SelectedItem));
            ChangedSelectedItems?.Invoke();
        }
    }
}
