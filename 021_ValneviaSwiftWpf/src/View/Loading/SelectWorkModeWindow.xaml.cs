/*
 * Constructing this partial class runs InitializeComponent, which builds the markup-defined
 * element tree.
 */
namespace Valnevia.Swift.Wpf.View.Loading
{
    /// <summary>
    /// SelectWorkModeWindow.xaml 的互動邏輯
    /// </summary>
    public partial class SelectWorkModeWindow
    {
        public SelectWorkModeWindow()
        {
            InitializeComponent();
        }
    }
}
