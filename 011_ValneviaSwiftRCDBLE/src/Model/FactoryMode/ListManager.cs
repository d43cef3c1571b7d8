/*
 * Keeps factory records in an IStorage and moves each one through its states, raising Created,
 * Changed or Deleted after the storage write. Ids come from a counter that starts at the largest
 * stored Id, so each new record gets the next number. Every state change builds a new Record and
 * replaces the stored one. The three forward changes each demand one exact current state, which
 * enforces the order Added, PinCodeObtained, PinCodeWritten, Success. Events are raised outside
 * the storage lock, on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Swift.RCD.BLE.Model.FactoryMode;


public class ListManager
{
    private readonly IStorage _storage;
    /// <summary>
    /// Last Id handed out; AddRecord bumps it with Interlocked.Increment, so concurrent adds never
    /// share an id.
    /// </summary>
    private long _id;

    public event EventHandler<Record> Created;
    public event EventHandler<Record> Changed;
    public event EventHandler<Record> Deleted;

    public ListManager(IStorage storage)
    {
        _storage = storage;
        var allRecords = _storage.GetAll();
        if (allRecords.Count == 0)
        {
            _id = 0;
        }
        else
        {
            // Example: stored ids 3, 7 and 5 set _id to 7, so the first AddRecord issues 8.
            _id = allRecords.Max(x => x.Id);
        }
    }

    public IReadOnlyList<Record> GetAllRecords()
    {
        return _storage.GetAll();
    }

    public IReadOnlyList<Record> GetAllIncompleted()
    {
        return _storage.GetAllNotCompleted();
    }

    public Record AddRecord(ushort mac, string dpSerial, string meterSerial)
    {
        var id = Interlocked.Increment(ref _id);
        // Record's constructor throws ArgumentException unless this string is five characters: two
        // hex digits, a colon, then two hex digits.
        var macStr = Utils.FormatTwoBytesOfMac(mac);
        var record = Record.CreateNew(id, macStr, dpSerial, meterSerial);
        lock (_storage)
        {
            _storage.AddRecord(record);
        }

        // The record is already stored when Created fires, so handlers that start processing it
        // find it in storage.
        Created?.Invoke(this, record);
        return record;
    }

    public void DeleteRecord(long recordId)
    {
        var record = _storage.GetRecordById(recordId);
        lock (_storage)
        {
            _storage.DeleteRecord(recordId);
        }

        Deleted?.Invoke(this, record);
    }

    internal Record ChangeToPinObtained(Record record, uint pin)
    {
        EnsureState(record, State.Added);
        record = record.ChangeStateToPinObtained(pin);
        lock (_storage)
        {
            _storage.UpdateRecord(record);
        }

        Changed?.Invoke(this, record);
        return record;
    }

    internal Record ChangeToPinWritten(Record record)
    {
        EnsureState(record, State.PinCodeObtained);
        record = record.ChangeStateToPinWritten();
        lock (_storage)
        {
            _storage.UpdateRecord(record);
        }

        Changed?.Invoke(this, record);
        return record;
    }

    internal Record ChangeToRegistered(Record record)
    {
        EnsureState(record, State.PinCodeWritten);
        record = record.ChangeStateToRegitered();
        lock (_storage)
        {
            _storage.UpdateRecord(record);
        }

        Changed?.Invoke(this, record);
        return record;
    }

    internal Record ChangeToError(Record record, string errorMessage)
    {
        // Success is final and no error or reset may follow it; any other state, Error included,
        // may move to Error.
        if (record.State == State.Success)
        {
            throw new InvalidOperationException("Запись, которая была зарегистрирована в Надежде, нельзя переводить в состояние ошибки");
        }
        record = record.ChangeStateToError(errorMessage);
        lock (_storage)
        {
            _storage.UpdateRecord(record);
        }

        Changed?.Invoke(this, record);
        return record;
    }

    internal Record ResetStateToAdded(Record record)
    {
        if (record.State == State.Success)
        {
            throw new InvalidOperationException("Запись, которая была зарегистрирована в Надежде, нельзя сбрасывать состояние");
        }
        // Goes back to Added with the error text cleared while the PIN and timestamps are kept;
        // the Changed event lets listeners pick the record up again.
        record = record.ResetState();
        lock (_storage)
        {
            _storage.UpdateRecord(record);
        }

        Changed?.Invoke(this, record);
        return record;
    }

    private void EnsureState(Record record, State expectedState)
    {
        if (record.State != expectedState)
        {
            throw new InvalidOperationException($"Переход в запрошенное состояние возможно только из состояния {expectedState}");
        }
    }
}
