/*
 * Calls two SQL Server stored procedures directly, using the connection string in
 * MySettings.Instance. GetPinCodeAsync looks up the PIN and a row id for a meter serial.
 * RegisterBindingAsync records the meter-to-display binding for that id, together with the current
 * Windows user. Each call opens its own connection and reports coarse progress. Each also treats
 * an empty result set as the signal to read the @retval output parameter and turns its error codes
 * into HopeException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.Exceptions;
using NLog;

namespace Valnevia.Swift.RCD.BLE.Model.HopeSql
{
    /// <summary>
    /// Код, непосредственно обращающийся к СУБД
    /// </summary>
    public class HopeSql
    {
        /// <summary>
        /// These names must equal the procedure and parameter names in the database, since
        /// SqlCommand binds stored procedure parameters by name.
        /// </summary>
        private const string GetPinStoreProcName = "SpSelectPinFromSubbloks";
        private const string MeterSerialNumberVarName = "@Fullnomberch";
        private const string DpSerialNumberVarName = "@Fullnomberdisp";
        private const string SomeIdVarName = "@Sb_id";
        private const string UserDomainNameVarName = "@domain_login";
        private const string RegisterBindingProcName = "SPUpdateSubbloksForPinKodDispl";

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The first column of the first row is read as SomeId (an int) and the second column as
        /// the PIN text.
        /// </summary>
        public async Task<(uint Pin, int SomeId)> GetPinCodeAsync(string serialNumber,
            IProgress<MyProgress> progress,
            CancellationToken cancellationToken)
        {
            using var connection = new SqlConnection(MySettings.Instance.HopeSqlConnectionString);
            // Progress here runs from 0.00 to 0.03; RegisterBindingAsync reports 0.95 to 0.98.
            progress.Report(MyProgress.Of(CommandState.InQueue, 0.00d, "Подключение к СУБД"));
            await connection.OpenAsync(cancellationToken);
            progress.Report(MyProgress.Of(CommandState.InQueue, 0.01d, "Подключен к СУБД"));
            using var command = new SqlCommand(GetPinStoreProcName, connection);
            command.CommandType = System.Data.CommandType.StoredProcedure;
            command.Parameters.AddWithValue(MeterSerialNumberVarName, serialNumber);
            // @retval is the second parameter added, which is why the error path reads
            // Parameters[1].
            command.Parameters.Add("@retval", SqlDbType.Int).Direction = ParameterDirection.Output;
            progress.Report(MyProgress.Of(CommandState.InQueue, 0.02d, $"Запрашиваю PIN"));
            _logger.Trace($"Вызываю хранимую процедуру {GetPinStoreProcName}({MeterSerialNumberVarName}: {serialNumber})");
            using var reader = await command.ExecuteReaderAsync();
            if (reader.HasRows is false)
            {
                /* Результат:
                     0 – ошибок нет
                     -1 – задан неправильный серийный номер счётчика
                     -2 – нет БМ с PIN для указанного серийного номера
                 */
                reader.Close();
                // The output value is only filled in after the reader is closed, which is why
                // Close comes first.
                var result = (int) command.Parameters[1].Value;
                _logger.Trace($"Результат: ошибка {result}");
                // Every branch throws, so an empty result with @retval 0 also ends in the
                // unknown-error exception.
                switch (result)
                {
                    case -2:
                        throw new HopeException("Не найден PIN");
                    case -1:
                        throw new HopeException("Не найден счётчик");
                    default:
                        throw new HopeException($"Неизвеcтная ошибка {result}");
                }
            }

            progress.Report(MyProgress.Of(CommandState.InQueue, 0.03d, "PIN получен"));
            await reader.ReadAsync();
            var someId = reader.GetInt32(0);
            var pin = reader.GetString(1);
            _logger.Trace($"Результат: {reader.GetName(0)}:{someId}; {reader.GetName(1)}:{pin}");

            // Accepts only whole numbers from 0 to 999999: "012345" becomes 12345, while
            // "1000000", "-5" or "12a" throw HopeException.
            if (int.TryParse(pin, out var numericPin) is false || numericPin < 0 || numericPin > 999999)
            {
                throw new HopeException("Неправильный PIN " + pin);
            }

            // The range check keeps the value within uint, so the cast does not change it.
            return ((uint) numericPin, someId);
        }

        public async Task RegisterBindingAsync(string meterSerialNumber, string dpSerialNumber, int meterRecordId,
            IProgress<MyProgress> progress,
            CancellationToken cancellationToken)
        {
            using var connection = new SqlConnection(MySettings.Instance.HopeSqlConnectionString);
            progress.Report(MyProgress.Of(CommandState.InQueue, 0.95d, "Подключение к СУБД"));
            await connection.OpenAsync();
            progress.Report(MyProgress.Of(CommandState.InQueue, 0.96d, "Подключен к СУБД"));
            using var command = new SqlCommand(RegisterBindingProcName, connection);
            command.CommandType = System.Data.CommandType.StoredProcedure;
            command.Parameters.AddWithValue(MeterSerialNumberVarName, meterSerialNumber);
            command.Parameters.AddWithValue(DpSerialNumberVarName, dpSerialNumber);
            command.Parameters.AddWithValue(SomeIdVarName, meterRecordId);
            // @retval is the fourth parameter added, so the result is read from Parameters[3];
            // @domain_login comes after it.
            command.Parameters.Add("@retval", SqlDbType.Int).Direction = ParameterDirection.Output;
            var userDomainName = Environment.UserDomainName + "\\" + Environment.UserName;
            command.Parameters.AddWithValue(UserDomainNameVarName, userDomainName);
            progress.Report(MyProgress.Of(CommandState.InQueue, 0.97d, "Вызываю процедуру СУБД для регистрации привязки"));
            _logger.Trace($"Вызываю хранимую процедуру {RegisterBindingProcName}({MeterSerialNumberVarName}: {meterSerialNumber}, {DpSerialNumberVarName}: {dpSerialNumber}, {SomeIdVarName}: {meterRecordId}, {UserDomainNameVarName}: {userDomainName})");
            //@retval:
            // 0 – ошибок нет
            // - 1 – задан неправильный серийный номер счётчика
            // - 2 – задан неправильный серийный номер дисплея
            // - 3 – задана неправильная запись PIN касты (последняя добавленная запись в tabSubbloks для кости)
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            progress.Report(MyProgress.Of(CommandState.InQueue, 0.98d, "Процедура вызвана"));
            // When the procedure returns rows, the method completes without reading @retval.
            if (reader.HasRows is false)
            {
                reader.Close();
                var result = (int) command.Parameters[3].Value;
                if (result != 0)
                    _logger.Trace($"Результат: ошибка {result}");
                else
                    _logger.Trace("Результат: успех");
                // 0 is success; -1, -2 and -3 map to the meter, display or PIN not being found,
                // and any other value is an unknown error.
                switch (result)
                {
                    case 0:
                        break;
                    case -3:
                        throw new HopeException("Не найден PIN");
                    case -2:
                        throw new HopeException("Не найден дисплей");
                    case -1:
                        throw new HopeException("Не найден счётчик");
                    default:
                        throw new HopeException($"Неизвеcтная ошибка {result}");
                }
            }

        }
    }
}
