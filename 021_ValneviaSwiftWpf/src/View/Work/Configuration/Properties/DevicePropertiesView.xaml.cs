namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    /// <summary>
    /// Логика взаимодействия для DevicePropertiesView.xaml
    /// </summary>
    public partial class DevicePropertiesView
    {
        /// <summary>
        /// Loads the XAML layout; the panel has no code-behind logic beyond this.
        /// </summary>
        public DevicePropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
