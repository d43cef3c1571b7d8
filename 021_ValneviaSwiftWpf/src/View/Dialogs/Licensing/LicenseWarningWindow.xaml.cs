/*
 * Code-behind for a license warning window. Clicking the hyperlink copies the LicenseEmail
 * resource string to the clipboard and shows a confirmation tooltip for three seconds. Both
 * buttons simply close the window.
 */
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Wpf.Helpers;

using System;
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.Licensing;

public sealed partial class LicenseWarningWindow
{
    public LicenseWarningWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This is async void, so an exception escaping it would reach the dispatcher; the catch turns
    /// clipboard or tooltip failures into an error message.
    /// </summary>
    private async void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Clipboard.SetDataObject(Resources.LicenseEmail);
            await UIHelper.ShowTooltipAsync(hyperlink, Resources.CopiedToClipboard,
                TimeSpan.FromSeconds(3));
        }
        catch (Exception ex)
        {
            UIHelper.ShowError(ex.Message);
        }
    }

    private void ActivateLicenseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void RequestLicenseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
