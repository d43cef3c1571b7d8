namespace Valnevia.Swift.Wpf.View.Right.Commands;

/// <summary>
/// Interaction logic for Command.xaml
/// </summary>
public partial class Command
{
    public Command()
    {
        // Loads the markup layout; named elements are null until this runs.
        InitializeComponent();
    }
}
