#pragma warning disable CS1591

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters {
    
    
    /// <summary>
    /// ChannelNumberAsMaskView
    /// </summary>
    public partial class ChannelNumberAsMaskView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        /// <summary>
        /// ValueProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValueProperty = System.Windows.DependencyProperty.Register("Value", typeof(int), typeof(ChannelNumberAsMaskView), new System.Windows.FrameworkPropertyMetadata(new System.Windows.PropertyChangedCallback(OnValueChanged)) { BindsTwoWayByDefault = true});

        
        #pragma warning disable 169
        private bool _contentLoaded;
        #pragma warning restore 169
    }
}

#pragma warning restore CS1591
