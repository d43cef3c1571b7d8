namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties.Wrappers
{
    /// <summary>
    /// Логика взаимодействия для SerialNumberView.xaml
    /// </summary>
    public partial class SerialNumberView
    {
        /// <summary>
        /// Loads the XAML layout; the wrapper has no code-behind logic beyond this.
        /// </summary>
        public SerialNumberView()
        {
            this.InitializeComponent();
        }
    }
}
