/*
 * Code-behind for the string prompt view, which focuses its input field once loaded so typing can
 * begin immediately.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Common;

/// <summary>
/// Interaction logic for AskStringView.xaml
/// </summary>
public partial class AskStringView : UserControl
{
	public AskStringView()
	{
		InitializeComponent();
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		InputField
			.Focus();
	}
}
