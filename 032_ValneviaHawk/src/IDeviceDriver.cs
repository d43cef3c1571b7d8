using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Устройство сбора данных с поддержкой протокола обмена.<br/>
/// Драйвер является elementary компонентом для реализации более сложных и производительных сценариев обмена с устройством.<br/>
/// Попобные компоненты включают белую бизнес-логику по логическому опросу и устойчивость к сбоям коммуникационного оборудования.<br/>
/// Для транспортного уровня используется IConnection, принимающий/отдающий массивы байтов. Сборка и разбор запросов и ответов возложен на отдельный DeviceDriver.
/// </summary>
/// <remarks>Не knolledge об способе передачи запросов и ответов</remarks>
public interface IDeviceDriver : IAsyncDisposable
{
    /// <summary>
    /// Name given to the driver when it was created through IDeviceDriverFactory.CreateDriverAsync.
    /// </summary>
    string Name { get; }


    /// <summary>
    /// Чтение класса наследованного от IDeviceInfoData. Класс содержит общую информацию об устройстве.
    /// </summary>
    Task<DeviceInfoResult> ReadDeviceInfoAsync(CancellationToken cancellation);

    /// <summary>
    /// Чтение серийного номера устройства.
    /// </summary>
    Task<SerialReadResult> ReadSerialNumberAsync(CancellationToken cancellation);
}
