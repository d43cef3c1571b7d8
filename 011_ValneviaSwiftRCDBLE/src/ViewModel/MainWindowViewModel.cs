/*
 * Chooses which main view model the window hosts: the classic MainViewModel, or
 * MainViewModelWithList, which also receives a RegisterListCore. The constructors are private, so
 * callers pick a variant through the two static factory methods, which only forward their
 * arguments.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;
using Valnevia.Swift.RCD.BLE.Model.FactoryMode;
using Valnevia.Swift.RCD.BLE.Model.Hope;
using Valnevia.Swift.RCD.BLE.ViewModel.FactoryMode;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class MainWindowViewModel : ObservableObject
    {
        private MainWindowViewModel(bool isFactoryMode, IStoredProcExecuter storedProcExecuter, IBleEnumerator bleEnumerator, IDpConfigurer dpConfigurer, IMb03Scanner mb03Scanner)
        {
            this.MainViewModel = new MainViewModel(isFactoryMode, storedProcExecuter, bleEnumerator, dpConfigurer, mb03Scanner);
        }
        private MainWindowViewModel(bool isFactoryMode, IStoredProcExecuter storedProcExecuter, IBleEnumerator bleEnumerator, IDpConfigurer dpConfigurer, RegisterListCore listCore, IMb03Scanner mb03Scanner)
        {
            this.MainViewModel = new MainViewModelWithList(isFactoryMode, storedProcExecuter, bleEnumerator, dpConfigurer, listCore, mb03Scanner);
        }

        public static MainWindowViewModel CreateClassic(bool isFactoryMode, IStoredProcExecuter storedProcExecuter, IBleEnumerator bleEnumerator, IDpConfigurer dpConfigurer, IMb03Scanner mb03Scanner)
        {
            return new MainWindowViewModel(isFactoryMode, storedProcExecuter, bleEnumerator, dpConfigurer, mb03Scanner);
        }

        /// <summary>
        /// The factory-mode flag is still passed on separately; choosing this variant does not set
        /// it.
        /// </summary>
        public static MainWindowViewModel CreateFactoryOptimized(bool isFactoryMode, IStoredProcExecuter storedProcExecuter, IBleEnumerator bleEnumerator, IDpConfigurer dpConfigurer, RegisterListCore listCore, IMb03Scanner mb03Scanner)
        {
            return new MainWindowViewModel(isFactoryMode, storedProcExecuter, bleEnumerator, dpConfigurer, listCore, mb03Scanner);
        }

        /// <summary>
        /// Typed as IMainViewModel so that either variant can be held here.
        /// </summary>
        public IMainViewModel MainViewModel { get; }
    }
}
