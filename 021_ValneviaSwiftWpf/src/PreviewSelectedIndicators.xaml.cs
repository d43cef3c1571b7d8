using System.Windows.Controls;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.DisplayConfig
{
	/// <summary>
	/// Interaction logic for PreviewSelectedIndicators.xaml
	/// </summary>
	public partial class PreviewSelectedIndicators : UserControl
	{
		/// <summary>
		/// The control has no code-behind logic, so its layout and bindings all come from the XAML.
		/// </summary>
		public PreviewSelectedIndicators()
		{
			InitializeComponent();
		}
	}
}
