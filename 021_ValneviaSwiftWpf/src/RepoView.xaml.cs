/*
 * Code-behind for the repo view under display configuration, whose constructor only loads the
 * XAML-declared layout.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Dialogs.Indicators;
using Clipboard = System.Windows.Clipboard;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.DisplayConfig;

/// <summary>
/// Interaction logic for RepoView.xaml
/// </summary>
public partial class RepoView : UserControl
{
	public RepoView()
	{
		InitializeComponent();
	}
}
