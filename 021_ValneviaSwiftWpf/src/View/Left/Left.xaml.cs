namespace Valnevia.Swift.Wpf.View.Left
{
    /// <summary>
    /// Interaction logic for Left.xaml
    /// </summary>
    public partial class Left
    {
        public Left()
        {
            // Loads the markup layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
