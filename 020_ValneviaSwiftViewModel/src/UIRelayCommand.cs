using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

namespace Valnevia.Swift.ViewModel
{
    /// <summary>
    /// Command with a shortcut and a caption: the view reads Name and KeyGesture to fill menu
    /// items, buttons and key bindings.
    /// </summary>
    public class UIRelayCommand : RelayCommand
    {
        private readonly Key _key;
        private readonly ModifierKeys _modifiers;
        private KeyGesture _keyGesture;

        public UIRelayCommand(Action execute, Key key, string name = null)
            : this(execute, null, key, ModifierKeys.None, name)
        {
        }

        public UIRelayCommand(Action execute, Key key, ModifierKeys modifiers, string name = null)
            : this(execute, null, key, modifiers, name)
        {
        }

        public UIRelayCommand(Action execute, Func<bool> canExecute, Key key, string name = null)
            : this(execute, canExecute, key, ModifierKeys.None, name)
        {
        }

        public UIRelayCommand(Action execute, Func<bool> canExecute, Key key, ModifierKeys modifiers, string name = null)
            : base(execute, canExecute)
        {
            _key = key;
            _modifiers = modifiers;
            Name = name;
        }

        /// <summary>
        /// Caption of the command; null leaves the view's own caption.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Shortcut of the command, made on first use by the view.
        /// </summary>
        public KeyGesture KeyGesture => _keyGesture ?? (_keyGesture = new KeyGesture(_key, _modifiers));
    }
}
