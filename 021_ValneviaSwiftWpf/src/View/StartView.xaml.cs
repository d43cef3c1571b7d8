/*
 * Shows the startup window in the current UI culture; when the sending control collapses, it runs
 * the view model's show-main command and closes, logging and reporting any exception raised on the
 * way.
 */
using Valnevia.Controls;
using NLog;
using Valnevia.Swift.Wpf.ViewModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.View
{
    public partial class StartView : Window
    {
        public StartView()
        {
            //инициализация формы запуска
            InitializeComponent();
            // WPF bindings format numbers and dates as en-US unless the element's Language is set,
            // so this makes them follow the user's UI culture.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.Name);
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UserControl v = sender as UserControl;
            try
            {
                // Only a change to Collapsed ends the start phase; Hidden does not.
                if (v.Visibility == Visibility.Collapsed)
                {
                    // Loading has ended: the main window opens on the loaded model (nothing opens
                    // after a failure) and the start view closes.
                    (DataContext as StartViewModel)?.ShowMainViewCommand.Execute(null);
                    Close();
                }
            }
            catch (Exception ex)
            {
                Logger _logger = LogManager.GetCurrentClassLogger();
                _logger.Error("Сбой при загрузке");
                // Logs each exception in the InnerException chain, outermost first.
                for (Exception ex0 = ex; ex0 != null; ex0 = ex0.InnerException)
                {
                    _logger.Error(ex0, "{0}", ex0.StackTrace);
                }
                MessageBox.Show("Сбой при загрузке, см. файл отладки", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
