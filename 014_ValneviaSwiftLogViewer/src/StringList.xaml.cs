/*
 * Code-behind for a list box of log lines. It turns the list's pixel height into VisibleLinesCount
 * and maps mouse-wheel movement to the view model's Up and Down commands. After Home, PageUp, End
 * or PageDown it moves selection and keyboard focus to the first or last row. Selected lines can
 * be copied to the clipboard with Ctrl+C or a menu item.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.LogViewer
{
    /// <summary>
    /// Логика взаимодействия для логвывода в окне
    /// </summary>
    public partial class StringList : UserControl
    {
        public static readonly DependencyProperty VisibleLinesCountProperty =
            DependencyProperty.Register("VisibleLinesCount", typeof(int), typeof(StringList), new PropertyMetadata(1));

        public StringList()
        {
            InitializeComponent();
            SetValue(VisibleLinesCountProperty, 1);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _listBox.Focus();
        }

        public int VisibleLinesCount
        {
            get => (int)GetValue(VisibleLinesCountProperty);
            set => SetValue(VisibleLinesCountProperty, value);
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Home || e.Key == Key.PageUp)
            {
                // Selecting the edge item, scrolling it into view and focusing its container keeps
                // keyboard focus on that row.
                if (_listBox.HasItems)
                {
                    _listBox.SelectedIndex = 0;
                    _listBox.ScrollIntoView(_listBox.SelectedItem);
                    Keyboard.Focus(_listBox.ItemContainerGenerator.ContainerFromIndex(_listBox.SelectedIndex) as IInputElement);
                }
            }
            else if (e.Key == Key.End || e.Key == Key.PageDown)
            {
                if (_listBox.HasItems)
                {
                    var iLastItem = _listBox.Items.Count - 1;
                    _listBox.SelectedIndex = iLastItem;
                    _listBox.ScrollIntoView(_listBox.SelectedItem);
                    Keyboard.Focus(_listBox.ItemContainerGenerator.ContainerFromIndex(_listBox.SelectedIndex) as IInputElement);
                }
            }
        }

        private void _listBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Rows are taken as 21 pixels high. The height is truncated to an integer before the
            // division, so 430.7 gives 430 / 21 = 20 lines.
            var visibleLines = (int)e.NewSize.Height / 21;
            VisibleLinesCount = visibleLines;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            CopySelectedToClipboard();
        }

        private void _listBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // DataContext must be a LogViewerViewModel for this cast.
            var viewmodel = (LogViewerViewModel)DataContext;
            // Each 60 units of delta is one line step, so a standard 120-unit wheel notch moves
            // two lines. A delta of -240 gives four Down commands, and less than 60 either way
            // gives none.
            var notches = e.Delta / 60;
            var isScrollUpward = notches > 0;
            notches = Math.Abs(notches);
            for (int i = 0; i < notches; i++)
            {
                if (isScrollUpward)
                {
                    viewmodel.UpCommand.Execute(null);
                }
                else
                {
                    viewmodel.DownCommand.Execute(null);
                }
            }
        }

        private void CopySelectedToClipboard()
        {
            // Selected lines are joined with nothing added between them, in the order
            // SelectedItems yields them.
            var strings = _listBox.SelectedItems.OfType<LineItem>().Select(x => x.Line);
            if (!strings.Any())
                return;

            var sb = new StringBuilder();
            foreach (var item in strings)
            {
                sb.Append(item);
            }
            try
            {
                Clipboard.SetDataObject(sb.ToString());
            }
            catch (Exception e)
            {
                // A failure to set the clipboard is shown to the user instead of being thrown.
                MessageBox.Show(e.Message, Valnevia.Swift.Strings.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void _listBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.C)
            {
                // Equality means Ctrl alone, so Ctrl+Shift+C does not copy.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    CopySelectedToClipboard();
                }
            }
        }
    }
}
