/*
 * Code-behind for the license request window. Its hyperlink copies the LicenseEmail resource to
 * the clipboard and confirms with a three-second tooltip.
 */
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Wpf.Helpers;

using System;
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.Licensing;

public sealed partial class RequestLicenseWindow
{
    public RequestLicenseWindow()
    {
        InitializeComponent();
    }

    private async void hyperlink_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The clipboard can be held by another process and throw; the catch below shows that
            // error instead.
            Clipboard.SetDataObject(Resources.LicenseEmail);
            await UIHelper.ShowTooltipAsync(hyperlink, Resources.CopiedToClipboard,
                TimeSpan.FromSeconds(3));
        }
        catch (Exception ex)
        {
            UIHelper.ShowError(ex.Message);
        }
    }
}
