namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties.Wrappers
{
    /// <summary>
    /// Логика взаимодействия для MaskChannelsProperty.xaml
    /// </summary>
    public partial class MaskChannelsProperty
    {
        /// <summary>
        /// Loads the XAML-defined layout; controls and bindings for this wrapper live in the
        /// markup.
        /// </summary>
        public MaskChannelsProperty()
        {
            this.InitializeComponent();
        }
    }
}
