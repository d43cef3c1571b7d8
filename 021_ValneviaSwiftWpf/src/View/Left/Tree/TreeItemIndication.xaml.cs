/*
 * Code-behind for a user control that loads its markup when created and otherwise carries no state
 * or behaviour of its own.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Left.Tree
{
    /// <summary>
    /// Interaction logic for TreeItemIndication.xaml
    /// </summary>
    public partial class TreeItemIndication : UserControl
    {
        public TreeItemIndication()
        {
            this.InitializeComponent();
        }
    }
}
