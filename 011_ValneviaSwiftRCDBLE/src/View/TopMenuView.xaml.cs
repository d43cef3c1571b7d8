/*
 * Top menu with two checkable items that pick the modem type. The constructor ticks the item that
 * matches the saved setting. One shared Checked handler keeps the two items mutually exclusive and
 * writes the choice to the settings singleton. Choosing Mb03 also opens a modal COM-port picker
 * owned by the main window.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.View.Windows;
using Valnevia.Swift.RCD.BLE.ViewModel;

namespace Valnevia.Swift.RCD.BLE.View
{
    public partial class TopMenuView : UserControl
    {
        public TopMenuView()
        {
            InitializeComponent();

            // A saved type other than these two leaves both items unchecked.
            if (MySettings.Instance.SelectedModemType == ModemType.WinRt)
            {
                _winRt.IsChecked = true;
            }
            else if (MySettings.Instance.SelectedModemType == ModemType.Mb03)
            {
                _mb03.IsChecked = true;

            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Actions.ShowAboutWindow();
        }

        private void _winRt_Checked(object sender, RoutedEventArgs e)
        {
            if (sender == _winRt)
            {
                _winRt.IsChecked = true;
                _mb03.IsChecked = false;
                MySettings.Instance.SelectedModemType = ModemType.WinRt;

            }
            else if (sender == _mb03)
            {
                _winRt.IsChecked = false;
                _mb03.IsChecked = true;
                MySettings.Instance.SelectedModemType = ModemType.Mb03;

                // ShowDialog blocks here until the port picker is closed.
                var selectMb03ComPortWindow = new SelectMb03ComPortWindow() { Owner = MainWindow.Instance };
                selectMb03ComPortWindow.ShowDialog();
            }
        }
    }
}
