/*
 * Code-behind for the main window. On load it calls OnLoaded on the MainViewModel in DataContext.
 * On closing it sends CloseAppMessage through the strong-reference messenger before normal closing
 * goes ahead. Double-clicking a status bar item whose content is text copies that text to the
 * clipboard and briefly shows a "copied" tooltip.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.LogViewer.Messages;
using Valnevia.Swift.Model;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.Wpf.Helpers;
using NLog;
using TaskExtensions = Valnevia.Swift.Utils.Extensions.TaskExtensions;

namespace Valnevia.Swift.Wpf.View;

public partial class MainWindow
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The tooltip is created on the first copy and reused after that.
    /// </summary>
    private readonly Lazy<ToolTip> _toolTip = new(() => new ToolTip { Content = Valnevia.Swift.Strings.Properties.Resources.CopiedToClipboard });

    public MainWindow()
    {
        InitializeComponent();
        // The cast throws if DataContext is not a MainViewModel by the time the window loads.
        Loaded += (s, e) => ((MainViewModel)DataContext).OnLoaded();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        StrongReferenceMessenger.Default.Send(CloseAppMessage.Default);
        base.OnClosing(e);
    }

    [SuppressMessage("Style", "IDE0060:Удалить неиспользуемый параметр", Justification = "<Отложено>")]
    [SuppressMessage("Style", "IDE0079:Удалите ненужную подавление", Justification = "<Отложено>")]
    private void StatusBarItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Items whose content is not a string are ignored.
        if (sender is StatusBarItem control)
            if (control.Content is string text)
                try
                {
                    // Clipboard errors are swallowed, and the tooltip appears only after a
                    // successful copy.
                    Clipboard.SetText(text);
                    ShowTooltip(control);
                }
                catch { }
    }

    /// <summary>
    /// The tooltip stays for one second, and the returned task is not awaited.
    /// </summary>
    private void ShowTooltip(StatusBarItem control) => TaskExtensions.FireAndForget(UIHelper.ShowTooltipAsync(control, _toolTip.Value, TimeSpan.FromSeconds(1)));
}
