using System.Windows.Controls;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for LongOperationView.xaml
	/// </summary>
	public partial class LongOperationView : UserControl
	{
		/// <summary>
		/// The progress display is driven only by bindings in the XAML.
		/// </summary>
		public LongOperationView()
		{
			InitializeComponent();
		}
	}
}
