namespace Valnevia.Swift.Wpf.Services.Dialogs.Common;

/// <summary>
/// The views of the dialogs: Dialogs.Service.ShowModal presents a view model, and WPF picks its view
/// from these data templates (merged into the application's resources).
/// </summary>
public partial class DialogTemplates
{
    public DialogTemplates()
    {
        InitializeComponent();
    }
}
