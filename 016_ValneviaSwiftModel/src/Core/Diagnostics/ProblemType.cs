namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Типы проблем.
    /// </summary>
    public enum ProblemType
    {
        /// <summary>
        /// Значение не вписывается в диапазон.
        /// </summary>
        OutOfRange = 1,
        /// <summary>
        /// Есть совпадение значений во множестве объектов.
        /// </summary>
        SameValues = 2,
        /// <summary>
        /// Неправильное значение.
        /// </summary>
        WrongValue = 3,
        /// <summary>
        /// Значение должно быть задано.
        /// </summary>
        ValueMustBeSet = 4,
        /// <summary>
        /// Превышено допустимое количество элеменов.
        /// </summary>
        ExceededNumberOfDevices = 5,
        /// <summary>
        /// Длина значения меньше необходимого.
        /// </summary>
        ValueIsTooShort = 6,
        /// <summary>
        /// Длина значения больше необходимого.
        /// </summary>
        ValueIsTooLong = 7,
        /// <summary>
        /// В канале у устройств выставлены разные значения параметра.
        /// </summary>
        ValueIsNotSameInChannel = 8,
        /// <summary>
        /// Сконфигурирован тайм-аут ниже требуемого.
        /// </summary>
        ValueIsLessThanRecommended = 9,
        /// <summary>
        /// Канал PLC выключен в настройках.
        /// </summary>
        PlcIsDisabled = 10,
        /// <summary>
        /// Канал ZigBee выключен в настройках.
        /// </summary>
        ZigBeeIsDisabled = 11,
        /// <summary>
        /// Значение не рекомендовано.
        /// </summary>
        ValueIsNotRecommended = 12,
        /// <summary>
        /// В фазных профилях указан разный интервал интегрирования.        
        /// </summary>
        DifferentIntegrationPeriodsInPhaseProfiles = 13,
        /// <summary>
        /// Несколько устройств имеют совпадающие адреса в канале PLC.
        /// </summary>
        NonUniqueAddressesInPlc = 14,
        /// <summary>
        /// Несколько устройств имеют совпадающие адреса в канале ZigBee.
        /// </summary>
        NonUniqueAddressesInZigBee = 15,
        /// <summary>
        /// Реле отключено в данном режиме.
        /// </summary>
        DisconnectedRelayInPPMode = 16
    }
}
