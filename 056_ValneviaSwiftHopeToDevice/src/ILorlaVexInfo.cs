namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Описывает устройство.
    /// </summary>
    public interface ILorlaVexInfo
    {
        /// <summary>
        /// True only for the shared fallback returned when a serial number is not recognised.
        /// </summary>
        bool IsDefault();

        /// <summary>
        /// Буквенное обозначения.
        /// </summary>
        string DeviceCode { get; }

        /// <summary>
        /// Код, связанный с первыми шестью цифрами серийного номера.
        /// </summary>
        int HopeCode { get; }

        /// <summary>
        /// Полное имя устройства.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Код устройства.
        /// </summary>
        int DeviceType { get; }

        /// <summary>
        /// Класс точности P.
        /// </summary>
        string AccuracyClassP { get; }

        /// <summary>
        /// Класс точности Q.
        /// </summary>
        string AccuracyClassQ { get; }

        /// <summary>
        /// Базовая сила тока.
        /// </summary>
        int AmperageBase { get; }

        /// <summary>
        /// Максимальная сила тока.
        /// </summary>
        int AmperageMax { get; }

        /// <summary>
        /// Номинальное напряжение.
        /// </summary>
        double RatedVoltage { get; }

        /// <summary>
        /// Имеется ли интерфейс RS485.
        /// </summary>
        bool HasRS485 { get; }

        /// <summary>
        /// Имеется ли вторичный интерфейс RS485.
        /// </summary>
        bool HasRS485Second { get; }

        /// <summary>
        /// Имеет ли устройство интерфейс PLC.
        /// </summary>
        bool HasPLC { get; }

        /// <summary>
        /// Имеет ли устройство модификацию PLC.
        /// </summary>
        bool HasPLCModification { get; }

        /// <summary>
        /// Имеет ли устройство модификацию G3 PLC.
        /// </summary>
        bool HasPLCG3 { get; }

        /// <summary>
        /// Имеет ли устройство интерфейс ZigBee Seay&Link.
        /// </summary>
        bool HasZibBeeSL { get; }

        /// <summary>
        /// Имеет ли устройство интерфейс CAN.
        /// </summary>
        bool HasCAN { get; }

        /// <summary>
        /// Имеет ли устройство интерфейс Ethernet.
        /// </summary>
        bool HasEthernet { get; }

        /// <summary>
        /// Имеет ли устройство интерфейс ZigBee.
        /// </summary>
        bool HasZigBee { get; }

        /// <summary>
        /// Имеет ли устройство интерфейс радио-канала.
        /// </summary>
        bool HasRadoInterface { get; }

        /// <summary>
        /// Имеет ли устройство встроенный модуль GSM.
        /// </summary>
        bool HasGSM { get; }

        /// <summary>
        /// Модификация реле.
        /// </summary>
        string Relays { get; }

        /// <summary>
        /// Число реле.
        /// </summary>
        int RelayCount { get; }

        /// <summary>
        /// Имеется ли импульсный вход.
        /// </summary>
        bool ImpulsInput { get; }

        /// <summary>
        /// Число тарифных зон.
        /// </summary>
        int TSCount { get; }

        /// <summary>
        /// Имеется ли индикатор нулевого тока.
        /// </summary>
        bool NeutralCurrentControl { get; }

        /// <summary>
        /// Имеется ли подсветка индикатора.
        /// </summary>
        bool IlluminationIndicator { get; }

        /// <summary>
        /// Имеется ли корпусная высота.
        /// </summary>
        bool EquipmentPlacement { get; }

        /// <summary>
        /// Имеется ли слот ZigBee / Seay&Link.
        /// </summary>
        bool SlotZigBee { get; }

        /// <summary>
        /// Имеется ли слот радио-канала.
        /// </summary>
        bool SlotRadio { get; }

        /// <summary>
        /// Имеется ли слот GSM.
        /// </summary>
        bool SlotGSM { get; }

        /// <summary>
        /// Возможный интерфейсы для связи.
        /// </summary>
        string LinkChannels { get; }

        /// <summary>
        /// Возможные протоколы обмена. Строка из нескольких букв. В некоторых случаях конкретные
        /// буквы указывают устройство, для которого будет использоваться опрос.
        /// </summary>
        string ExchangeProtocol { get; }

        /// <summary>
        /// Диапазон напряжения питания.
        /// </summary>
        string PowerSupplyVoltage { get; }

        /// <summary>
        /// Напряжения резервного питания (В).
        /// </summary>
        double BackupPower { get; }

        /// <summary>
        /// Наличие русского микропроцессора.
        /// </summary>
        bool HasRussianCPU { get; }
    }
}
