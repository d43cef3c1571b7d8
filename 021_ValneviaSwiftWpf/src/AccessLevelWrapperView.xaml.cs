/*
 * Code-behind for the access-level wrapper view; the constructor only loads the markup defined in
 * the XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for AccessLevelWrapperView.xaml
	/// </summary>
	public partial class AccessLevelWrapperView : UserControl
	{
		public AccessLevelWrapperView()
		{
			InitializeComponent();
		}
	}
}
