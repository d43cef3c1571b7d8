#pragma warning disable CS1591

namespace Valnevia.Swift.Wpf.View.Work.ChannelNetworks {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// Mb03ZigBeeNetworksView
    /// </summary>
    public partial class Mb03ZigBeeNetworksView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
		public void InitializeComponent() {
			if (this._contentLoaded) {
				return;
			}
			this._contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/Valnevia.Swift.Wpf;component/view/work/channelnetworks/mb03zigbeenetworksview.xaml" +
					"", System.UriKind.Relative);
			
			#line 1 "..\..\..\..\..\View\Work\ChannelNetworks\Mb03ZigBeeNetworksView.xaml"
			System.Windows.Application.LoadComponent(this, resourceLocater);
			
			#line default
			#line hidden
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
			switch (connectionId)
			{
			case 1:
			
			#line 74 "..\..\..\..\..\View\Work\ChannelNetworks\Mb03ZigBeeNetworksView.xaml"
			((System.Windows.Controls.DataGrid)(target)).PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(
			this.DataGrid_PreviewMouseWheel.Invoke);
			
			#line default
			#line hidden
			return;
			}
			this._contentLoaded = true;
		}
	}
}

#pragma warning restore CS1591
