using Valnevia.Hawk.Properties;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Расширяющие методы для <see cref="AccessLevel" />
/// </summary>
internal static class AccessLevelExtensions
{
    /// <summary>
    /// Получить адрес клиента для подключения
    /// </summary>
    /// <param name="accessLevel"></param>
    /// <param name="valneviaSpecific">
    /// Признак использования значений адресов для счётчиков производителя.
    /// Значения для счётчиков производителя, по каким то причинам отличаются от указанных в СПОДЭС.
    /// </param>
    /// <returns></returns>
    public static short ToClientAddress(this AccessLevel accessLevel, bool valneviaSpecific = false)
    {
        // With the manufacturer flag, Reader and Configurator get their own client addresses while
        // Guest keeps 16 in both tables.
        if (valneviaSpecific)
        {
            return accessLevel switch
            {
                AccessLevel.Guest => 16,
                AccessLevel.Reader => 101,
                AccessLevel.Configurator => 100,
                _ => throw new SpodesException(string.Format(Resources.UnsupportedAccessLevel, accessLevel)),
            };
        }

        // Any level outside Guest, Reader and Configurator throws rather than falling back to a
        // default address.
        return accessLevel switch
        {
            AccessLevel.Guest => 16,
            AccessLevel.Reader => 32,
            AccessLevel.Configurator => 48,
            _ => throw new SpodesException(string.Format(Resources.UnsupportedAccessLevel, accessLevel)),
        };
    }

    /// <summary>
    /// Получить серверный адрес для подключения
    /// </summary>
    /// <param name="accessLevel"></param>
    /// <param name="valneviaSpecific">
    /// Признак использования значений адресов для счётчиков производителя.
    /// Значения для счётчиков производителя, по каким то причинам отличаются от указанных в СПОДЭС.
    /// </param>
    /// <returns></returns>
    public static short ToServerAddress(this AccessLevel accessLevel, bool valneviaSpecific = false)
    {
        // Under the manufacturer flag the server address depends on the access level; otherwise
        // every supported level maps to 1.
        if (valneviaSpecific)
        {
            return accessLevel switch
            {
                AccessLevel.Guest => 16,
                AccessLevel.Reader => 103,
                AccessLevel.Configurator => 1,
                _ => throw new SpodesException(string.Format(Resources.UnsupportedAccessLevel, accessLevel)),
            };
        }

        return accessLevel switch
        {
            AccessLevel.Guest => 1,
            AccessLevel.Reader => 1,
            AccessLevel.Configurator => 1,
            _ => throw new SpodesException(string.Format(Resources.UnsupportedAccessLevel, accessLevel)),
        };
    }
}
