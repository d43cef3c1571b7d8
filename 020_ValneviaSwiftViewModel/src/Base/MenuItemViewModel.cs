using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Base
{
    /// <summary>
    /// Menu item: a caption with a command or with sub-items, or a separator.
    /// </summary>
    public class MenuItemViewModel : ViewModelBase
    {
        private bool _isChecked;

        public MenuItemViewModel(string header, ICommand command = null)
        {
            Header = header;
            Command = command;
            Items = new ObservableCollection<MenuItemViewModel>();
        }

        public string Header { get; protected set; }

        public ICommand Command { get; protected set; }

        public object CommandParameter { get; protected set; }

        public bool IsCheckable { get; internal set; }

        public bool IsChecked
        {
            get => _isChecked;
            set => Set(ref _isChecked, value);
        }

        public ObservableCollection<MenuItemViewModel> Items { get; }

        public MenuItemViewModel Add(MenuItemViewModel item)
        {
            Items.Add(item);
            return item;
        }

        public MenuItemViewModel Add(string header, ICommand command, object parameter = null) =>
            Add(new MenuItemViewModel(header, command) { CommandParameter = parameter });

        public void AddSeparator() => Items.Add(new SeparatorViewModel());
    }
}
