/*
 * Loads a channel configuration view from its markup and sends mouse-wheel scrolling over a
 * DataGrid to the nearest enclosing ScrollViewer, so the outer view scrolls instead of the grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valnevia.Swift.Wpf.Helpers;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
    /// <summary>
    /// Логика взаимодействия для ChannelMb03ZigBeeConfigurationView.xaml
    /// </summary>
    public partial class ChannelMb03ZigBeeConfigurationView
    {
        public ChannelMb03ZigBeeConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs on the preview (tunneling) wheel event, before the grid scrolls itself; if the
        /// sender is not a DependencyObject, or has no ScrollViewer ancestor, the event passes on
        /// unchanged.
        /// </summary>
        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is not DependencyObject senderDependencyObject)
            {
                return;
            }

            if (!UIHelper.TryFindVisualParent(senderDependencyObject, out ScrollViewer scrollViewer))
            {
                return;
            }

            // Delta is positive when the wheel turns away from the user, so subtracting it moves
            // the view up; offset 300 with Delta 120 gives 180. Setting Handled keeps the grid
            // from also scrolling.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
