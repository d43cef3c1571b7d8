using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Tariffs
{
    /// <summary>
    /// Здесь и далее реализация по описанию из:
    /// 912.00894.21111 33 Техническое задание на разработку программных средств. 
    /// Комплект интеллектуальный многофункциональный электромеханических счетчиков.
    /// 2020.Версия 0.8RC и выше.
    /// </summary>
    public class Tariffs : BaseObject
    {
        /// <summary>
        /// Both tariffs read from the same property dictionary, so it must hold the keys needed by
        /// the active and the passive calendar.
        /// </summary>
        internal Tariffs(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.DeviceObject)
        {
            ActiveTariff = AddChild(new ActiveCalendar(device, properties));
            PassiveTariff = AddChild(new PassiveCalendar(device, properties));
        }

        /// <summary>
        /// Active tariff object.
        /// </summary>
        public ActiveCalendar ActiveTariff { get; }

        /// <summary>
        /// Passive tariff object.
        /// </summary>
        public PassiveCalendar PassiveTariff { get; }
    }
}
