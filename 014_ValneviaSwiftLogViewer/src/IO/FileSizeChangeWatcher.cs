/*
 * Polls a file's length on a background task and reports when it differs from the last value seen.
 * Run starts a loop that waits the interval, refreshes the FileInfo, compares the length with
 * _fileSize and raises FileSizeChanged with the new size. Exceptions from a poll are passed to
 * ErrorOccurred as their message, and the loop keeps going. Dispose only sets a stop flag, and
 * each Run increments _runId so that an older loop exits when it wakes.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Valnevia.Swift.LogViewer.IO
{
    /// <summary>
    /// мониторит изменение размера файла (получение размера файла с минимальным интервалом)
    /// </summary> 
    internal class FileSizeChangeWatcher : IDisposable
    {
        private readonly string _filePath;
        private readonly TimeSpan _interval;
        private Task? _task = null;
        private readonly FileInfo _fileInfo;
        private long _fileSize;
        
        private volatile bool _isStop = false;
        /// <summary>
        /// Identifies the current loop: a loop keeps polling only while the id it captured still
        /// matches, so a restart retires the previous loop.
        /// </summary>
        private volatile int _runId = 0;

        public event EventHandler<long>? FileSizeChanged;
        public event EventHandler<string>? ErrorOccurred;

        public long FileSize { get => _fileSize;  }

        public bool IsOff => _task == null || _task.IsCompleted;

        public FileSizeChangeWatcher(string filePath, TimeSpan minInterval)
        {
            _filePath = filePath ?? throw new ArgumentNullException();
            _interval = minInterval;

            if (!File.Exists(_filePath))
                throw new FileNotFoundException(_filePath + " not found");

            _fileInfo = new FileInfo(_filePath);
            // The baseline is taken here, so a change made before Run is still reported on the
            // first poll.
            _fileSize = GetFileSize();
        }

        public void Dispose()
        {
            _isStop = true;
        }

        public void Run()
        {

            // A loop stopped by Dispose may still be in its delay; it exits on its own once a new run starts.
            if (!_isStop && _task != null && !_task.IsCompleted)
                throw new Exception("Сначала останови, а потом запускай заново");

            _isStop = false;
            int runId = ++_runId;

            _task = Task.Run(async () =>
            {
                while (!_isStop && runId == _runId)
                {
                    await Task.Delay(_interval);
                    // Dispose or a new Run can happen during the delay, so the check is repeated
                    // here; otherwise a stale loop could raise one more event.
                    if (_isStop || runId != _runId)
                        break;
                    try
                    {
                        if (IsFileSizeChanged())
                        {
                            FileSizeChanged?.Invoke(this, _fileSize);
                        }
                    } 
                    catch(Exception ex)
                    {
                        ErrorOccurred?.Invoke(this, ex.Message);
                    }
                }

            });

        }

        /// <summary>
        /// Проверяет, изменился ли размер, иначе: false
        /// </summary>
        /// <returns></returns>
        private bool IsFileSizeChanged()
        {
            long size = GetFileSize();
            // Any difference counts, so a shrink such as 500 to 0 after truncation raises the
            // event too.
            if (size != _fileSize)
            {
                _fileSize = size;
                return true;
            }
            else
            {
                return false;
            }   
        }

        private long GetFileSize()
        {
            _fileInfo.Refresh(); // ВАЖНО обновить, чтобы вытащить новый размер, который не кеширован в infoFile
            return _fileInfo.Length;
        }

    }
}
