/*
 * Polls a file's length on a background task and raises FileSizeChanged with the new length
 * whenever it differs from the last one seen. The constructor requires the file to exist and
 * records its starting size. Run starts the polling loop, and Dispose only sets a stop flag that
 * the loop tests before each sleep. Each Run increments a run id that its loop captures, so a loop
 * left over from an earlier run ends once it sees a newer id. When a read fails, the exception
 * message goes to ErrorOccurred and polling continues.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Utils.IO
{
    public class FileSizeChangeWatcher : IDisposable
    {
        long _fileSize;
        volatile bool _isStop;
        volatile int _runId;
        readonly string _filePath;
        TimeSpan _interval;

        Task _task;

        public FileSizeChangeWatcher(string filePath, TimeSpan minInterval)
        {
            _filePath = filePath;
            _interval = minInterval;

            if (!File.Exists(_filePath))
            {
                throw new FileNotFoundException(_filePath + " not found");
            }

            _fileSize = GetFileSize(_filePath);
        }

        public void Dispose()
        {
            _isStop = true;
        }

        /// <summary>
        /// Calling this while the task is running and not stopped throws. A loop stopped by Dispose
        /// may still be in its sleep; it exits on its own once a new run starts.
        /// </summary>
        public void Run()
        {
            if (!_isStop && _task?.Status == TaskStatus.Running)
            {
                throw new Exception("Сначала останови, а потом запускай заново");
            }
            _isStop = false;
            int runId = ++_runId;
            _task = new Task(() =>
            {
                while (!_isStop && runId == _runId)
                {
                    // Sleeping comes first, so the first check happens one interval after Run. The
                    // run id is checked again after waking, so a loop replaced during its sleep
                    // raises nothing more.
                    Thread.Sleep(_interval);
                    if (runId != _runId)
                        break;
                    try
                    {
                        if (IsFileSizeChanged())
                        {
                            FileSizeChanged?.Invoke(this, _fileSize);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorOccurred?.Invoke(this, ex.Message);
                    }
                }
            });
            _task.Start();
        }

        public long FileSize => _fileSize;
        public event EventHandler<long> FileSizeChanged;
        public event EventHandler<string> ErrorOccurred;

        public bool IsOff => 
            _task == null || 
            _task.Status != TaskStatus.Running;

        bool IsFileSizeChanged()
        {
            var newFileSize = GetFileSize(_filePath);
            if (newFileSize != _fileSize)
            {
                _fileSize = newFileSize;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the file with FileShare.ReadWrite so its length can be read while another process
        /// keeps it open for writing.
        /// </summary>
        private static long GetFileSize(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return fs.Length;
            }
        }
    }
}
