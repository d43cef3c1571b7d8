/*
 * Shows two colour fills chosen from the bits of the Checker integer. When Checker changes, the
 * change callback raises PropertyChanged for both computed brush properties so their bindings read
 * them again. The left fill always uses the low byte of Checker. The right fill uses the second
 * byte when that byte's 0x80 bit is set, and the low byte otherwise. The default of -1 makes both
 * fills gray.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Controls.EllipseState
{
    /// <summary>
    /// IndicatorState.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class IndicatorState : UserControl, INotifyPropertyChanged
    {

        public static DependencyProperty CheckerProperty = DependencyProperty.Register("Checker", typeof(int), typeof(IndicatorState), new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(UpdateFill)));
        public IndicatorState()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The brushes have no dependency properties of their own, so this callback is the only
        /// thing that tells their bindings Checker changed.
        /// </summary>
        private static void UpdateFill(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as IndicatorState;
            if (i == null) return;
            i.OnPropertyChanged("RightColorFill");
            i.OnPropertyChanged("LeftColorFill");
        }


        public int Checker
        {
            get { return (int)GetValue(CheckerProperty); }
            set { SetValue(CheckerProperty, value); }
        }

        public System.Windows.Media.Brush RightColorFill
        {
            get
            {
                var state = Checker;
                // Keeps -1 as it is, so GetColor masks it to 255 and returns gray.
                if (state != -1)
                {
                    state = Checker >> 8;
                    // For 0x8302 the shift gives 0x83, whose 0x80 bit is set, so the right fill is
                    // YellowGreen while the left is DodgerBlue. For 0x0103 the bit is clear, so
                    // both sides use 0x03.
                    if ((state & 0x80) == 0) state = Checker;
                }
                return GetColor(state);
            }
        }
        public System.Windows.Media.Brush LeftColorFill
        {
            get { return GetColor(Checker); }
        }


        System.Windows.Media.Brush GetColor(int state)
        {
            // Only the low byte counts; 0xff is the gray marker, and otherwise the two lowest bits
            // pick the colour, with 0 and 1 both giving red.
            state &= 0xff;
            if (state == 255) return System.Windows.Media.Brushes.Gray;

            switch (state & 3)
            {
                case 3: return System.Windows.Media.Brushes.YellowGreen;
                case 2: return System.Windows.Media.Brushes.DodgerBlue;
                default: return System.Windows.Media.Brushes.Red;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
