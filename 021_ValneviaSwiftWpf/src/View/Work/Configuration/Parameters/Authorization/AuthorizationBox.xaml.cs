/*
 * Sets the UpKey of the password box to F12 while a mouse button is held on the button and clears
 * it to null on release. Both handlers find the box through GetPasswordTextBox, which walks the
 * layout again on each call.
 */
using Valnevia.Controls.Smart.Wpf;
using Valnevia.Controls.Smart.Wpf.Components;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Parameters.Authorization
{
    public partial class AuthorizationBox : UserControl
    {
        public AuthorizationBox()
        {
            InitializeComponent();
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GetPasswordTextBox().UpKey = Key.F12;
        }

        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            GetPasswordTextBox().UpKey = null;
        }

        private PasswordTextBox GetPasswordTextBox()
        {
            // Each cast and child index follows the XAML nesting exactly. Moving the box or
            // reordering grid children makes a cast throw or an index go out of range.
            var infoIndicator = (InfoIndicator)this.Content;
            var upperGrid = (Grid)infoIndicator.Content;
            var bottomGrid = (Grid)upperGrid.Children[1];
            var smartSimple = (SmartSimple)bottomGrid.Children[0];
            var passBox = (ContentControl)smartSimple.Content;
            return (PasswordTextBox)passBox.Content;
        }
    }
}
