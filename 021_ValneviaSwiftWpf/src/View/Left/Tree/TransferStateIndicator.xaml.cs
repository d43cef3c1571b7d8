/*
 * Constructor only loads this control's XAML-defined markup; no other logic.
 */
namespace Valnevia.Swift.Wpf.View.Left.Tree
{
    public partial class TransferStateIndicator
    {
        public TransferStateIndicator()
        {
            InitializeComponent();
        }
    }
}
