/*
 * Code-behind for a user control whose constructor loads its markup and connects its named
 * elements; no other state or behaviour is defined.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View.Dialogs.WhiteListElehant
{
    /// <summary>
    /// Interaction logic for WhiteListElehantEditorView.xaml
    /// </summary>
    public partial class WhiteListElehantEditorView : UserControl
    {
        public WhiteListElehantEditorView()
        {
            this.InitializeComponent();
        }
    }
}
