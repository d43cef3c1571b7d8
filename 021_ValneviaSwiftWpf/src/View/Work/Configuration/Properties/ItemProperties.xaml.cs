/*
 * Code-behind for the item properties UserControl: the constructor loads its markup, and a
 * SourceUpdated handler receives binding data-transfer events and takes no action on them.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    /// <summary>
    /// Логика взаимодействия для ItemProperties.xaml
    /// </summary>
    public partial class ItemProperties : UserControl
    {
        public ItemProperties()
        {
            this.InitializeComponent();
        }

        private void Trigger_SourceUpdated(object sender, DataTransferEventArgs e)
        {

        }
    }
}
