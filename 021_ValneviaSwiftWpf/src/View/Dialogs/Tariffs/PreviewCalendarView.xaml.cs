/*
 * User control that loads its markup and, once loaded, passes keyboard focus onward to the next
 * element in tab order.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs
{
    /// <summary>
    /// Interaction logic for PreviewCalendarView.xaml
    /// </summary>
    public partial class PreviewCalendarView : UserControl
    {
        public PreviewCalendarView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If no element can take focus, the call returns false and focus stays where it was.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
