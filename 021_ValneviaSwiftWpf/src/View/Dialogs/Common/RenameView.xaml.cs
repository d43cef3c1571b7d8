/*
 * Focuses NameBox and selects all its text when loaded, and stops its text from being dragged out.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for RenameView.xaml
	/// </summary>
	public partial class RenameView : UserControl
	{
		public RenameView()
		{
			InitializeComponent();

			// Only drag-drop copies are cancelled, so keyboard and menu copying still work.
			DataObject.AddCopyingHandler(NameBox, (s, e) => { 
				if(e.IsDragDrop) e.CancelCommand();
			});
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{ 
			NameBox.Focus();
			NameBox.SelectAll();
		}
	}
}
