using System.Diagnostics.Contracts;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    ///     Расширения для работы с реле.
    /// </summary>
    public static class RelayExtentions
    {
        /// <summary>
        ///     Управляемый режим релейной автоматики (РЭА).
        /// </summary>
        public const RelayMode PPRelayControlMode = RelayMode.ND;

        /// <summary>
        ///     Неуправляемый режим релейной автоматики (РЭА).
        /// </summary>
        public const RelayMode RRERelayControlMode = RelayMode.ACD;

        /// <summary>
        /// Неуправляемый режим без управления реле кнопкой.
        /// </summary>
        public const RelayMode RRERelayWithoutLocalControl = RelayMode.AD;

        /// <summary>
        /// Возвращает информацию о режиме работы реле.
        /// </summary>
        /// <param name="mode">Исходный режим работы реле.</param>
        /// <returns>Информация о режиме работы реле.</returns>
        public static RelayModeInfo Info(this RelayMode mode)
        {
            // Undefined has no table entry and gets an all-false info.
            if (mode == RelayMode.Undefined)
                return new RelayModeInfo
                {
                    AutoReconnect = false,
                    ManualDisconnect = false,
                    ReconnectCommand = ReconnectMode.Undefined
                };

            // Any other mode indexes the table at mode − 1, so the table order must follow the
            // enum numbering. For example, (RelayMode)3 gives the third entry: no auto reconnect,
            // no manual disconnect, button reconnect. A value outside 1…6 throws
            // IndexOutOfRangeException.
            return RelayModes[((int)mode) - 1];
        }

        /// <summary>
        /// Возвращает режим реле по параметрам его работы.
        /// </summary>
        /// <param name="autoReconnect">Необходимость автоподключения.</param>
        /// <param name="manualDisconnect">Реагирует на кнопку.</param>
        /// <param name="reconnectMode">Режим подключения.</param>
        /// <returns>Режим реле.</returns>
        public static RelayMode GetRelayMode(bool autoReconnect, bool manualDisconnect, ReconnectMode reconnectMode)
        {
            // Starts at 1 to mirror the mode − 1 indexing in Info. All six entries differ, so at
            // most one can match, and no match gives Undefined.
            int i = 1;
            foreach (var info in RelayModes)
            {
                if (info.AutoReconnect == autoReconnect && info.ManualDisconnect == manualDisconnect &&
                    info.ReconnectCommand == reconnectMode)
                    return (RelayMode)i;

                i++;
            }

            return RelayMode.Undefined;
        }

        /// <summary>
        /// Возвращает режим отключения реле, необходимый для данного режима.
        /// </summary>
        /// <param name="mode">Режим реле.</param>
        /// <returns>Режим отключения.</returns>
        public static ReconnectMode RequiredReconnectMode(this RelayMode mode)
        {
            // Every defined mode except ACD needs a button reconnect.
            return mode != RRERelayControlMode && mode != RelayMode.Undefined
                ? ReconnectMode.Button
                : ReconnectMode.Undefined;
        }

        /// <summary>
        /// Entry k describes RelayMode k + 1. Reordering entries changes what each mode means.
        /// </summary>
        private static readonly RelayModeInfo[] RelayModes = new[]
        {
            new RelayModeInfo
            {
                AutoReconnect = false,
                ManualDisconnect = true,
                ReconnectCommand = ReconnectMode.Button
            },
            new RelayModeInfo
            {
                AutoReconnect = false,
                ManualDisconnect = true,
                ReconnectCommand = ReconnectMode.Undefined
            },
            new RelayModeInfo
            {
                AutoReconnect = false,
                ManualDisconnect = false,
                ReconnectCommand = ReconnectMode.Button
            },
            new RelayModeInfo
            {
                AutoReconnect = false,
                ManualDisconnect = false,
                ReconnectCommand = ReconnectMode.Undefined
            },
            new RelayModeInfo
            {
                AutoReconnect = true,
                ManualDisconnect = true,
                ReconnectCommand = ReconnectMode.Button
            },
            new RelayModeInfo
            {
                AutoReconnect = true,
                ManualDisconnect = false,
                ReconnectCommand = ReconnectMode.Button
            }
        };
    }
}
