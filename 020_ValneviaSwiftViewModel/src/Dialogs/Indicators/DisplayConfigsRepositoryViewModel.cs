/*
 * Lets the user manage display-panel configurations held by an ISwiftCore. The list is filled from
 * the core sorted by name and then kept in step through the core's added and removed events.
 * Selecting an entry builds a working DisplayConfigViewModel whose Parameters collection is also
 * the added list, and every other known parameter goes to the available list. Add, remove and move
 * commands edit only these working lists, and SaveCurrentConfig writes them back to the selected
 * entry's Data after confirmation. Cleanup detaches the event handlers.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ConfigDisplay = Valnevia.Data.Display.ConfigDisplay;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Display;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using static Dialogs.Service;
using Common_Properties = Common.Strings.Properties;

namespace Valnevia.Swift.ViewModel.Dialogs.Indicators
{
    [Guid("02620B7F-5A57-471E-BFCB-06608D5DC318")]
    public class DisplayConfigsRepositoryViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Source of configurations and measure parameters. Its two events are subscribed in the
        /// constructor and unsubscribed in Cleanup; until then the core holds a reference to this
        /// object.
        /// </summary>
        private ISwiftCore _core;

        /// <summary>
        /// Текущая выбранная конфигурация панели индикации.
        /// </summary>
        private DisplayConfigViewModel _displayConfig;

        /// <summary>
        /// Репозиторий конфигураций панели индикации.
        /// </summary>
        private ObservableCollection<DisplayConfigItemViewModel> _displayConfigs;

        /// <summary>
        /// Выбранная конфигурация панели индикации.
        /// </summary>
        private DisplayConfigItemViewModel _selectedConfig;

        /// <summary>
        /// Команда для сохранения текущей конфигурации.
        /// </summary>
        private RelayCommand _saveCurrentConfigCommand;

        /// <summary>
        /// Команда для добавления новой конфигурации панели индикаций.
        /// </summary>
        private RelayCommand _addConfigCommand;

        /// <summary>
        /// Команда для удаления выбранной конфигурации панели индикации.
        /// </summary>
        private UIRelayCommand _removeSelectedConfigCommand;

        /// <summary>
        /// Команда для сохранения выбранной конфигурации панели индикации в файл.
        /// </summary>
        private UIRelayCommand _exportConfigCommand;

        /// <summary>
        /// Команда для загрузки конфигурации панели индикации из файла.
        /// </summary>
        private UIRelayCommand _importConfigCommand;

        /// <summary>
        /// Список доступных для добавления показателей в конфигурацию.
        /// </summary>
        private ObservableCollection<ParameterDisplayConfigViewModel> _availableParameters;

        /// <summary>
        /// Deferred Select over the core's measure parameters: each enumeration creates new
        /// ParameterDisplayConfigViewModel objects. Instances and their IsSelected flags are
        /// therefore not shared between enumerations, and lookups compare Address rather than
        /// references.
        /// </summary>
        private IEnumerable<ParameterDisplayConfigViewModel> _allParametersWithOutFilter;

        /// <summary>
        /// Список показателей, уже добавленных в конфигурацию.
        /// </summary>
        private ObservableCollection<ParameterDisplayConfigViewModel> _addedParameters;

        /// <summary>
        /// Команда для добавления показателей в конфигурацию.
        /// </summary>
        private UIRelayCommand _addParametersCommand;

        /// <summary>
        /// Команда для удаления показателей из конфигурации.
        /// </summary>
        private UIRelayCommand _removeParametersCommand;

        /// <summary>
        /// Максимально возможное количество показателей в панели индикации.
        /// </summary>
        private const int _maxCountItems = 16;

        /// <summary>
        /// Команда для поднятия вверх показателя в конфигурации.
        /// </summary>
        private UIRelayCommand _moveUpParametersCommand;

        /// <summary>
        /// Команда для опускания вниз показателя в конфигурации.
        /// </summary>
        private UIRelayCommand _moveDownParametersCommand;

        #endregion

        #region Propeties

        /// <summary>
        /// Представляет заголовок диалогового окна.
        /// </summary>
        public string Title { get; }

        #endregion

        #region Constructors

        internal DisplayConfigsRepositoryViewModel(ISwiftCore core)
        {
            _core = core ?? throw new ArgumentNullException("core");

            // After the initial load below, these handlers keep _displayConfigs in step with the
            // core; new entries are appended at the end, not in name order.
            _core.DisplayConfigsAdded += DisplayConfigsAdded;
            _core.DisplayConfigsRemoved += DisplayConfigsRemoved;

            _displayConfig = new DisplayConfigViewModel();
            _displayConfigs = new ObservableCollection<DisplayConfigItemViewModel>();

            // CreateMenu reads _core, so it has to run after _core is assigned above.
            Menu = CreateMenu();

            _allParametersWithOutFilter = _core.GetAllMeasureParameters().Select(
                x => new ParameterDisplayConfigViewModel(x.Address, x.Name)); ;

            _availableParameters = new ObservableCollection<ParameterDisplayConfigViewModel>();
            _addedParameters = new ObservableCollection<ParameterDisplayConfigViewModel>();

            // The initial list is sorted by name; for example, stored B, A becomes A, B.
            foreach (var conf in _core.DisplayConfigs.OrderBy(c => c.Name))
            {
                _displayConfigs.Add(new DisplayConfigItemViewModel(conf));
            }

            Title = Valnevia.Swift.Strings.Properties.Resources.IndicatorsList;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Detaches both core handlers and cleans up every list item before the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            _core.DisplayConfigsAdded -= DisplayConfigsAdded;
            _core.DisplayConfigsRemoved -= DisplayConfigsRemoved;

            foreach (var item in _displayConfigs)
            {
                item.Cleanup();
            }

            base.Cleanup();
        }

        #endregion

        #region Private

        public string NameSelectGroup
        {
            get
            {
                // Recomputed on each read, so code that changes _addedParameters must raise
                // NameSelectGroup itself; the result is the resource text followed by, for
                // example, (3/16).
                return string.Format("{0} {1}", Valnevia.Swift.Strings.Properties.Resources.ListOfSelected, CountParameters);
            }
        }

        public string CountParameters
        {
            get
            {
                // The limit of 16 appears only in this text; with 3 added parameters the text is
                // (3/16).
                return string.Format("({0}/{1})", _addedParameters.Count, _maxCountItems);
            }
        }

        /// <summary>
        /// Список конфигураций панели индикации.
        /// </summary>
        public ObservableCollection<DisplayConfigItemViewModel> DisplayConfigs
        {
            get { return _displayConfigs; }
        }

        /// <summary>
        /// Текущая выбранная конфигурация панели индикации.
        /// </summary>
        public DisplayConfigViewModel DisplayConfig
        {
            get { return _displayConfig; }
            set { if (_displayConfig != value) { _displayConfig = value; RaisePropertyChanged(nameof(DisplayConfig)); } }
        }

        /// <summary>
        /// Выбранная конфигурация панели индикации.
        /// </summary>
        public DisplayConfigItemViewModel SelectedConfig
        {
            get { return _selectedConfig; }
            set
            {
                // Setting the same item again does nothing, so the working lists are rebuilt only
                // when the selection actually changes.
                if (_selectedConfig != value)
                {
                    _selectedConfig = value;
                    RaisePropertyChanged(nameof(SelectedConfig));
                    // Name holds the edited name that SaveCurrentConfig writes back; it becomes
                    // empty when nothing is selected.
                    Name = _selectedConfig == null ? string.Empty : _selectedConfig.Name;

                    try
                    {
                        // Clearing the selection only resets Name; DisplayConfig and both
                        // parameter lists keep the previous configuration's content.
                        if (_selectedConfig != null)
                        {
                            var config = new DisplayConfigViewModel();

                            // Builds the parameter list from the stored ids in stored order,
                            // skipping ids that have no matching measure parameter.
                            DisplayConfigConverter.ToViewModel(_selectedConfig.Config.Data, config, _allParametersWithOutFilter);

                            DisplayConfig = config;

                            // The added list and DisplayConfig.Parameters are the same collection.
                            // Add, remove and move commands therefore edit DisplayConfig directly,
                            // and SaveCurrentConfig picks up their changes.
                            AddedParameters = DisplayConfig.Parameters;

                            // Emptied in place rather than replaced, so AvailableParameters keeps
                            // returning the same instance without a change notification.
                            _availableParameters.Clear();

                            // Доступные параметры те которые еще не в конфигурации
                            foreach (var item in _allParametersWithOutFilter)
                            {
                                // Matching uses Address because this enumeration produced new
                                // objects. Example: with P1 to P4 known and P2 and P4 in the
                                // configuration, the available list becomes P1, P3 in core order.
                                if (!AddedParameters.Any(x => x.Address.Equals(item.Address)))
                                {
                                    _availableParameters.Add(item);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure can leave the lists partly rebuilt; the notifications below
                        // still run.
                        ShowError(ex.Message);
                    }

                    // IsConfigSelected is computed and Name has no notifying setter, so their
                    // changes must be raised here by hand.
                    RaisePropertyChanged(nameof(IsConfigSelected));
                    RaisePropertyChanged(nameof(NameSelectGroup));
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public bool IsConfigSelected
        {
            get
            {
                return _selectedConfig != null;
            }
        }

        public string Name
        {
            get; set;
        }


        public ObservableCollection<ParameterDisplayConfigViewModel> AddedParameters
        {
            get { return _addedParameters; }
            set { if (_addedParameters != value) { _addedParameters = value; RaisePropertyChanged(nameof(AddedParameters)); } }
        }

        public MenuItemViewModel Menu { get; }

        #region MoveUp/Down

        #region MoveUp

        public ICommand MoveUpParametersCommand
        {
            // Created on first read and cached; Ctrl+Up is handed to the command as its key
            // gesture.
            get { return _moveUpParametersCommand ?? (_moveUpParametersCommand = new UIRelayCommand(MoveUpParameters, CanMoveUpParameters, Key.Up, ModifierKeys.Control)); }
        }

        /// <summary>
        /// Any selected added parameter enables both move commands, even one already at the edge;
        /// the move methods then leave it in place.
        /// </summary>
        private bool CanMoveUpParameters()
        {
            return _addedParameters.Any(p => p.IsSelected);
        }

        /// <summary>
        /// Walks the selected items from the top. The i-th selected item moves up one place only if
        /// its index exceeds i, so a selected block already at the top stays put and the order
        /// among selected items is kept.
        /// </summary>
        private void MoveUpParameters()
        {
            var selectedParameters = _addedParameters.Where(x => x.IsSelected).ToArray();
            for (int i = 0; i < selectedParameters.Length; i++)
            {
                int indexOfItemInRepository = _addedParameters.IndexOf(selectedParameters[i]);

                // Example: [A,B,C,D] with B and D selected. B is at 1, which is > 0, so it moves
                // to 0: [B,A,C,D]. D is at 3, which is > 1, so it moves to 2: [B,A,D,C].
                if (indexOfItemInRepository > i)
                {
                    _addedParameters.Move(indexOfItemInRepository, indexOfItemInRepository - 1);
                }
            }
        }

        #endregion

        #region MoveDown

        public ICommand MoveDownParametersCommand
        {
            get { return _moveDownParametersCommand ?? (_moveDownParametersCommand = new UIRelayCommand(MoveDownParameters, CanMoveDownParameters, Key.Down, ModifierKeys.Control)); }
        }

        private bool CanMoveDownParameters()
        {
            return CanMoveUpParameters();
        }

        /// <summary>
        /// Mirrors MoveUpParameters from the bottom. Selected items are taken in reverse, and the
        /// i-th from the end moves down only while its index is below Count-1-i.
        /// </summary>
        private void MoveDownParameters()
        {
            var selectedParameters = _addedParameters.Where(x => x.IsSelected).Reverse().ToArray();
            for (int i = 0; i < selectedParameters.Length; i++)
            {
                int indexOfItemInRepository = _addedParameters.IndexOf(selectedParameters[i]);

                // Example: [A,B,C,D] with A and C selected. C is at 2, which is < 3, so it moves
                // to 3: [A,B,D,C]. A is at 0, which is < 2, so it moves to 1: [B,A,D,C].
                if (_addedParameters.Count - 1 - i > indexOfItemInRepository)
                {
                    _addedParameters.Move(indexOfItemInRepository, indexOfItemInRepository + 1);
                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Команда для сохранения текущей конфигурации.
        /// </summary>
        public ICommand SaveCurrentConfigCommand
        {
            // Unlike the remove and export commands, this one is created without a can-execute
            // check.
            get { return _saveCurrentConfigCommand ?? (_saveCurrentConfigCommand = new UIRelayCommand(SaveCurrentConfig, Key.S, ModifierKeys.Control)); }
        }

        /// <summary>
        /// Команда для добавления новой конфигурации панели индикаций.
        /// </summary>
        public ICommand AddConfigCommand
        {
            get { return _addConfigCommand ?? (_addConfigCommand = new UIRelayCommand(AddConfig, Key.Insert)); }
        }

        /// <summary>
        /// Команда для удаления выбранной конфигурации панели индикации.
        /// </summary>
        public ICommand RemoveSelectedConfigCommand
        {
            get { return _removeSelectedConfigCommand ?? (_removeSelectedConfigCommand = new UIRelayCommand(RemoveSelectedConfig, CanRemoveSelectedConfig, Key.Delete)); }
        }

        /// <summary>
        /// Команда для сохранения выбранной конфигурации панели индикации в файл.
        /// </summary>
        public ICommand ExportConfigCommand
        {
            get { return _exportConfigCommand ?? (_exportConfigCommand = new UIRelayCommand(ExportConfig, CanExportConfig, Key.E, ModifierKeys.Control)); }
        }

        /// <summary>
        /// Команда для загрузки конфигурации панели индикации из файла.
        /// </summary>
        public ICommand ImportConfigCommand
        {
            get { return _importConfigCommand ?? (_importConfigCommand = new UIRelayCommand(ImportConfig, Key.I, ModifierKeys.Control)); }
        }

        #region Move

        /// <summary>
        /// Команда для удаления показателя их конфигурации.
        /// </summary>
        public ICommand RemoveParametersCommand
        {
            get { return _removeParametersCommand ?? (_removeParametersCommand = new UIRelayCommand(RemoveParameters, CanRemoveParameters, Key.Delete)); }
        }

        /// <summary>
        /// Команда для добавления показателей в конфигурацию.
        /// </summary>
        public ICommand AddParametersCommand
        {
            get { return _addParametersCommand ?? (_addParametersCommand = new UIRelayCommand(AddParameters, CanAddParameters, Key.Insert)); }
        }

        #endregion

        public ObservableCollection<ParameterDisplayConfigViewModel> AvailableParameters
        {
            get { return _availableParameters; }
            set { if (_availableParameters != value) { _availableParameters = value; RaisePropertyChanged(nameof(AvailableParameters)); } }
        }

        #region Command methods

        private bool CanRemoveParameters()
        {
            return _addedParameters.Any(p => p.IsSelected);
        }

        /// <summary>
        /// Iterates a ToArray snapshot because the loop changes _addedParameters. Removed items are
        /// appended to the end of the available list, not returned to their former place.
        /// </summary>
        private void RemoveParameters()
        {
            foreach (var parameterInConfig in _addedParameters.Where(x => x.IsSelected).ToArray())
            {
                _availableParameters.Add(parameterInConfig);
                _addedParameters.Remove(parameterInConfig);
            }

            // Raised by hand because the count text depends on _addedParameters.Count.
            RaisePropertyChanged(nameof(NameSelectGroup));
        }

        /// <summary>
        /// Loads a configuration from the chosen file into a new core entry and selects it. Any
        /// failure, including a read or parse error, is shown with the import-failed prefix.
        /// </summary>
        private void ImportConfig()
        {
            try
            {
                var result = OpenFileDialogService(Valnevia.Swift.Strings.Properties.Resources.DisplayConfigFilesFilters, true, true);

                if (!result.Confirmed)
                {
                    return;
                }

                using (var stream = new FileStream(result.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var configGrid = ConfigDisplay.LoadFrom(stream);

                    // The new entry is created only after LoadFrom succeeds, so an unreadable file
                    // adds nothing to the core.
                    var newConfig = _core.AddConfigsDispaly();
                    newConfig.Data = configGrid;

                    // Takes the last list entry, which is the new one only if the core's added
                    // event has already appended it. Selecting after Data is set lets the setter
                    // convert the imported ids.
                    SelectedConfig = DisplayConfigs.Last();
                }
            }
            catch (Exception e)
            {
                ShowError(string.Format("{0}: {1}", Valnevia.Swift.Strings.Properties.Resources.ImportDisplayConfigFailed, e.Message));
            }
        }

        private bool CanExportConfig()
        {
            return SelectedConfig != null;
        }

        /// <summary>
        /// Writes the working copy back after a Yes/No prompt that defaults to No.
        /// </summary>
        private void SaveCurrentConfig()
        {
            if (MessageBox(Valnevia.Swift.Strings.Properties.Resources.SaveUserChangesInDisplayConfigConfirmation, Common_Properties.Resources.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }

            try
            {
                // The name goes to the working copy, the stored entry, its current Data and the
                // list item. Data is then replaced by a model built from DisplayConfig, whose ids
                // follow the added list's order.
                DisplayConfig.Name = Name;
                _selectedConfig.Config.Name = Name;
                _selectedConfig.Config.Data.Name = Name;
                _selectedConfig.Config.Data = DisplayConfigConverter.ToModel(DisplayConfig);


                _selectedConfig.Name = Name;
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private bool CanRemoveSelectedConfig()
        {
            return SelectedConfig != null;
        }

        /// <summary>
        /// Adds an empty entry through the core and selects the last list entry, relying on the
        /// added event having appended it.
        /// </summary>
        private void AddConfig()
        {
            try
            {
                _core.AddConfigsDispaly();
                SelectedConfig = _displayConfigs.Last();
            }
            catch (Exception ex)
            {
                ShowError(string.Format("{0}: {1}", Valnevia.Swift.Strings.Properties.Resources.AddConfigDisplayFailed, ex.Message));
            }
        }

        /// <summary>
        /// The root item has an empty caption and holds one DisplayConfigMenuViewModel that
        /// receives both the core and this view model.
        /// </summary>
        private MenuItemViewModel CreateMenu()
        {
            var main = new MenuItemViewModel(string.Empty);

            main.Add(new DisplayConfigMenuViewModel(_core, this));

            return main;
        }

        private void RemoveSelectedConfig()
        {
            if (MessageBox(
                Valnevia.Swift.Strings.Properties.Resources.RemoveDisplayConfigConfirmation,
                Common_Properties.Resources.Confirmation,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            try
            {
                // The index is taken before the core call, because DisplayConfigsRemoved can
                // remove the item from the list during that call.
                var index = _displayConfigs.IndexOf(SelectedConfig);

                _core.RemoveConfigsDispaly(SelectedConfig.Config);

                // Example: with [X,Y,Z], removing Y (index 1) selects X at index 0, and removing X
                // (index 0) selects the new first item Y. If the list ends up empty, the selection
                // is not changed.
                if (_displayConfigs.Count > 0)
                {
                    if (index == 0)
                    {
                        SelectedConfig = _displayConfigs[0];
                    }
                    else
                    {
                        SelectedConfig = _displayConfigs[index - 1];
                    }
                }
            }
            catch (Exception ex)
            {
                ShowError(string.Format("{0}: {1}", Valnevia.Swift.Strings.Properties.Resources.RemoveConfigDisplayFailed, ex.Message));
            }
        }

        /// <summary>
        /// Rechecks the selection itself before showing a save dialog that suggests the entry's
        /// name.
        /// </summary>
        private void ExportConfig()
        {
            try
            {
                if (!CanExportConfig())
                {
                    return;
                }

                var result = SaveFileDialogService(
                    Valnevia.Swift.Strings.Properties.Resources.DisplayConfigFilesFilters,
                    false,
                    true, _selectedConfig.Name);

                if (!result.Confirmed)
                {
                    return;
                }

                // FileMode.Create overwrites an existing file. The stored Data is written, not
                // unsaved edits in the working lists.
                using (var stream = new FileStream(result.FileName, FileMode.Create, FileAccess.Write))
                {
                    _selectedConfig.Config.Data.SaveTo(stream);
                }
            }
            catch (Exception ex)
            {
                ShowError(string.Format("{0}: {1}", Valnevia.Swift.Strings.Properties.Resources.ExportDisplayConfigFailed, ex.Message));
            }
        }

        private bool CanAddParameters()
        {
            return _availableParameters.Any(p => p.IsSelected);
        }

        /// <summary>
        /// Same pattern as RemoveParameters in the other direction: selected available items are
        /// appended to the end of the added list, and so to DisplayConfig.Parameters.
        /// </summary>
        private void AddParameters()
        {
            foreach (var parameterInRepository in _availableParameters.Where(x => x.IsSelected).ToArray())
            {
                _addedParameters.Add(parameterInRepository);
                _availableParameters.Remove(parameterInRepository);
            }

            RaisePropertyChanged(nameof(NameSelectGroup));
        }

        #endregion

        #endregion

        #region EventHandlers

        /// <summary>
        /// New entries are appended, so Last() in AddConfig and ImportConfig picks the newest one.
        /// </summary>
        private void DisplayConfigsAdded(object sender, TypedEventArgs<ConfigsDisplay> e)
        {
            _displayConfigs.Add(new DisplayConfigItemViewModel(e.Source));
            RaisePropertyChanged(nameof(IsRepositoryEmpty));
        }

        private void DisplayConfigsRemoved(object sender, TypedEventArgs<ConfigsDisplay> e)
        {
            // Finds the list item whose Config is == to the event source. An unknown source leaves
            // the list unchanged but still raises IsRepositoryEmpty.
            var item = _displayConfigs.FirstOrDefault(c => c.Config == e.Source);
            if (item != null)
            {
                _displayConfigs.Remove(item);
            }
            RaisePropertyChanged(nameof(IsRepositoryEmpty));
        }

        public bool IsRepositoryEmpty
        {
            get { return _displayConfigs.Count == 0; }
        }


        #endregion EventHandlers
    }
}
