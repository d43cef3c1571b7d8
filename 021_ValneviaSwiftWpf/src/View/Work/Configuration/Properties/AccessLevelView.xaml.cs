namespace Valnevia.Swift.Wpf.View.Work.Configuration.Properties
{
    /// <summary>
    /// Логика взаимодействия для AccessLevelView.xaml
    /// </summary>
    public partial class AccessLevelView
    {
        /// <summary>
        /// Loads the XAML layout; the panel has no code-behind logic beyond this.
        /// </summary>
        public AccessLevelView()
        {
            this.InitializeComponent();
        }
    }
}
