/*
 * Main window code-behind. It publishes itself as a static Instance, and on close it also closes
 * any SelectModeWindow still open, setting ShouldClose first.
 */
using Valnevia.Swift.RCD.BLE.View.Windows;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.RCD.BLE.View;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // Each new MainWindow replaces the previous value of Instance.
        Instance = this;
    }

    public static MainWindow Instance { get; private set; }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        if (SelectModeWindow.Instance != null) //при закрытии выбора режимов, программа продолжит работать
        {
            SelectModeWindow.Instance.ShouldClose = true;
            SelectModeWindow.Instance.Close();
        }
    }
}
