/*
 * Code-behind for the About view, which only loads its XAML-defined layout on construction.
 */
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.Wpf.Services.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for AboutSwiftView.xaml
	/// </summary>
	public partial class AboutSwiftView : UserControl
	{
		public AboutSwiftView()
		{
			InitializeComponent();
		}
	}
}
