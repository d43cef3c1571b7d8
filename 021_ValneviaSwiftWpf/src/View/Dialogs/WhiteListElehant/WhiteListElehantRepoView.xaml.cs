/*
 * User control code-behind whose only work is loading its markup during construction; it declares
 * no fields, properties or event handlers itself.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Dialogs.WhiteListElehant
{
    /// <summary>
    /// Interaction logic for WhiteListElehantRepoView.xaml
    /// </summary>
    public partial class WhiteListElehantRepoView : UserControl
    {
        public WhiteListElehantRepoView()
        {
            this.InitializeComponent();
        }
    }
	
}
