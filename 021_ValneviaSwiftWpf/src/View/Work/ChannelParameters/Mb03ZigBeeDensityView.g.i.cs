#pragma warning disable CS1591

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters {
    using ScottPlot;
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
        
        
        /// <summary>
        /// ValuesProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValuesProperty = System.Windows.DependencyProperty.Register("Values", typeof(System.Collections.Generic.IReadOnlyList<Valnevia.Swift.ViewModel.SwiftPoint>), typeof(Mb03ZigBeeDensityView), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback(PropertyChangedCallback)));

        internal ScottPlot.WpfPlot plot;
        
        internal System.Windows.Controls.TextBlock warningDataNotRead;
        
        internal System.Windows.Controls.TextBlock warningNoData;
        
        #pragma warning disable 169
        private bool _contentLoaded;
        #pragma warning restore 169

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.1.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.plot = ((ScottPlot.WpfPlot)(target));
            return;
            case 2:
            this.warningDataNotRead = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.warningNoData = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore CS1591
