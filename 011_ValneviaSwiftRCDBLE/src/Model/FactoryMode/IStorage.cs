/*
 * Record store keyed by a long id: list all records or only the not-completed ones, fetch one or
 * null, add, update and delete.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.RCD.BLE.Model.FactoryMode;

public interface IStorage
{
    IReadOnlyList<Record> GetAll();
    IReadOnlyList<Record> GetAllNotCompleted();
    Record? GetRecordById(long id);
    void AddRecord(Record record);
    void DeleteRecord(long recordId);
    void UpdateRecord(Record record);
}
