/*
 * Gives all derived view models one shared loading-indicator collection, created once by the
 * static constructor with a single item.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace Valnevia.Swift.ViewModel.Base
{
    public class BaseLoading : ViewModelBase
    {
        #region constructor

        static BaseLoading()
        {
            LoadingItem = new ObservableCollection<LoadingItemViewModel>
            {
				// Только один показываем
				new LoadingItemViewModel(),
            };
        }
        #endregion
        #region Properties
        
        /// <summary>
        /// Общие элементы индикации загрузки
        /// </summary>
        internal static ObservableCollection<LoadingItemViewModel> LoadingItem;
        /// <summary>
        /// Each instance returns the same static collection, so a change made through one view
        /// model appears in all.
        /// </summary>
        public ObservableCollection<LoadingItemViewModel> LoadingItems => LoadingItem;
        #endregion
    }
}
