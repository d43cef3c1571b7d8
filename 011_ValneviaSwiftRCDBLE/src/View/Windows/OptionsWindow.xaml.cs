/*
 * Options dialog whose content is defined in XAML. Its button handler closes the window after a
 * short pause.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.ViewModel;
using Valnevia.Swift.RCD.BLE.ViewModel.Windows;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;

namespace Valnevia.Swift.RCD.BLE.View.Windows
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : Window
    {
        public OptionsWindow()
        {
            InitializeComponent();
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            // During this 100 ms await the dispatcher keeps processing queued work, which then
            // runs before the window closes.
            await Task.Delay(100);
            Close();
        }
    }
}
