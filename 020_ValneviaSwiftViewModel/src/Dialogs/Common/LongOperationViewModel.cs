using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Valnevia.Swift.ViewModel.Dialogs.Common
{
    /// <summary>
    /// Runs an operation in the background with its progress (0..1) and, when allowed, its cancel;
    /// shown modal, the dialog closes once the operation has ended (see <see cref="Config"/>).
    /// </summary>
    public class LongOperationViewModel : ViewModelBase
    {
        readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        RelayCommand _cancelCommand;
        double _progress;
        bool _isCompleted;

        public LongOperationViewModel(string title, Action<CancellationToken, IProgress<double>> operation, bool canCancel)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            Title = title;
            CanCancel = canCancel;
            Config = new global::Dialogs.Config { CanConfirmPropertyName = nameof(IsCompleted), CloseOnPropertyName = nameof(IsCompleted) };

            // Progress and the end are reported on the thread that started the operation (the UI).
            var context = SynchronizationContext.Current;
            var progress = new Progress<double>(p => Progress = p);
            Task.Run(() => operation(_cancellation.Token, progress)).ContinueWith(t =>
            {
                if (t.IsFaulted && !(t.Exception.GetBaseException() is OperationCanceledException))
                    global::Dialogs.Service.ShowError(t.Exception.GetBaseException().Message);
                IsCompleted = true;
                _cancelCommand?.RaiseCanExecuteChanged();
            }, context == null ? TaskScheduler.Default : TaskScheduler.FromCurrentSynchronizationContext());
        }

        public string Title { get; }

        public global::Dialogs.Config Config { get; }

        public bool CanCancel { get; }

        public double Progress
        {
            get => _progress;
            private set => Set(ref _progress, value);
        }

        public bool IsCompleted
        {
            get => _isCompleted;
            private set => Set(ref _isCompleted, value);
        }

        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(_cancellation.Cancel, () => CanCancel && !IsCompleted));
    }
}
