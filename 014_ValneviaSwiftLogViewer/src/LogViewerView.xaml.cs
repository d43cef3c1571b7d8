/*
 * Closes the view once its view model reports a property change while IsNeedClose is true, hooking
 * each new DataContext.
 */
using System.Windows;

namespace Valnevia.Swift.LogViewer;

public partial class LogViewerView
{
    public LogViewerView()
    {
        InitializeComponent();
        DataContextChanged += LogViewerView_DataContextChanged;
    }

    private void LogViewerView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The new DataContext must be a LogViewerViewModel.
        var vm = (LogViewerViewModel)DataContext;
        vm.PropertyChanged += (s, q) =>
                              {
                                  // Checked on any property change, not only IsNeedClose's.
                                  if (vm.IsNeedClose)
                                  {
                                      Close();
                                  }
                              };
    }
}
