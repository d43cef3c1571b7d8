/*
 * Code-behind for the integer prompt view, which moves keyboard focus to its input field once
 * loaded so typing can begin immediately.
 */
using System.Windows;
using System.Windows.Controls;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common;

/// <summary>
/// Interaction logic for AskIntegerView.xaml
/// </summary>
public partial class AskIntegerView : UserControl
{
	public AskIntegerView()
	{
		InitializeComponent();
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		InputField
			.Focus();
	}
}
