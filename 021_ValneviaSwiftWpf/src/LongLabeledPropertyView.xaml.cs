using System.Windows.Controls;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common;

/// <summary>
/// Interaction logic for LongLabeledPropertyView.xaml
/// </summary>
public partial class LongLabeledPropertyView : UserControl
{
	/// <summary>
	/// The label and value layout is defined entirely in the XAML.
	/// </summary>
	public LongLabeledPropertyView()
	{
		InitializeComponent();
	}
}
