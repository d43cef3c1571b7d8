/*
 * Code-behind for a user control that only loads its markup when constructed; it holds no state
 * and handles no events itself.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs
{
    /// <summary>
    /// Interaction logic for RepoView.xaml
    /// </summary>
    public partial class RepoView : UserControl
    {
        public RepoView()
        {
            this.InitializeComponent();
        }
    }
	
}
