/*
 * Shows one of two date pickers by platform: the constructor collapses the picker not meant for
 * the running operating system.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Service
{
    /// <summary>
    /// Логика взаимодействия для SetTimeView.xaml
    /// </summary>
    public partial class SetTimeView : UserControl
    {
        public SetTimeView() 
        {
            InitializeComponent();

            // Every non-Windows platform takes the else branch and keeps _datePeekerForLinux
            // visible.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                _datePeekerForLinux.Visibility = Visibility.Collapsed;
            }
            else
            {
                _datePeekerForWindows.Visibility = Visibility.Collapsed;
            }
        }
    }
}
