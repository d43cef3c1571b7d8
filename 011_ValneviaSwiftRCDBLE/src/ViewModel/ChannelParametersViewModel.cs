/*
 * Empty observable view model that adds no members to ObservableObject.
 */
using Valnevia.Swift.RCD.BLE.Model;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class ChannelParametersViewModel : ObservableObject             
    {
    }
}
