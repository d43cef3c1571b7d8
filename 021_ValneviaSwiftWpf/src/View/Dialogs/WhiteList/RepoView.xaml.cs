/*
 * User control code-behind that only loads its markup on construction, with no fields, state or
 * event handlers of its own.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Dialogs.WhiteList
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
