/*
 * Code-behind for the add-device view, whose constructor only builds the control tree declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.Wpf.Services.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for AddDeviceView.xaml
	/// </summary>
	public partial class AddDeviceView : UserControl
	{
		public AddDeviceView()
		{
			InitializeComponent();
		}
	}
}
