using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using System;

namespace Valnevia.Swift.Model.Core.Commands.Results
{
    /// <summary>
    /// Результат выполнения команды getSelective параметра
    /// </summary>
    internal class ParameterSelectiveGetResult
    {
        /// <summary>
        /// Значение
        /// </summary>
        public readonly Table Value;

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
        /// Success result: Value and Address must be non-null, ErrorCode is 0 and ErrorMessage is
        /// empty, so callers can test ErrorCode == 0 for success. The timestamp is stored with its
        /// Kind unchanged.
        /// </summary>
        public ParameterSelectiveGetResult(Table value, ParameterAddress address, DateTime timestamp)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ErrorCode = 0;
            ErrorMessage = string.Empty;
            Timestamp = timestamp;
        }

        /// <summary>
        /// Failure result: Value stays null, so check ErrorCode before touching Value. The
        /// timestamp is the moment the result was built, in UTC, not a device time.
        /// </summary>
        public ParameterSelectiveGetResult(ParameterAddress address, int errorCode, string errorMessage)
        {
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            Timestamp = DateTime.UtcNow;
        }
    }
}
