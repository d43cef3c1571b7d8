#pragma warning disable CS1591

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters {
    using ScottPlot;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// Mb03ZigBeeDensityView
    /// </summary>
    public partial class Mb03ZigBeeDensityView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
		public void InitializeComponent() {
			if (this._contentLoaded) {
				return;
			}
			this._contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/Valnevia.Swift.Wpf;component/view/work/channelparameters/mb03zigbeedensityview.xaml" +
					"", System.UriKind.Relative);
			
			#line 1 "..\..\..\..\..\View\Work\ChannelParameters\Mb03ZigBeeDensityView.xaml"
			System.Windows.Application.LoadComponent(this, resourceLocater);
			
			#line default
			#line hidden
		}
    }
}

#pragma warning restore CS1591
