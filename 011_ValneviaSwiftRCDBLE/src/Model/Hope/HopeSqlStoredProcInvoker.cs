/*
 * Calls two stored procedures on the Hope database through an injected executor: one looks up a
 * meter's PIN and record id by serial number, the other records a binding between a meter and a
 * display. Each call builds a StoredParameter array and hands it to the executor, then reads the
 * integer return code from the output parameter in that same array. The executor must therefore
 * write output values into the objects it receives. Zero means success, known negative codes
 * become a HopeException with a message, and any other code becomes an unknown-error
 * HopeException.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Swift.RCD.BLE.Model.Exceptions;

namespace Valnevia.Swift.RCD.BLE.Model.Hope;

/// <summary> Надёжный и фактически монополист вызывания хранимых процедур (stored proc) на СУБД Hope </summary>
public class HopeSqlStoredProcInvoker
{
    private const string GetPinStoreProcName = "SpSelectPinFromSubbloks";
    private const string RegisterBindingProcName = "SPUpdateSubbloksForPinKodDispl";
    private const string MeterSerialNumberVarName = "@Fullnomberch";
    private const string ReturnValueVarName = "@retval";
    private const string DpSerialNumberVarName = "@Fullnomberdisp";
    private const string SomeIdVarName = "@Sb_id";
    private const string UserDomainNameVarName = "@domain_login";
    /// <summary>
    /// Performs the actual database call; this class only builds parameters and interprets return
    /// codes.
    /// </summary>
    private readonly IStoredProcExecuter _executor;

    public HopeSqlStoredProcInvoker(IStoredProcExecuter executor)
    {
        _executor = executor;
    }

    /// <summary> Получает pin-код и id записи для переданного серийного номера счётчика </summary>
    public async Task<(uint Pin, int Sb_id)> GetPinCodeAsync(string meterSerialNumber,
        IProgress<MyProgress> progress, CancellationToken cancellationToken)
    {
        var parameters = new StoredParameter[]
        {
            StoredParameter.CreateInput(MeterSerialNumberVarName, meterSerialNumber),
            StoredParameter.CreateOutput(ReturnValueVarName, SqlDbType.Int),
        };
        var results = await _executor.ExecAsync(GetPinStoreProcName, cancellationToken, parameters);

        // Index 1 is the @retval output; a null or zero code counts as success here.
        if (parameters[1].Value is null or 0)
        {
            var rawPin = results[0].Value;
            // The first result value becomes Sb_id and the second becomes Pin, so the procedure's
            // result order must match this mapping.
            return ( Convert.ToUInt32(results[1].Value), Convert.ToInt32(rawPin) );
        }
        // Only -1 (meter missing) and -2 (PIN missing) have messages; any other code, e.g. -5,
        // falls through to the unknown-error throw.
        var errorCode = (int?)parameters[1].Value;
        switch (errorCode)
        {
            case -1: throw new HopeException("Не найден счётчик");
            case -2: throw new HopeException("Не найден PIN");
        }
        throw new HopeException($"Неизвеcтная ошибка {errorCode}");
    }

    public async Task RegisterBindingAsync(string meterSerialNumber, string dpSerialNumber, int meterRecordId,
        IProgress<MyProgress> progress, CancellationToken cancellationToken)
    {
        var parameters = new StoredParameter[]
        {
            StoredParameter.CreateInput(MeterSerialNumberVarName, meterSerialNumber),
            StoredParameter.CreateInput(DpSerialNumberVarName, dpSerialNumber),
            StoredParameter.CreateInput(SomeIdVarName, meterRecordId),
            StoredParameter.CreateOutput(ReturnValueVarName, SqlDbType.Int),
            StoredParameter.CreateInput(UserDomainNameVarName, Environment.UserDomainName + @"\" + Environment.UserName)
        };
        await _executor.ExecAsync(RegisterBindingProcName, cancellationToken, parameters);

        // Unlike GetPinCodeAsync, only 0 is success here: a null return code matches no case and
        // reaches the unknown-error throw.
        switch ((int?)parameters[3].Value)
        {
            case 0:
                return;

            case -1:
                throw new HopeException("Не найден счётчик");

            case -2:
                throw new HopeException("Не найден дисплей");

            case -3:
                throw new HopeException("Не найден PIN");
        }
        throw new HopeException($"Неизвеcтная ошибка {parameters[3].Value}");
    }

}

/// <summary> Обёртка, содержащая дополнительную метаинформацию для передачи параметров в хранимую процедуру </summary>
public class StoredParameter
{
    private StoredParameter(string name, SqlDbType paramType, bool isInput, object? value)
    {
        Name = name;
        Type = paramType;
        IsInput = isInput;
        Value = value;
    }

    /// <summary>
    /// Every input is typed VarChar whatever the value's runtime type, including the int record id
    /// passed by RegisterBindingAsync.
    /// </summary>
    public static StoredParameter CreateInput(string name, object value)
    {
        return new StoredParameter(name, SqlDbType.VarChar, true, value);
    }

    public static StoredParameter CreateOutput(string name, SqlDbType type)
    {
        // Output parameters start with a null Value that the executor is expected to fill after
        // the call.
        return new StoredParameter(name, type, false, null);
    }

    public string Name { get; }
    public SqlDbType Type { get; }
    public bool IsInput { get; }
    /// <summary>
    /// Settable so the executor can store output values back into the same object the caller holds.
    /// </summary>
    public object? Value { get; set; }
}
