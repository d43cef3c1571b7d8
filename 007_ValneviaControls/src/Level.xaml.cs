/*
 * Shows one of three elements (Small, Middle or Big) depending on what fraction CurrentLevel is of
 * MaxLevel. Both dependency properties share one change callback, so changing either property
 * recomputes the fraction and switches which element is visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Controls {
    /// <summary>
    /// Interaction logic for Level.xaml
    /// </summary>
    public partial class Level : UserControl {
        public Level() {
            InitializeComponent();
            // InitializeComponent must run first because it creates Big, Middle and Small, which
            // Update reads. With the defaults the ratio is 0 / 2 = 0, so Small starts visible.
            Update(this);
        }

        /// <summary>
        /// MaxLevel uses the same change callback as CurrentLevel, so changing the maximum alone
        /// also redraws the control.
        /// </summary>
        public static readonly DependencyProperty MaxLevelProperty =
            DependencyProperty.Register("MaxLevel", typeof(double), typeof(Level),
            new PropertyMetadata(2.0, OnCurrentLevelPropertyChanged));

        public double MaxLevel {
            get { return (double)GetValue(MaxLevelProperty); }
            set { SetValue(MaxLevelProperty, value); }
        }

        public static readonly DependencyProperty CurrentLevelProperty =
            DependencyProperty.Register("CurrentLevel", typeof(double), typeof(Level),
            new PropertyMetadata(0.0, OnCurrentLevelPropertyChanged));

        public double CurrentLevel {
            get { return (double)GetValue(CurrentLevelProperty); }
            set { SetValue(CurrentLevelProperty, value); }
        }

        static void OnCurrentLevelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Update((Level)d);
        }

        /// <summary>
        /// The ratio is a double division. MaxLevel 0 gives ±Infinity or NaN rather than an
        /// exception. NaN fails both comparisons and ends up showing Big.
        /// </summary>
        static void Update(Level instance) {
            var prop = instance.CurrentLevel / instance.MaxLevel;

            // For example, with CurrentLevel 1 and MaxLevel 2 the ratio is 0.5, which passes the
            // first test, fails this one and shows Middle. A ratio of 0.7 shows Big. Exactly one
            // element is visible after each branch.
            if (prop < 0.33333) {
                instance.Big.Visibility = System.Windows.Visibility.Collapsed;
                instance.Middle.Visibility = System.Windows.Visibility.Collapsed;
                instance.Small.Visibility = Visibility.Visible;
            } else if (prop < 0.6666) {
                instance.Big.Visibility = System.Windows.Visibility.Collapsed;
                instance.Middle.Visibility = Visibility.Visible;
                instance.Small.Visibility = Visibility.Collapsed;
            } else {
                instance.Big.Visibility = Visibility.Visible;
                instance.Middle.Visibility = System.Windows.Visibility.Collapsed;
                instance.Small.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
