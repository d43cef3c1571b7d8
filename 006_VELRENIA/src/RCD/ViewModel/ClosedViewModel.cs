/*
 * Base view model that holds a reference to its window and exposes close commands. InitCommand
 * stores the window passed as the command parameter, and CloseCommand calls the overridable
 * OnRequestClose hook. Derived classes call CloseView to close the stored window.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using System.Windows.Input;

namespace RCD.ViewModel
{
    public class ClosedViewModel : ObservableObject
    {
        protected object Window;
        private ICommand _closeCommand;
        private ICommand _initCommand;

        public ICommand CloseCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned after
                // that.
                return _closeCommand ?? (_closeCommand = new RelayCommand(OnClose));
            }
        }

        private void OnClose()
        {
            OnRequestClose(null);
        }
        public ICommand InitCommand
        {
            get
            {
                return _initCommand ?? (_initCommand = new RelayCommand<object>(OnInit));
            }
        }

        /// <summary>
        /// A null parameter leaves any previously stored window in place.
        /// </summary>
        private void OnInit(object window)
        {
            if (window != null)
                Window = window;
        }
        protected virtual void OnRequestClose(object arg)
        {
        }

        protected virtual bool CanClose(object arg)
        {
            return true;
        }

        protected void CloseView()
        {
            // Nothing happens unless InitCommand has stored a WPF Window.
            var win = Window as Window;
            if (win != null)
            {
                win.Close();
            }
        }
    }
}
