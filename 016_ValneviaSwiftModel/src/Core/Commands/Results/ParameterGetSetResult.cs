using Valnevia.Swift.Model.DLMS;
using System;

namespace Valnevia.Swift.Model.Core.Commands.Results
{
    /// <summary>
    /// Результат выполнения команды get/set параметра
    /// </summary>
    internal class ParameterGetSetResult
    {
        /// <summary>
        /// Значение
        /// </summary>
        public readonly string Value;

        /// <summary>
        /// Параметр
        /// </summary>
        public readonly ParameterAddress Address;

        /// <summary>
        /// Код ошибки
        /// </summary>
        public readonly int ErrorCode;

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public readonly string ErrorMessage;

        /// <summary>
        /// Временная метка
        /// </summary>
        /// <remarks>
        /// Используется только для профилей нагрузки.
        /// Для остальных параметров задание временной метки
        /// не предусматривается.
        /// </remarks>
        public readonly DateTime Timestamp;

        /// <summary>
        /// Success result: Value may be null, since only Address is checked. The timestamp keeps
        /// its ticks but is relabelled as UTC without conversion, so a local time passed in shifts
        /// by the local offset.
        /// </summary>
        public ParameterGetSetResult(string value, ParameterAddress address, DateTime timestamp)
        {
            Value = value;
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ErrorCode = 0;
            ErrorMessage = string.Empty;
            // Ticks are reused as is; no time zone conversion happens here.
            Timestamp = new DateTime(timestamp.Ticks, DateTimeKind.Utc);
        }

        /// <summary>
        /// Failure result: Value is empty rather than null, unlike the selective result, and
        /// Timestamp is the UTC creation time.
        /// </summary>
        public ParameterGetSetResult(ParameterAddress address, int errorCode, string errorMessage)
        {
            Value = string.Empty;
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            Timestamp = DateTime.UtcNow;
        }
    }
}
