namespace Valnevia.Hawk.Protocols.Spodes
{
#pragma warning disable 1591
	/// <summary>
	/// Типы классов объектов
	/// </summary>
	public enum SpodesClass : byte
    {
        /// <summary>
        /// The values are the class ids sent in requests, and ReadRequest takes this type for its
        /// class argument. Being byte-backed, an id above 255 cannot be represented. The gaps are
        /// ids this library does not name.
        /// </summary>
        Data = 0x01, // объект, содержащий атрибуты интерфейса obsg
        Register = 0x03, // объект регистра
        ExtendedRegister = 0x04, // объект расширенного регистра
        DemandRegister = 0x05, // объект регистра с запросом
        GenericProfile = 0x07, // объект профиля нагрузки
        Clock = 0x08, // объект часов реального времени
        SpecialDaysTable = 0x0B, // объект таблицы спец. дней
        AssociationLN = 0x0F, // объект ассоциации пользователя
        ImageTransfer = 0x12, // объект передачи блоков
        ActivityCalendar = 0x14, // объект календаря тарифного плана
        RegisterMonitorAndAlarmMonitor = 0x15, // объект монитора регистра и монитора аварии
        SingleActionSchedule = 0x16, // объект расписания действий
        IECHDLCSetup = 0x17, // объект конфигурации порта связи с сопрягаемым оборудованием
        PushSetup = 0x28, // объект инициативной передачи данных
        SecuritySetup = 0x40, // объект безопасности
        DisconnectControl = 0x46, // объект ключа управления
        ProfileGeneric = GenericProfile,
    }
#pragma warning restore 1591
}
