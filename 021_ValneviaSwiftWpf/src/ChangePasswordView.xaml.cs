/*
 * Code-behind for the change-password view; the constructor only loads the layout declared in the
 * matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Dialogs.Common;
using Valnevia.Swift.Wpf.Services.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for ChangePasswordView.xaml
	/// </summary>
	public partial class ChangePasswordView : UserControl
	{
		public ChangePasswordView()
		{
			InitializeComponent();
		}
	}
}
