/*
 * Startup prompt that offers manual or automatic mode, with a ten-second countdown that picks Auto
 * when it runs out. The latest instance is exposed through a static property. Closing only hides
 * the window unless ShouldClose is set, so callers can still read SelectedMode afterwards.
 */
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using Window = System.Windows.Window;

namespace Valnevia.Swift.RCD.BLE.View.Windows
{
    public partial class SelectModeWindow
    {
        public static SelectModeWindow Instance { get; private set; }
        private const int WaitSec = 10;
        private int _current = WaitSec;
        private readonly Timer _timer;

        public SelectModeWindow()
        {
            InitializeComponent();
            // A due time of 0 makes the first tick run at once.
            _timer = new Timer(Tick, null, 0, 1000);
            Instance = this;
        }
        public enum Mode
        {
            Manual,
            Auto
        }

        public Mode? SelectedMode { get; private set; }

        public bool ShouldClose { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The timer is disposed on every close attempt, so the countdown stops even when the
            // close is turned into a hide.
            _timer.Dispose();
            base.OnClosing(e);
            if (!ShouldClose)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void Tick(object a)
        {
            DispatcherHelper.Instance.RunAsync(() =>
            {
                // The label counts from 10 down to 1; on the tenth tick _current reaches 0 and
                // Auto is chosen.
                buttonAuto.Content = $"Автоматический [{_current} сек]";
				_current--;
				if (_current == 0)
				{
					_timer.Dispose();
					SelectedMode = Mode.Auto;
					Close();
				}
			});
		}

        private void buttonManual_Click(object sender, RoutedEventArgs e)
        {
            SelectedMode = Mode.Manual;
            _timer.Dispose();
            Close();
        }

        private void buttonAuto_Click(object sender, RoutedEventArgs e)
        {
            SelectedMode = Mode.Auto;
            _timer.Dispose();
            Close();
        }
    }

}
