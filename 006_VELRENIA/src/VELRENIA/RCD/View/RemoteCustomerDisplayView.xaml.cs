using System.Windows.Controls;

namespace VELRENIA.RCD.View;

/// <summary>
/// Interaction logic for RemoteCustomerDisplayView.xaml
/// </summary>
public partial class RemoteCustomerDisplayView : UserControl
{
    public RemoteCustomerDisplayView()
    {
        // This builds the hosted DisplayAddressView panel; its named field is null until this
        // call.
        InitializeComponent();
    }
}
