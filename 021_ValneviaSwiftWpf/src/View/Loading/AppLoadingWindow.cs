/*
 * Code-behind whose constructor does nothing but load the compiled XAML markup.
 */
namespace Valnevia.Swift.Wpf.View.Loading
{
    /// <summary>
    /// AppLoadingWindow.xaml 的互動邏輯
    /// </summary>
    public partial class AppLoadingWindow 
    {
        public AppLoadingWindow()
        {
            InitializeComponent();
        }
    }
}
