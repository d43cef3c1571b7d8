/*
 * Main view model contract that exposes only a read-only Title.
 */
namespace Valnevia.Swift.RCD.BLE.ViewModel;

public interface IMainViewModel
{
    string Title { get; }
}
