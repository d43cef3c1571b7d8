/*
 * Loads this wrapper content control's markup and adds no behavior of its own.
 */
namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters.Parameters2
{
    public partial class Parameter2WrapperView
    {
        public Parameter2WrapperView()
        {
            InitializeComponent();
        }
    }
}
