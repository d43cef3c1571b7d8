/*
 * Lets XAML attach one ICommand to a menu item, key binding or button. It then sets that element's
 * own Command and, when the command object exposes them, its display name and key gesture. Both
 * values are read by reflection from public properties named Name and KeyGesture, so any ICommand
 * type can be attached. A command without these properties leaves Header, Content,
 * InputGestureText and keys as they were. On any other element type, the value is stored but
 * applied nowhere.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valnevia.Controls.Behaviors.Common
{
    /// <summary>
    /// Аттачед свойства для установки команды в разные места (пункты меню, кнопки, горячие клавиши).
    /// </summary>
    public class Commands
    {

        /// <summary>
        /// All the wiring happens in the change callback. Setting the same command again raises no
        /// change, so the name and keys are not read again.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(Commands), new PropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// Получить прикрепленную команду.
        /// </summary>
        /// <param name="obj">Объекс.</param>
        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        /// <summary>
        /// Задать прикрепленную команду.
        /// </summary>
        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MenuItem menuItem)
            {
                UpdateMenuItem(menuItem);
            }
            else if (d is KeyBinding keyBinding)
            {
                UpdateKeyBinding(keyBinding);
            }
            else if (d is Button button)
            {
                UpdateButton(button);
            }
        }

        private static void UpdateKeyBinding(KeyBinding keyBinding)
        {
            var command = GetCommand(keyBinding);
            // The command is assigned even when null, so clearing the attached property clears the
            // binding's command, but the keys set earlier stay.
            keyBinding.Command = command;
            if (command != null)
            {
                var keyGesture = GetKeyGesture(command);
                if (keyGesture != null)
                {
                    // Key and modifiers are split from the gesture, e.g. Ctrl+S gives Key S and
                    // Modifiers Control.
                    keyBinding.Key = keyGesture.Key;
                    keyBinding.Modifiers = keyGesture.Modifiers;
                }
            }
        }

        private static void UpdateButton(Button button)
        {
            var command = GetCommand(button);
            button.Command = command;
            if (command != null)
            {
                string name = GetName(command);
                // A missing or empty name keeps whatever Content the button already had.
                if (!string.IsNullOrEmpty(name))
                {
                    button.Content = name;
                }
            }
        }

        private static void UpdateMenuItem(MenuItem menuItem)
        {
            var command = GetCommand(menuItem);
            menuItem.Command = command;
            if (command != null)
            {
                // название команды
                var name = GetName(command);
                if (!string.IsNullOrEmpty(name))
                {
                    menuItem.Header = name;
                }

                // сочетание клавиш для запуска команды
                string gestureText = GetKeyGestureText(command);
                if (!string.IsNullOrEmpty(gestureText))
                {
                    menuItem.InputGestureText = gestureText;
                }
            }
        }

        private static string GetName(ICommand command)
        {
            // A missing property and a null value both end as an empty string, which callers treat
            // as no name.
            return command.GetType().GetProperty("Name")?.GetValue(command)?.ToString() ?? string.Empty;
        }

        private static KeyGesture? GetKeyGesture(ICommand command)
        {
            // The as cast yields null when the property is missing, null or not a KeyGesture.
            return command.GetType().GetProperty("KeyGesture")?.GetValue(command) as KeyGesture;
        }

        private static string GetKeyGestureText(ICommand command)
        {
            // The shortcut text follows the current UI culture, and with no gesture the result is
            // empty, so the menu item's InputGestureText is left unchanged.
            return GetKeyGesture(command)?.GetDisplayStringForCulture(CultureInfo.CurrentUICulture) ?? string.Empty;
        }
    }
}
