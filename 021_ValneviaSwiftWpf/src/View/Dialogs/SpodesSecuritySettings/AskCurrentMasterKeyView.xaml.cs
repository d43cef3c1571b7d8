/*
 * Code-behind for a user control that copies its password holder's text into its view model on
 * every change.
 */
using Valnevia.Swift.ViewModel.Dialogs.SpodesSecuritySettings;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.SpodesSecuritySettings
{
    /// <summary>
    /// Interaction logic for AskCurrentMasterKeyView.xaml
    /// </summary>
    public partial class AskCurrentMasterKeyView : UserControl
    {
        public AskCurrentMasterKeyView()
        {
            InitializeComponent();
        }

        private void PasswordHolder_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Skipped when the DataContext is not an AskCurrentMasterKeyViewModel, including when
            // it is null.
            if(DataContext is AskCurrentMasterKeyViewModel model)
                model.Password = PasswordHolder.PasswordText;
        }
    }
}
