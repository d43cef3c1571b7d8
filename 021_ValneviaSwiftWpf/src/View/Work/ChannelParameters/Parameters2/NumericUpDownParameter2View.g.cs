#pragma warning disable CS1591

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters.Parameters2 {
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
    /// Parameter2WrapperView
    /// </summary>
    public partial class Parameter2WrapperView : System.Windows.Controls.ContentControl, System.Windows.Markup.IComponentConnector {

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
		public void InitializeComponent() {
			if (this._contentLoaded) {
				return;
			}
			this._contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/Valnevia.Swift.Wpf;component/view/work/channelparameters/parameters2/parameter2wrapperview." +
					"xaml", System.UriKind.Relative);
			
			#line 1 "..\..\..\..\..\..\View\Work\ChannelParameters\Parameters2\Parameter2WrapperView.xaml"
			System.Windows.Application.LoadComponent(this, resourceLocater);
			
			#line default
			#line hidden
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
    
    /// <summary>
    /// NumericUpDownParameter2View
    /// </summary>
    public partial class NumericUpDownParameter2View : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
		public void InitializeComponent() {
			if (this._contentLoaded) {
				return;
			}
			this._contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/Valnevia.Swift.Wpf;component/view/work/channelparameters/parameters2/numericupdownparameter" +
					"2view.xaml", System.UriKind.Relative);
			
			#line 1 "..\..\..\..\..\..\View\Work\ChannelParameters\Parameters2\NumericUpDownParameter2View.xaml"
			System.Windows.Application.LoadComponent(this, resourceLocater);
			
			#line default
			#line hidden
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore CS1591
