/*
 * Closes this window when its view model raises NeedCloseWindow, hooking that event each time a
 * DataContext is assigned.
 */
using System.Windows;

namespace Valnevia.Swift.Wpf.View.Dialogs.Service
{
    /// <summary>
    /// Interaction logic for ResettingTheAdminPasswordWindow.xaml
    /// </summary>
    public partial class ResettingTheAdminPasswordWindow : Window
    {
        public ResettingTheAdminPasswordWindow()
        {
            InitializeComponent();

            DataContextChanged += (s, e) =>
                                  {
                                      // DataContext must be this view-model type; any other value
                                      // makes the cast throw.
                                      var bs = (ViewModel.Dialogs.Service.ResettingTheAdminPasswordViewModel)DataContext;

                                      bs.NeedCloseWindow += (c, d) => Close();
                                  };
        }
    }
}
