/*
 * Loads its markup and routes a data grid's preview wheel events to a shared scroll helper.
 */
using System;
using System.Windows.Input;
using Valnevia.Swift.Wpf.Helpers;

namespace Valnevia.Swift.Wpf.View.Work.ChannelNetworks
{
    public partial class Mb03ZigBeeNetworksView
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this delegate is already set when
        /// Connect subscribes its Invoke.
        /// </summary>
        private readonly EventHandler<MouseWheelEventArgs> DataGrid_PreviewMouseWheel = DataGridScrollHelper.DataGrid_PreviewMouseWheel;

        public Mb03ZigBeeNetworksView()
        {
            InitializeComponent();
        }
    }
}
