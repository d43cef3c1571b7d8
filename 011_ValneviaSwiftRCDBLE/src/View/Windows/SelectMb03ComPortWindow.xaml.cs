/*
 * Dialog for choosing the serial port used for the Mb03 modem. The list is filled from the
 * system's port names at startup and refreshed every second. The refresh comes from a thread-pool
 * timer whose callback moves to the UI thread; it keeps the current selection, or falls back to
 * the saved port when that selection has disappeared. Apply and OK store the selected name in the
 * settings singleton, and the timer is disposed when the window closes.
 */
using System;
using System.IO.Ports;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;

namespace Valnevia.Swift.RCD.BLE.View.Windows
{
    public partial class SelectMb03ComPortWindow : Window
    {
        private readonly Timer _timer;
        public SelectMb03ComPortWindow()
        {
            InitializeComponent();

            var ports = SerialPort.GetPortNames();

            foreach (var port in ports)
            {
                _comPorts.Items.Add(port);
            }

            // If the saved name is not among the current ports, the list starts with no selection.
            _comPorts.SelectedItem = MySettings.Instance.Mb03ComPortName;

            // First tick after one second, then one every second.
            _timer = new Timer(Tick, null, 1000, 1000);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            _timer.Dispose();
        }

        void Tick(object state)
        {
            // The timer fires on pool threads, so the list is touched only inside this dispatcher
            // call.
            DispatcherHelper.Instance.RunAsync(() =>
            {
                var selected = _comPorts.SelectedItem;
                // Clearing the items drops the selection, so the selection is read first and
                // restored afterwards.
                _comPorts.Items.Clear();
                var ports = SerialPort.GetPortNames();

                foreach (var port in ports)
                {
                    _comPorts.Items.Add(port);
                }

                if (_comPorts.Items.Contains(selected))
                {
                    _comPorts.SelectedItem = selected;
                }
                else if (_comPorts.Items.Contains(MySettings.Instance.Mb03ComPortName))
                {
                    _comPorts.SelectedItem = MySettings.Instance.Mb03ComPortName;
                }


            }).FireAndForget();
        }

        private async void applyButton_Click(object sender, RoutedEventArgs e)
        {
            await Save();
        }

        private async void OkButton_Click(object sender, RoutedEventArgs e)
        {
            await Save();
            Close();
        }

        private async Task Save()
        {
            try
            {
                // Nothing is written when no port is selected.
                if (_comPorts.SelectedItem is string portName)
                {
                    MySettings.Instance.Mb03ComPortName = portName;
                    // Apply is greyed out for 200 ms after each save; OK waits for this pause
                    // before it closes the window.
                    applyButton.IsEnabled = false;
                    await Task.Delay(200);
                    applyButton.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
