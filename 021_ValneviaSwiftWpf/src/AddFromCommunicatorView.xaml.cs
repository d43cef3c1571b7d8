/*
 * Code-behind for the view that adds from a communicator; construction just loads the accompanying
 * XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.Wpf.Services.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common;

/// <summary>
/// Interaction logic for AddFromCommunicatorView.xaml
/// </summary>
public partial class AddFromCommunicatorView : UserControl
{
	public AddFromCommunicatorView()
	{
		InitializeComponent();
	}
}
