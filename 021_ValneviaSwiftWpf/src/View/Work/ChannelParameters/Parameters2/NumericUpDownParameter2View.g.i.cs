#pragma warning disable CS1591

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters.Parameters2 {
    
    
    /// <summary>
    /// Parameter2WrapperView
    /// </summary>
    public partial class Parameter2WrapperView : System.Windows.Controls.ContentControl, System.Windows.Markup.IComponentConnector {
        
        
        #pragma warning disable 169
        private bool _contentLoaded;
        #pragma warning restore 169
    }
    
    /// <summary>
    /// NumericUpDownParameter2View
    /// </summary>
    public partial class NumericUpDownParameter2View : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        /// <summary>
        /// ValueProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValueProperty = System.Windows.DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDownParameter2View), new System.Windows.FrameworkPropertyMetadata(new System.Windows.PropertyChangedCallback(OnValueChanged)) { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged});

        
        #pragma warning disable 169
        private bool _contentLoaded;
        #pragma warning restore 169
    }
}

#pragma warning restore CS1591
