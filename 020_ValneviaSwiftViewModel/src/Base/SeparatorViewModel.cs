namespace Valnevia.Swift.ViewModel.Base
{
    /// <summary>
    /// Separator between menu items.
    /// </summary>
    public class SeparatorViewModel : MenuItemViewModel
    {
        public SeparatorViewModel() : base(null)
        {
        }
    }
}
