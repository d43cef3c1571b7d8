/*
 * Code-behind for the event-log export view; construction just builds the control tree declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for ExportEventLogs.xaml
	/// </summary>
	public partial class ExportEventLogs : UserControl
	{
		public ExportEventLogs()
		{
			InitializeComponent();
		}
	}
}
