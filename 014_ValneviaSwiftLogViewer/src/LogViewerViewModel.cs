/*
 * Drives a log view over one file. Lines holds the visible window, filled through FileLineReader,
 * and commands scroll it by line, by page or to either end. The scroll bar is measured in bytes:
 * its range is the file size and its thumb follows the selected line's Position. In watching mode
 * the window stays on the file's last lines, and each size change reported while watching reloads
 * them. Scrolling up, paging up or dragging the thumb leaves that mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.LogViewer.LineReader;
using Valnevia.Swift.LogViewer.Messages;
using Valnevia.Swift.LogViewer.IO;
using System.Windows.Threading;
using Valnevia;

namespace Valnevia.Swift.LogViewer
{
    public class LogViewerViewModel : ObservableObject, ILogViewerViewModel
    {
        private readonly Action<string> _openFolderWithFileInExplorer;
        private readonly ILogger _logger;
        private readonly FileLineReader _lineReader;
        private readonly FileSizeChangeWatcher _watcher;
        private long _fileSize;
        private bool _isWatchingOn;
        private double _scrollMaxLength;
        private double _scrollCalculatedPosition;
        private int _selectedIndex;
        private RelayCommand _upCommand;
        private RelayCommand _downCommand;
        private RelayCommand _pageUpCommand;
        private RelayCommand _pageDownCommand;
        private RelayCommand _homeCommand;
        private RelayCommand _endCommand;
        private RelayCommand _copyPathToClipboardCommand;
        private RelayCommand _openFolderCommand;
        private bool _isNeedClose = false;

        /// <summary>
        /// Lines must exist before ScrollBarMaxLength is set, because its setter reads Lines. The
        /// reader keeps a one-line frame until FrameSize is assigned, and the watcher is already
        /// running when GoToEnd loads the first window.
        /// </summary>
        public LogViewerViewModel(string filepath, ILogger logger, Action<string> openFolderWithFileInExplorer)
        {
            _openFolderWithFileInExplorer = openFolderWithFileInExplorer ?? throw new ArgumentNullException();
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            PathToFile = filepath;
            Lines = new ObservableCollection<LineItem>();
            _lineReader = new FileLineReader(filepath, 1);
            ScrollBarMaxLength = _lineReader.GetFileSize();
            _watcher = new FileSizeChangeWatcher(filepath, TimeSpan.FromSeconds(1));
            _watcher.FileSizeChanged += OnFileSizeChanged;
            _watcher.Run();
            GoToEnd();
            StrongReferenceMessenger.Default.Register<CloseAppMessage>(this, OnAppClosing);
        }

        public void Dispose()
        {
            _watcher.Dispose();
            _lineReader.Dispose();
            // Unregistering releases the messenger's strong reference to this instance.
            StrongReferenceMessenger.Default.Unregister<CloseAppMessage>(this);
        }

        public string PathToFile { get; }

        public bool IsNeedClose
        {
            get => _isNeedClose;
            set
            {
                _isNeedClose = value;
                OnPropertyChanged(nameof(IsNeedClose));
            }
        }

        public ICommand UpCommand => _upCommand ?? (_upCommand = new RelayCommand(Up));

        /// <summary>
        /// Down returns a bool, so it is wrapped in a lambda to fit RelayCommand's Action.
        /// </summary>
        public ICommand DownCommand => _downCommand ?? (_downCommand = new RelayCommand(() => Down()));

        public ICommand PageUpCommand => _pageUpCommand ?? (_pageUpCommand = new RelayCommand(PageUp));

        public ICommand PageDownCommand => _pageDownCommand ?? (_pageDownCommand = new RelayCommand(PageDown));

        public ICommand HomeCommand => _homeCommand ?? (_homeCommand = new RelayCommand(GoToHome));

        public ICommand EndCommand => _endCommand ?? (_endCommand = new RelayCommand(GoToEnd));

        public ICommand CopyPathToClipboardCommand => _copyPathToClipboardCommand ?? (_copyPathToClipboardCommand = new RelayCommand(CopyPathOfLogFileToClipboard));

        public ICommand OpenFolderCommand => _openFolderCommand ?? (_openFolderCommand = new RelayCommand(OpenFolder));

        public ObservableCollection<LineItem> Lines { get; }

        public int FrameSize
        {
            set => SetNewFrameSize(value);
        }

        public double ScrollBarMaxLength
        {
            get => _scrollMaxLength;
            // Raising ScrollBarPosition as well keeps the thumb on the selected line when the
            // range changes; this reads Lines[SelectedIndex], so SelectedIndex must lie inside
            // Lines whenever Lines is not empty.
            set
            {
                _scrollMaxLength = value;
                OnPropertyChanged(nameof(ScrollBarMaxLength));
                if (Lines.Any())
                {
                    _scrollCalculatedPosition = Lines[SelectedIndex].Position;
                    OnPropertyChanged(nameof(ScrollBarPosition));
                }
            }
        }

        public double ScrollBarPosition
        {
            get => _scrollCalculatedPosition;
            set
            {
                // A dragged value is a byte offset, and the window is rebuilt forward from it. If
                // fewer than a full frame of lines follow, the view jumps to the end instead.
                // Example: with a 20-line frame and only 12 lines below the drop point, GoToEnd
                // shows the last 20 lines and turns watching back on.
                TurnOffWatchingMode();
                Lines.Clear();
                _lineReader.SetPosition((long)value);
                var lineCount = _lineReader.FrameHeigth;
                var lineRead = ScrollDownward(lineCount);
                if (lineRead != lineCount)
                    GoToEnd();
                // Stored after the reads, so it replaces the value the selection changes wrote
                // meanwhile; no change is raised.
                _scrollCalculatedPosition = value;
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
                // The thumb moves one byte past the selected line's Position. A negative index is
                // raised to 0 for this, and an index past the end leaves the thumb unchanged.
                if (Lines.Any())
                {
                    if (_selectedIndex < 0)
                        _selectedIndex = 0;
                    if (_selectedIndex < Lines.Count)
                    {
                        _scrollCalculatedPosition = Lines[SelectedIndex].Position + 1;
                        OnPropertyChanged(nameof(ScrollBarPosition));
                    }
                }
            }
        }

        public bool IsWatchingMode
        {
            get => _isWatchingOn;
            set
            {
                // Switching on reloads the tail of the file, which also sets the flag;
                // _isWatchingOn is written only by TurnOnWatchingMode and TurnOffWatchingMode.
                if (value)
                {
                    GoToEnd();
                }
                else
                {
                    TurnOffWatchingMode();
                }
            }
        }

        private void GoToHome()
        {
            // Reads a full frame forward from byte 0; the watching flag is left as it was.
            _lineReader.SetPosition(0);
            Lines.Clear();
            var lineCount = _lineReader.FrameHeigth;
            ScrollDownward(lineCount);
            SelectFirst();
        }

        private void GoToEnd()
        {
            // Starts at the last byte so reading backward takes the final lines; an empty file
            // starts at 0.
            _lineReader.SetPosition(Math.Max(_lineReader.GetFileSize() - 1, 0));
            Lines.Clear();
            var lineCount = _lineReader.FrameHeigth;
            ScrollUpward(lineCount);
            TurnOnWatchingMode();
        }

        private void Up()
        {
            TurnOffWatchingMode();
            ScrollUpward(1);
        }

        /// <summary>
        /// Returns false when no line was left below, which SetNewFrameSize uses to stop growing
        /// the window; unlike Up, it does not leave watching mode.
        /// </summary>
        private bool Down()
        {
            var requestedLineCount = 1;
            var lineRead = ScrollDownward(requestedLineCount);
            return lineRead == requestedLineCount;
        }

        private void PageUp()
        {
            TurnOffWatchingMode();
            // Scrolls one line less than the frame, so the old top line stays visible at the
            // bottom; for example, a 20-line frame scrolls 19 lines.
            ScrollUpward(_lineReader.FrameHeigth - 1);
            SelectFirst();
        }

        private void PageDown()
        {
            ScrollDownward(_lineReader.FrameHeigth - 1);
            SelectLast();
        }

        private int ScrollUpward(int lineCount)
        {
            // Example with frame 3, Lines [C, D, E] and lines A, B read: inserting A at 0 drops E,
            // inserting B at 1 drops D, giving [A, B, C]. The returned count is the number of
            // lines read, not the number kept.
            var resultLines = _lineReader.GetPreviousLines(lineCount);
            var lineRead = resultLines.Length;
            var i = 0;
            foreach (var lineItem in resultLines)
            {
                Lines.Insert(i++, lineItem);
                if (Lines.Count > _lineReader.FrameHeigth)
                    Lines.RemoveAt(Lines.Count - 1);
            }
            SelectFirst();
            return lineRead;
        }

        private int ScrollDownward(int lineCount)
        {
            var resultLines = _lineReader.GetNextLines(lineCount);
            var lineRead = resultLines.Length;
            foreach (var lineItem in resultLines)
            {
                Lines.Add(lineItem);
                if (Lines.Count > _lineReader.FrameHeigth)
                    Lines.RemoveAt(0);
            }
            SelectLast();
            return lineRead;
        }

        private void SelectLast() => SelectedIndex = Lines.Count - 1;

        private void SelectFirst() => SelectedIndex = 0;

        private void SetNewFrameSize(int newFrameSize)
        {
            // The reader's frame trims its bottom entries on resize, so Lines is also trimmed from
            // the bottom to stay in step with it.
            _lineReader.FrameHeigth = newFrameSize;

            while (Lines.Count > _lineReader.FrameHeigth)
            {
                Lines.RemoveAt(Lines.Count - 1);
                SelectLast();
            }

            // Growing pulls lines from below one at a time; at end of file in watching mode, the
            // window is rebuilt backward from the tail instead. Example: when a 10-line frame at
            // the tail grows to 15, the first Down reads nothing, so GoToEnd loads the last 15
            // lines.
            while (Lines.Count < _lineReader.FrameHeigth)
            {
                if (!Down())
                {
                    if (_isWatchingOn)
                    {
                        GoToEnd();
                    }
                    break;
                }
            }
        }

        private void TurnOnWatchingMode()
        {
            _isWatchingOn = true;
            OnPropertyChanged(nameof(IsWatchingMode));
        }

        private void TurnOffWatchingMode()
        {
            _isWatchingOn = false;
            OnPropertyChanged(nameof(IsWatchingMode));
        }

        private void OnFileSizeChanged(object sender, long fileSize)
        {
            // The watcher can call this off the UI thread, so the rebuild and the range update,
            // which reads Lines, go through the dispatcher.
            if (_isWatchingOn)
            {
                DispatcherHelper.Instance.Invoke(() => GoToEnd());
            }
            _fileSize = fileSize;
            DispatcherHelper.Instance.Invoke(() => ScrollBarMaxLength = fileSize);
        }

        private void OnAppClosing(object sender, CloseAppMessage e)
        {
            // Raising IsNeedClose lets a bound view react to the app-wide close message.
            IsNeedClose = true;
        }

        private void CopyPathOfLogFileToClipboard()
        {
            try
            {
                Clipboard.SetDataObject(PathToFile);
            }
            catch (Exception err)
            {
                // Clipboard access can fail while another program holds the clipboard; the error
                // is only logged.
                _logger.LogError(err, "Исключение при копировании в буфер обмена");
            }
        }

        private void OpenFolder()
        {
            _openFolderWithFileInExplorer(PathToFile);
        }
    }
}
