/*
 * Declares the view model contract a log viewer exposes for binding: navigation and file commands,
 * the shown lines, scroll bar values, selection and a watching flag, with change notification and
 * disposal.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Valnevia.Swift.LogViewer
{
    public interface ILogViewerViewModel : IDisposable, INotifyPropertyChanged
    {
        public bool IsNeedClose { get; }



        public ICommand UpCommand { get; }
        public ICommand DownCommand { get; }
        public ICommand PageUpCommand { get; }
        public ICommand PageDownCommand { get; }
        public ICommand HomeCommand { get; }
        public ICommand EndCommand { get; }
        public ICommand CopyPathToClipboardCommand { get; }
        public ICommand OpenFolderCommand { get; }




        public ObservableCollection<LineItem> Lines { get; }

        /// <summary>
        /// Write-only, so callers can supply the frame size but nothing can read it back through
        /// this interface.
        /// </summary>
        public int FrameSize { set; }
        public double ScrollBarMaxLength { get; set; }
        public double ScrollBarPosition { get; set; }

        public int SelectedIndex { get; set; }
        

        public bool IsWatchingMode { get; set; }
    }
}
