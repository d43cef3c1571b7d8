using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Base
{
    /// <summary>
    /// Placeholder item shown in the tree while its children load.
    /// </summary>
    public class LoadingItemViewModel : ViewModelBase
    {
    }
}
