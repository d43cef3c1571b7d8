using System;
using System.Windows;

namespace Valnevia.Swift.RCD.BLE.View
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            // The upper year follows the local clock, so the range grows each year.
            copyright.Text = $"© Example Devices, 2022-{DateTime.Now.Year}";
        }

       
    }
}
