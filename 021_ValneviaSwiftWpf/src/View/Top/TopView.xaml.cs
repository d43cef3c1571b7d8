namespace Valnevia.Swift.Wpf.View.Top
{
    /// <summary>
    /// Interaction logic for Top.xaml
    /// </summary>
    public partial class Top
    {
        public Top()
        {
            // Loads the markup layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
