/*
 * Code-behind for a window defined by its XAML; it adds no logic and sets no data context here.
 */
using Valnevia.Swift.ViewModel.Dialogs.SpodesSecuritySettings;
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.SpodesSecuritySettings
{
    /// <summary>
    /// Interaction logic for SpodesSecuritySettingsWindow.xaml
    /// </summary>
    public partial class SpodesSecuritySettingsWindow : Window
    {
        public SpodesSecuritySettingsWindow()
        {
            InitializeComponent();
        }
    }
}
