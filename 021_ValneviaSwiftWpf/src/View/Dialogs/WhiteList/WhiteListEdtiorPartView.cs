/*
 * Partial view class whose constructor only loads its markup and connects its named elements; it
 * adds no state.
 */
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.WhiteList
{
    /// <summary>
    /// Логика взаимодействия для WhiteListEdtiorPartView.xaml
    /// </summary>
    public partial class WhiteListEdtiorPartView
    {
        public WhiteListEdtiorPartView()
        {
            InitializeComponent();
        }
    }
}
