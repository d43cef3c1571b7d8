namespace Valnevia.Hawk;

using System.Threading.Tasks;


/// <summary>
/// Фабрика драйверов
/// </summary>
public interface IDeviceDriverFactory : IAsyncDisposable {
    /// <summary>
    /// Descriptor of the drivers this factory produces.
    /// </summary>
    DriverDescriptor Descriptor { get; }

    /// <summary>
    /// Device types this factory can build drivers for; CreateDriverAsync takes one of them as
    /// deviceType.
    /// </summary>
    SupportedDevice[] SupportedDevices { get; }


    /// <summary>
    /// Capability flags a caller can check before invoking optional operations.
    /// </summary>
    DriverCaps Caps { get; }


    /// <summary>
    /// Создает драйвер
    /// </summary>
    /// <param name="name">Имя, идентифицирующее драйвер</param>
    /// <param name="deviceType">Тип устройства (подключенного к маршруту)</param>
    /// <param name="route">Подключенный маршрут</param>
    /// <param name="cancellation">Токен отмены операции</param>
    ValueTask<IDeviceDriver> CreateDriverAsync(string name, DeviceType deviceType, ConnectedRoute route, CancellationToken cancellation);
}
