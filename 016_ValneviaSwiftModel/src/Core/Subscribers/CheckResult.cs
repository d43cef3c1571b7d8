using System;

namespace Valnevia.Swift.Model.Core.Subscribers
{
    /// <summary>
    /// Результат проверки.
    /// </summary>
    [Flags]
    public enum CheckResult
    {
        /// <summary>
        /// Все в порядке.
        /// </summary>
        Ok = 0,
        /// <summary>
        /// В коммуникаторе нет информации о нем в канале PLC.
        /// </summary>
        NoInPlc = 1 << 0,
        /// <summary>
        /// В коммуникаторе нет информации о нем в канале зигби.
        /// </summary>
        NoInZigBee = 1 << 1,
        /// <summary>
        /// В коммуникаторе неизвестный ключ шифрования канала PLC.
        /// </summary>
        UnknownPlcKey = 1 << 2,
        /// <summary>
        /// В коммуникаторе неизвестный ключ шифрования канала зигби.
        /// </summary>
        UnknownZigBeeKey = 1 << 3,
        /// <summary>
        /// Повторяющийся адрес со штатным устройством в канале PLC.
        /// </summary>
        InOtherPlc = 1 << 4,
        /// <summary>
        /// Повторяющийся адрес со штатным устройством в канале зигби.
        /// </summary>
        InOtherZigBee = 1 << 5,
        /// <summary>
        /// Повторяющийся ключ шифрования в канале PLC.
        /// </summary>
        OtherPlcKey = 1 << 6,
        /// <summary>
        /// Повторяющийся ключ шифрования в канале зигби.
        /// </summary>
        OtherZigBeeKey = 1 << 7,
        /// <summary>
        /// Повторяющися адрес устройства зигби.
        /// </summary>
        OtherZigBeeChannel = 1 << 8,
        /// <summary>
        /// Устройство зигби не найдено.
        /// </summary>
        UnknownZigBeeChannel = 1 << 9,
    }
}
