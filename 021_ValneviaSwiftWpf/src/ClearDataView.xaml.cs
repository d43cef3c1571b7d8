using System.Windows.Controls;
using Valnevia.Swift.Wpf.Services.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for ClearDataView.xaml
	/// </summary>
	public partial class ClearDataView : UserControl
	{
		/// <summary>
		/// The clear-data dialog has no code-behind logic, and its content is bound in the XAML.
		/// </summary>
		public ClearDataView()
		{
			InitializeComponent();
		}
	}
}
