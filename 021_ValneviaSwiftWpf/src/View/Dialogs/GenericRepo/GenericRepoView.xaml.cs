/*
 * Content control with two dependency-backed string properties, TablesName and TableName, that can
 * be set or bound, plus a handler that scrolls a ScrollViewer by the raw wheel delta.
 */
using Valnevia.Swift.ViewModel.Dialogs.GenericRepo;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valnevia.Swift.Wpf.View.Dialogs.GenericRepo
{
	public partial class GenericRepoView : ContentControl
	{
		public static readonly DependencyProperty TablesNameProperty = DependencyProperty.Register("TablesName", typeof(string), typeof(GenericRepoView));

		public string TablesName
		{
			get { return (string)GetValue(TablesNameProperty); }
			set { SetValue(TablesNameProperty, value); }
		}

		public static readonly DependencyProperty TableNameProperty = DependencyProperty.Register("TableName", typeof(string), typeof(GenericRepoView));

		public string TableName
		{
			get { return (string)GetValue(TableNameProperty); }
			set { SetValue(TableNameProperty, value); }
		}

		public GenericRepoView() { this.InitializeComponent(); }

		private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e) {
			ScrollViewer scv = (ScrollViewer)sender;
			// Subtracting Delta moves the content down on a wheel-down (negative Delta): offset
			// 100 with Delta -120 gives 220.
			scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
			// Marking the preview event handled keeps the ScrollViewer's own wheel handling from
			// moving the offset again.
			e.Handled = true;
		}

	}
}
