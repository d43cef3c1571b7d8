using Grid;
using Valnevia.Data;
using Valnevia.Data.Display;
using Valnevia.Data.Schedule.Relay;
using Valnevia.Data.Tariffs;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.Core.Config.PowerUser;
using Valnevia.Swift.Model.Core.Diagnostics;
using Valnevia.Swift.Model.Core.Subscribers;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Valnevia.Swift.Model.Core
{
	/// <summary>
	/// CoreApi
	/// </summary>
	public interface ISwiftCore
	{
		/// <summary>
		/// Events "ChannelAdded".
		/// </summary>
		event EventHandler<ChannelEventArgs> ChannelAdded;

		/// <summary>
		/// Event "ChannelRemoved".
		/// </summary>
		event EventHandler<ChannelEventArgs> ChannelRemoved;

		/// <summary>
		/// Event "DeviceAdded".
		/// </summary>
		event EventHandler<TypedEventArgs<Objects.Device>> DeviceAdded;

		/// <summary>
		/// Event "DeviceRemoved".
		/// </summary>
		event EventHandler<TypedEventArgs<Objects.Device>> DeviceRemoved;

		/// <summary>
		/// Event "TariffCalendarAdded".
		/// </summary>
		event EventHandler<TypedEventArgs<Objects.TariffCalendar>> TariffCalendarAdded;

		/// <summary>
		/// Event "TariffCalendarRemoved".
		/// </summary>
		event EventHandler<TypedEventArgs<Objects.TariffCalendar>> TariffCalendarRemoved;

		/// <summary>
		/// Event "DisplayConfigsAdded".
		/// </summary>
		event EventHandler<TypedEventArgs<Objects.Display.ConfigsDisplay>> DisplayConfigsAdded;

		/// <summary>
		/// Event "DisplayConfigsRemoved".
		/// </summary>
		event EventHandler<TypedEventArgs<Objects.Display.ConfigsDisplay>> DisplayConfigsRemoved;

		/// <summary>
		/// Event "ParameterChanged".
		/// </summary>
		event EventHandler<TypedEventArgs<Parameter>> ParameterChanged;

		/// <summary>
		/// Event "PropertyChanged".
		/// </summary>
		event EventHandler<TypedEventArgs<Property>> PropertyChanged;

		/// <summary>
		/// Получить список объектов, которые можно добавить в выбранный родительский объект.
		/// </summary>
		/// <param name="parent">Родительский объект</param>
		/// <returns>Коллекция объектов, которые можно добавить</returns>
		IEnumerable<IObjectDefinition> AvailableForAdd(Objects.BaseObject parent);

		/// <summary>
		/// Добавить канал связи.
		/// </summary>
		/// <param name="channelType">Тип канала связи.</param>
		/// <param name="properties">Свойства.</param>
		Objects.Channel AddChannel(IObjectDefinition channelType, IEnumerable<PropertyValue> properties);

		/// <summary>
		/// Создать устройство.
		/// </summary>
		/// <param name="channel">Родительский объект (канал связи).</param>
		/// <param name="deviceType">Тип устройства.</param>
		/// <param name="properties">Свойства.</param>
		Objects.Device AddDevice(Objects.Channel channel, IObjectDefinition deviceType, IEnumerable<PropertyValue> properties = null);

		/// <summary>
		/// Скопировать устройство.
		/// </summary>
		/// <param name="channel">Родительский объект (канал связи).</param>
		/// <param name="device">Копируемое устройство.</param>
		Objects.Device CopyDevice(Objects.Channel channel, Objects.Device device);

		/// <summary>
		/// Скопировать канал связи.
		/// </summary>
		/// <param name="channel">Копируемый канал связи.</param>
		Objects.Channel CopyChannel(Objects.Channel channel);

		/// <summary>
		/// Создать устройство.
		/// </summary>
		/// <param name="channel">Родительский объект (канал связи).</param>
		/// <param name="serialNumber">Серийный номер устройства.</param>
		/// <param name="deviceAddress">Адрес устройства.</param>
		Objects.Device AddDevice(Objects.Channel channel, string serialNumber, int deviceAddress);

		/// <summary>
		/// Получить шаблон канала связи для добавления.
		/// </summary>
		/// <param name="channelType">Тип канала.</param>
		Objects.Channel GetTemplateChannel(ChannelType channelType);

		/// <summary>
		/// Удалить канал связи (со всем содержимым).
		/// </summary>
		/// <param name="channel">Канал для удаления.</param>
		void RemoveChannel(Objects.Channel channel);

		/// <summary>
		/// Удалить устройство.
		/// </summary>
		void RemoveDevice(Objects.Device device);

		/// <summary>
		/// Сохранить файл адресного пространства.
		/// </summary>
		void Save();

		/// <summary>
		/// Сохранить как.
		/// </summary>
		///<param name="pathAddressSpace">Путь к address space</param>
		///<param name="pathSaveAddressSpace">Путь сохранения address space</param>
		void SaveAs(string pathAddressSpace, string pathSaveAddressSpace);

		/// <summary>
		/// Экспорт.
		/// </summary>
		///<param name="exportChannel">Перечисление каналов или устройств для экспорта</param>
		/// <param name="pathExport">Путь экспорта объектов</param>
		/// <param name="modelChannels">Коллекция объектов</param>
		/// <param name="progress">Прогресс</param>
		/// <param name="token">Токен</param>
		void ExportObjects(bool exportChannel, string pathExport, IEnumerable<ModelChannel> modelChannels, IProgress<double> progress, CancellationToken token);

		/// <summary>
		/// Импорт.
		/// </summary>
		/// <param name="importChannel">импорт каналов или устройств</param>
		/// <param name="pathImport">Путь экспорта объектов</param>
		/// <param name="progress">Прогресс</param>
		/// <param name="token">Токен</param>
		/// <param name="channel">канал, если импортируем только устройства</param>
		void ImportObjects(bool importChannel, string pathImport, IProgress<double> progress, CancellationToken token, Objects.Channel channel = null);

		/// <summary>
		/// Получить шаблон устройства для добавления.
		/// </summary>
		/// <param name="deviceType">Тип устройства.</param>
		Objects.Device GetTemplateDevice(DeviceType deviceType);

		/// <summary>
		/// Создать экземпляр объекта.
		/// </summary>
		/// <param name="type">Тип объекта.</param>
		/// <returns>Созданный экземпляр объекта.</returns>
		IObjectBase CreateInstance(ObjectConsts type);

		/// <summary>
		/// Синхронизация времени.
		/// </summary>
		/// <param name="device">Устройство</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand SynchronizeTime(Objects.Device device, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Включить реле при превышении задержки.
		/// </summary>
		/// <param name="relay">Реле</param>
		/// <param name="forceConnect">Принудительное подключение</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand ReconnectRelay(RelayModule relay, bool forceConnect, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Выключение реле.
		/// </summary>
		/// <param name="relay">Реле.</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand DisconnectRelay(RelayModule relay, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Установка времени.
		/// </summary>
		/// <param name="device">Устройство.</param>
		/// <param name="time">Отключить автокоррекцию до момента времени(null - до настройки времени устройства из пк)</param>
		/// <param name="commandStateHandler">Обработчик состояния команды.</param>
		/// <returns>Обертка над командой.</returns>
		ISwiftCommand SetTime(Objects.Device device, DateTime? time, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Очистка профилей
		/// </summary>
		/// <param name="device">Устройство</param>
		/// <param name="profiles">Список профилей для очистки</param>
		/// <param name="commandStateHandler">Обработчик состояния команды.</param>
		/// <returns>Обертка над командой.</returns>
		ISwiftCommand CleanProfiles(Objects.Device device, IEnumerable<ParameterAddress> profiles, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Чтение значения параметра.
		/// </summary>
		/// <param name="device">Устройство</param>
		/// <param name="parameters">Читаемые параметры</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand ReadParameters(Objects.Device device, IEnumerable<ParameterAddress> parameters, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Чтение значений профиля за период.
		/// </summary>
		/// <param name="device">Устойство</param>
		/// <param name="parameters">Список читаемых параметров</param>
		/// <param name="from">Период чтения</param>
		/// <param name="to">Период чтения</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand ReadSelective(Objects.Device device, IEnumerable<ParameterAddress> parameters,
			DateTime from, DateTime to, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Запись значения параметра.
		/// </summary>
		/// <param name="device">Устройство</param>
		/// <param name="parameters">Записываемые параметры</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand WriteParameters(Objects.Device device, IEnumerable<ParameterAddress> parameters, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Получить все типы параметров устройств
		/// </summary>
		IEnumerable<MeasureParameter> GetAllMeasureParameters();

		/// <summary>
		/// Обновить прошивку устройства.
		/// </summary>
		/// <param name="device">Устройство для обновления прошивки.</param>
		/// <param name="firmware">Файл прошивки.</param>
		/// <param name="module">Модуль прошивки</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand UpdateFirmware(Objects.Device device, byte[] firmware, Module module, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Перезагрузка устройства.
		/// </summary>
		/// <param name="device">Устройство которое нужно перезагрузить.</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand RestartDevice(Objects.Device device, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Сброс устройства на заводские настройки.
		/// </summary>
		/// <param name="device">Устройство для сброса</param>
		/// <param name="config">Конфигурация сброса</param>
		/// <param name="commandStateHandler">Обработчик состояния команды</param>
		/// <returns>Обертка над командой</returns>
		ISwiftCommand ResetToFactorySettings(Objects.Device device, ResetToFactorySettingsConfig config, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Очистка энергии.
		/// </summary>
		/// <param name="device">Устройство</param>
		/// <param name="commandStateHandler">Оработчик состояния команды</param>
		/// <returns></returns>
		ISwiftCommand CleanEnergy(Objects.Device device, Action<ISwiftCommand> commandStateHandler);

		/// <summary>
		/// Инициализация УСПД.
		/// </summary>
		/// <param name="device">Устройство</param>
		/// <param name="stateHandler">Обработчик состояний</param>
		/// <returns></returns>
		ISwiftCommand InitUspd(Objects.Device device, Action<ISwiftCommand> stateHandler);

		/// <summary>
		/// Остановить выполнение команды.
		/// </summary>
		/// <param name="command">Обертка над командой.</param>
		void Cancel(ISwiftCommand command);

		/// <summary>
		/// Выключение SwiftCore.
		/// </summary>
		void Shutdown();

		/// <summary>
		/// Создать календарь тарифов
		/// </summary>
		/// <returns></returns>
		Objects.TariffCalendar AddTariffCalendar();

		/// <summary>
		/// Создать календарь тарифов на основе поставляемого календаря
		/// </summary>
		/// <returns></returns>
		Objects.TariffCalendar AddTariffCalendar(Valnevia.Data.Tariffs.TariffCalendar calendarData);

		/// <summary>
		/// Создать конфигурацию дисплея
		/// </summary>
		/// <returns></returns>
		Objects.Display.ConfigsDisplay AddConfigsDispaly();

		/// <summary>
		/// Создать конфигурацию дисплея на основе данных
		/// </summary>
		/// <returns></returns>
		Objects.Display.ConfigsDisplay AddConfigsDispaly(Valnevia.Data.Display.ConfigDisplay config);

		/// <summary>
		/// Удалить календарь
		/// </summary>
		/// <param name="calendar">календарь для удаления</param>
		void RemoveTariffCalendar(Objects.TariffCalendar calendar);

		/// <summary>
		/// Удалить конфигурацию дисплея
		/// </summary>
		void RemoveConfigsDispaly(Objects.Display.ConfigsDisplay config);

		/// <summary>
		/// Поиск календаря по расписаниям
		/// </summary>
		Objects.TariffCalendar FindTariffCalendar(byte[] dayProfile, byte[] weekProfile, byte[] seasonProfile);

		/// <summary>
		/// Поиск конфигурации дисплея по массиву баитов конфигурации
		/// </summary>
		/// <param name="config">конфигурация дисплея</param>
		/// <param name="device">Устройство (VALNEVIA-K)</param>
		/// <returns></returns>
		Objects.Display.ConfigsDisplay FindConfigsDisplay(byte[] config, Objects.Device device);

		/// <summary>
		/// Изменить приоритет устройства
		/// </summary>
		/// <param name="device">устройство</param>
		void IncreaseDevicePriority(Objects.Device device);

		/// <summary>
		/// Словарь проекта
		/// </summary>
		IDictionary Dictionary { get; }

		/// <summary>
		/// Список доступных каналов.
		/// </summary>
		IEnumerable<Objects.Channel> Channels { get; }

		/// <summary>
		/// Tariff calendars known to the core; additions and removals raise TariffCalendarAdded and
		/// TariffCalendarRemoved.
		/// </summary>
		IEnumerable<Objects.TariffCalendar> TariffCalendars { get; }

		/// <summary>
		/// Display configurations known to the core; changes raise DisplayConfigsAdded and
		/// DisplayConfigsRemoved.
		/// </summary>
		IEnumerable<Objects.Display.ConfigsDisplay> DisplayConfigs { get; }

		/// <summary>
		/// Сервис диагностики.
		/// </summary>
		IDiagnosticsService Diagnostics { get; }

		/// <summary>
		/// Сервис управления годовыми расписаниями.
		/// </summary>
		IYearScheduleManager YearScheduleManager { get; }

		/// <summary>
		/// Сервис работы с пользовательскими профилями.
		/// </summary>
		IProfilesManager PowerUserProfiles { get; }

		/// <summary>
		/// Находится ли устройство в режиме дистанционного подключения.
		/// </summary>
		bool RemoteConnection { get; }

		/// <summary>
		/// Сервис для экспорта данных.
		/// </summary>
		ISwiftExport Exports{ get; }

		/// <summary>
		/// Список подписчиков.
		/// </summary>
		ISubscribers Subscribers { get; }
	}

	/// <summary>
	/// Internal hook through which model objects ask the core to raise ParameterChanged and
	/// PropertyChanged on the public interface.
	/// </summary>
	internal interface ISwiftCoreUtils
	{
		/// <summary>
		/// Сообщить об изменении значения параметра.
		/// </summary>
		/// <param name="parameter">Параметр.</param>
		void NotifyParameterChanged(Parameter parameter);

		/// <summary>
		/// Сообщить об изменении значения свойства.
		/// </summary>
		/// <param name="property">Свойство.</param>
		void NotifyPropertyChanged(Property property);
	}
}
