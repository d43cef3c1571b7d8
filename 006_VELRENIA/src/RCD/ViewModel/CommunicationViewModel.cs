/*
 * Runs an exchange supplied by the caller on a BackgroundWorker that the constructor starts, and
 * exposes its progress and errors for binding. When the worker completes, the caller's handler
 * runs first; then the error is recorded or the window is closed. Closing early detaches the
 * progress and completion handlers and requests cancellation.
 */
using NLog;
using System;
using System.ComponentModel;
using System.Windows;

namespace RCD.ViewModel
{
    internal class CommunicationViewModel : ClosedViewModel
    {
        private readonly BackgroundWorker _threadExchange = new BackgroundWorker();
        private string _errorInfo;
        private readonly RunWorkerCompletedEventHandler _onComplete;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public CommunicationViewModel(DoWorkEventHandler work, RunWorkerCompletedEventHandler onComplete)
        {
            _errorInfo = string.Empty;
            _threadExchange.WorkerSupportsCancellation = true;
            _threadExchange.WorkerReportsProgress = true;
            // SuccessfulComplete is set whenever work returns without throwing, which includes
            // work that stopped early after a cancel request.
            _threadExchange.DoWork += (sender, e) =>
            {
                work(sender, e);
                SuccessfulComplete = true;
            };
            _threadExchange.ProgressChanged += ProgressChanged;
            _threadExchange.RunWorkerCompleted += ExchangeCompleted;

            _onComplete = onComplete;

            _threadExchange.RunWorkerAsync();
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState must be a string or null for this cast; work supplies it through
            // ReportProgress.
            Status = (string)e.UserState;
            Progress = e.ProgressPercentage;

            OnPropertyChanged("Status");
            OnPropertyChanged("Progress");
        }

        private void ExchangeCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The caller's handler runs even when work failed, and it runs before the error is
            // recorded.
            _onComplete(sender, e);

            // Messages are appended directly after any earlier text. On success the window closes
            // only if InitCommand has stored it.
            if (e.Error != null)
            {
                _logger.Error(e.Error, "Ошибка при операции чтения, либо записи");
                ErrorList = ErrorList + e.Error.Message;
            }

            else
                CloseView();
        }

        protected override void OnRequestClose(object arg)
        {
            // The handlers are removed first, so a worker that finishes after the user asked to
            // close no longer updates Status or closes the window.
            _threadExchange.ProgressChanged -= ProgressChanged;
            _threadExchange.RunWorkerCompleted -= ExchangeCompleted;
            _threadExchange.CancelAsync();
            base.OnRequestClose(arg);
        }

        protected override bool CanClose(object arg)
        {
            return !_threadExchange.CancellationPending;
        }

        public string Status { get; private set; }
        public double Progress { get; private set; }

        public string ErrorList
        {
            get { return _errorInfo; }
            // Setting the text also raises change notifications for Failed, ResultError and
            // ErrorListVisibility, because all three are derived from it.
            set
            {
                _errorInfo = value;
                OnPropertyChanged("Failed");
                OnPropertyChanged("ErrorList");
                OnPropertyChanged("ResultError");
                OnPropertyChanged("ErrorListVisibility");
            }
        }

        public Visibility ErrorListVisibility
        {
            get
            {
                return string.IsNullOrEmpty(_errorInfo)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
        }

        public bool Failed
        {
            get { return ResultError; }
        }

        public bool ResultError
        {
            get { return !string.IsNullOrEmpty(_errorInfo); }
        }

        public bool SuccessfulComplete { get; private set; }
    }
}
