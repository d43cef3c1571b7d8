namespace Valnevia.Swift.Wpf.View.Right
{
    /// <summary>
    /// Interaction logic for Right.xaml
    /// </summary>
    public partial class Right
    {
        public Right()
        {
            // Builds the markup tree; code touching named elements must follow this.
            InitializeComponent();
        }
    }
}
