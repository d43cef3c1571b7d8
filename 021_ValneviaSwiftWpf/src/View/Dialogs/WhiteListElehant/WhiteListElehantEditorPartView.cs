/*
 * Partial view class that only loads and wires up its markup when constructed, adding no state or
 * logic.
 */
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.WhiteListElehant
{
    /// <summary>
    /// Логика взаимодействия для WhiteListElehantEditorPartView.xaml
    /// </summary>
    public partial class WhiteListElehantEditorPartView
    {
        public WhiteListElehantEditorPartView()
        {
            InitializeComponent();
        }
    }
}
