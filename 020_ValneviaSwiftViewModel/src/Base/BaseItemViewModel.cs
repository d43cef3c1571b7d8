using Common.Strings.Properties;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using System;
using System.Windows.Input;

namespace Valnevia.Swift.ViewModel.Base
{
    /// <summary>
    /// Базовое представление объекта, от которого наследуют представления основных объектов
    /// </summary>
    public class BaseItemViewModel : BaseLoading
    {
        /// <summary>
        /// Связанное устройство
        /// </summary>
        protected BaseObject _object;
        #region Сервисные команды
        /// <summary>
        /// Подсветка объекта
        /// </summary>
        private ICommand _hoverBaseCommand;
        #endregion
        /// <summary>
        /// Действие, вызываемое при помещении курсора мыши над объектом
        /// </summary>
        private Action<BaseObject, bool> _onObjectHovered;
        private bool _isVisible;
        private bool _isExpanded;
        private bool _isExpandedBySearch;

        public BaseItemViewModel(BaseObject obj, Action<BaseObject, bool> onObjectHovered)
        {
            // Subscribes to name changes and never unsubscribes, so the model keeps this view
            // model alive while it exists.
            _object = obj ?? throw new ArgumentNullException(nameof(obj));
            _object.NameChanged += OnSourceNameChanged;
            _isVisible = true;
            _onObjectHovered = onObjectHovered ?? throw new ArgumentNullException(nameof(onObjectHovered));
        }

        /// <summary>
        /// Локальный номер объекта
        /// </summary>
        public virtual string Name
        {
            get { return _object.Name; }
            set
            {
                _object.Name = value;
                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(ShowName));
            }
        }

        /// <summary>
        /// Сообщение для пользователя, всплывающее при наведении курсора мыши на устройство
        /// </summary>
        public string Tooltip => $"{Resources.Number} {_object.Number}";

        /// <summary>
        /// Показать локальный номер объекта
        /// </summary>
        public bool ShowName
        {
            get
            {
                return !string.IsNullOrEmpty(Name);
            }
        }

        /// <summary>
        /// Префикс объекта
        /// </summary>
        public virtual string NamePrefix => string.Empty;

        /// <summary>
        /// Постфикс объекта
        /// </summary>
        public virtual string NamePostfix => string.Empty;

        /// <summary>
        /// Полное наименование объекта
        /// </summary>
        public virtual string FullName => $"{Name} {NamePostfix}";

        #region Свойства для View
        /// <summary>
        /// Является ли объект выделенным
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Видимость объекта
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// Раскрыты ли подчиненные объекты
        /// </summary>
        public bool IsExpanded
        {
            // Expansion forced by search and expansion set by the user are stored apart, so
            // clearing the search flag brings back the user's own state.
            get => IsExpandedBySearch || _isExpanded;
            set
            {
                if (IsExpanded == value)
                {
                    return;
                }
                // Any explicit change by the user drops the search override, so collapsing stays
                // collapsed even while a search is active.
                _isExpanded = value;
                IsExpandedBySearch = false;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        internal bool IsExpandedBySearch
        {
            get => _isExpandedBySearch;
            set
            {
                if (_isExpandedBySearch == value)
                {
                    return;
                }
                _isExpandedBySearch = value;
                RaisePropertyChanged(nameof(IsExpandedBySearch));
                // IsExpanded is derived from this flag, so the view has to be notified of both
                // properties.
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        #endregion
        #region Команды
        /// <summary>
        /// Команда подсветки объекта при наведении курсора мыши
        /// </summary>
        public ICommand HoverBaseCommand
        {
            // Created once on first use; the bool parameter is true when the cursor enters and
            // false when it leaves.
            get { return _hoverBaseCommand ?? (_hoverBaseCommand = new RelayCommand<bool>(HoverBase)); }
        }

        #endregion

        /// <summary>
        /// Получить связанную модель данных
        /// </summary>
        /// <returns>Связанный объект</returns>
        internal BaseObject GetObject()
        {
            return _object;
        }

        /// <summary>
        /// Подсветить устройство
        /// </summary>
        /// <param name="isEnter">Состояние подсветки</param>
        private void HoverBase(bool isEnter)
        {
            _onObjectHovered.Invoke(_object, isEnter);
        }

        /// <summary>
        /// Реакция на изменение имени объекта
        /// (используем для информирования view)
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы сообщения</param>
        void OnSourceNameChanged(object sender, TypedEventArgs<BaseObject> e)
        {
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(ShowName));
        }
    }
}
