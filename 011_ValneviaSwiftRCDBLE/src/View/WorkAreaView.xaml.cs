/*
 * Work-area view that listens on the default strong-reference messenger for two messages. Each
 * message moves keyboard focus to either the meter or the DP serial-number text box.
 */
using System.Windows;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.ViewModel;
using System.Windows.Controls;
using Valnevia.Swift.RCD.BLE.ViewModel.Windows;
using CommunityToolkit.Mvvm.Messaging;

namespace Valnevia.Swift.RCD.BLE.View
{
    /// <summary>
    /// Interaction logic for WorkAreaView.xaml
    /// </summary>
    public partial class WorkAreaView 
    {
        public WorkAreaView()
        {
            InitializeComponent();

            // The strong messenger keeps a strong reference to this view for as long as it stays
            // registered.
            StrongReferenceMessenger.Default.Register<SetCursorToMeterSerialAdrresTextBoxMessage>(this, (r, m) => SetCursorToMeterSerialAdrresTextBox(m));
            StrongReferenceMessenger.Default.Register<SetCursorToDpSerialAddressTextBoxMessage>(this, (r, m) => SetCursorToDpSerialAdrresTextBox(m));

        }

        private void SetCursorToMeterSerialAdrresTextBox(SetCursorToMeterSerialAdrresTextBoxMessage a)
        {
            // Dispatcher.Invoke runs the focus change on the UI thread and blocks the sender until
            // it finishes, so these messages can be sent from any thread.
            Dispatcher.Invoke(() => { SerialNumberOfMeterTextBox.SetFocusToMe(); });
        }
        private void SetCursorToDpSerialAdrresTextBox(SetCursorToDpSerialAddressTextBoxMessage a)
        {
            Dispatcher.Invoke(() => { SerialNumberOfDpTextBox.SetFocusToMe(); });
        }


    }
}
