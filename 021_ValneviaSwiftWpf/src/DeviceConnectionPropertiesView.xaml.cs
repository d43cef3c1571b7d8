/*
 * Code-behind for the device connection properties view, which only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for DeviceConnectionPropertiesView.xaml
	/// </summary>
	public partial class DeviceConnectionPropertiesView : UserControl
	{
		public DeviceConnectionPropertiesView()
		{
			InitializeComponent();
		}
	}
}
