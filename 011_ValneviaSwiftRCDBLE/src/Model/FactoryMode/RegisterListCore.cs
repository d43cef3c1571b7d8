/*
 * Starts processing a record in state Added once a BLE device whose MAC ends with the record's
 * formatted MAC is present. Either side can trigger it: a device arriving scans the incomplete
 * records, and a record created or reset to Added scans the active devices. Process then runs
 * three steps in order: it fetches the PIN over SQL, writes the configuration over BLE and
 * registers the binding, advancing the record after each step. The first failure puts the record
 * into Error with a message naming the failed step.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Hope;

namespace Valnevia.Swift.RCD.BLE.Model.FactoryMode;

public class RegisterListCore
{
    private readonly IBleEnumerator _ble;
    private readonly IDpConfigurer _dpConfigurer;
    private readonly HopeSqlStoredProcInvoker _hopeSql;
    /// <summary>
    /// Read and written by both the BLE and the record event handlers; every access locks on the
    /// list itself.
    /// </summary>
    private readonly List<DeviceIdenity> _activeDevices = new();

    public RegisterListCore(IStorage storage, IBleEnumerator ble, IDpConfigurer dpConfigurer, IStoredProcExecuter storedProcExecuter)
    {
        ListManager = new ListManager(storage);
        ListManager.Created += OnRecordAdded;
        ListManager.Changed += OnRecordChanged;
        _ble = ble;
        _dpConfigurer = dpConfigurer;
        _hopeSql = new HopeSqlStoredProcInvoker(storedProcExecuter);
        _ble.Changed += OnBleChanged;
    }

    public ListManager ListManager { get; }

    private void OnBleChanged(object? sender, DeviceChangedArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            lock (_activeDevices)
            {
                _activeDevices.Add(e.Arg);
            }

            ProcessByDevice(e.Arg);
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            lock (_activeDevices)
            {
                _activeDevices.Remove(e.Arg);
            }
        }
    }

    private void ProcessByDevice(DeviceIdenity deviceIdentity)
    {
        // Only the first Added record matching the device is taken; records in progress, failed or
        // done are left alone, so a reappearing device does not restart them.
        var toProcess = ListManager.GetAllIncompleted()
            .Where(x => x.State == State.Added)
            .FirstOrDefault(record => IsAccording(record, deviceIdentity));
        if (toProcess == null)
        {
            return;
        }

        Process(deviceIdentity, toProcess);
    }

    private void OnRecordAdded(object? sender, Record e)
    {
        ProcessByRecord(e);
    }

    private void OnRecordChanged(object? sender, Record e)
    {
        // Only a change back to Added, as ResetStateToAdded makes, restarts processing; the
        // forward changes made by Process itself are ignored here.
        if (e.State == State.Added)
        {
            ProcessByRecord(e);
        }
    }

    private void ProcessByRecord(Record record)
    {
        DeviceIdenity? id;
        lock (_activeDevices)
        {
            id = _activeDevices.Find(id => IsAccording(record, id));
            if (id == null)
            {
                return;
            }
        }

        // Process is started after the lock is released, so the slow SQL and BLE work never holds
        // _activeDevices.
        Process(id, record);
    }

    private bool IsAccording(Record record, DeviceIdenity deviceId)
    {
        var macStr = Utils.FormatMacAddress(record.Mac);
        return deviceId.Mac.EndsWith(macStr);
    }

    /// <summary>
    /// As async void, the caller continues at the first await and gets no Task, so each step
    /// catches its own exceptions and records them on the record.
    /// </summary>
    private async void Process(DeviceIdenity deviceIdentity, Record record)
    {
        uint pin;
        int someId;
        try
        {
            (pin, someId) = await _hopeSql.GetPinCodeAsync(record.MeterSerial, new Progress<MyProgress>(), CancellationToken.None);
            // record is replaced by the returned instance, so the next ListManager check finds
            // PinCodeObtained.
            record = ListManager.ChangeToPinObtained(record, pin);
        }
        catch (Exception e)
        {
            ListManager.ChangeToError(record, "Получение ПИН-кода из ПК Надежда: " + e.Message);
            return;
        }

        try
        {
            // ПИН-код получен из СУБД, теперь запись настроек через BLE
            await _dpConfigurer.Write(deviceIdentity, Dp01ConfigFactory.Create(record.MeterSerial, pin),
                new Progress<MyProgress>(), CancellationToken.None);
            record = ListManager.ChangeToPinWritten(record);
        }
        catch (Exception e)
        {
            ListManager.ChangeToError(record, "Запись конфигурации через BLE: " + e.Message);
            return;
        }

        try
        {
            // someId from the PIN lookup is passed back to the registration call.
            await _hopeSql.RegisterBindingAsync(record.MeterSerial, record.DpSerial, someId, new Progress<MyProgress>(),
                CancellationToken.None);
            record = ListManager.ChangeToRegistered(record);
        }
        catch (Exception e)
        {
            ListManager.ChangeToError(record, "Регистрация привязки в ПК Надежда: " + e.Message);
        }
    }
}
