/*
 * Code-behind for another user control whose layout and behaviour live wholly in XAML.
 */
using System.Windows.Controls;
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.SpecialDays
{
    /// <summary>
    /// Interaction logic for RepoView.xaml
    /// </summary>
    public partial class RepoView : UserControl
    {
        public RepoView()
        {
            // Builds that content.
            InitializeComponent();
        }
    }
}
