/*
 * Code-behind for a content control; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.RCD.BLE.CrutchMessages;

namespace Valnevia.Swift.RCD.BLE.View
{
    public partial class ParameterWrapperView : ContentControl
    {
        public ParameterWrapperView()
        {
            InitializeComponent();
        }
    }
}
