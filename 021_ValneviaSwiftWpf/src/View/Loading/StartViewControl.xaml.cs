/*
 * Code-behind only; InitializeComponent must run first so markup-named fields become non-null.
 */
namespace Valnevia.Swift.Wpf.View.Loading
{
    /// <summary>
    /// StartView.xaml 的互動邏輯
    /// </summary>
    public partial class StartViewControl 
    {
        public StartViewControl()
        {
            InitializeComponent();
        }
    }
}
