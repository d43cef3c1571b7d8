/*
 * Stores factory-mode Records in a LiteDB file, opening a fresh LiteDatabase for each operation
 * and disposing it before returning, so no handle stays open between calls. Every open goes
 * through Create, which registers a hand-written BSON mapping for Record and ensures an index on
 * the state field. The constructor resolves the file path, creates its folder and purges records
 * whose MAC has length 4. Reads return arrays built before the database is closed.
 */
using LiteDB;
using Valnevia.Swift.RCD.BLE.Model.FactoryMode.Storage;
using System.Data;
using System.IO;

namespace Valnevia.Swift.RCD.BLE.Model.FactoryMode.Storage
{
    public class LiteDbStorage : IStorage
    {
        public LiteDbStorage(string pathToFile)
        {
            // Environment variables are expanded first. An empty result falls back to a database
            // file under the user's Documents folder.
            pathToFile = Environment.ExpandEnvironmentVariables(pathToFile);
            if (string.IsNullOrEmpty(pathToFile))
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                pathToFile = Path.Combine(documents, "Valnevia", "Swift", "Nightjar", "database.litedb");
            }

            _pathToFile = pathToFile;
            // The folder must exist before LiteDB can create the file. The null-forgiving operator
            // assumes the path has a directory part.
            Directory.CreateDirectory(Path.GetDirectoryName(pathToFile)!);

            // удалим записи у которых длина мака = 4, потому что эти записи невозможно обработать и переформатровать запись
            using var db = Create(_pathToFile);
            var col = db.GetCollection<Record>(RecordsTable);
            col.DeleteMany(x => x.Mac.Length == 4);
        }

        public IReadOnlyList<Record> GetAll()
        {
            using var db = Create(_pathToFile);
            var col = db.GetCollection<Record>(RecordsTable);
            return col.Query().ToArray();
        }

        public IReadOnlyList<Record> GetAllNotCompleted()
        {
            using var db = Create(_pathToFile);
            var col = db.GetCollection<Record>(RecordsTable);
            // "Not completed" means any state other than Success, so failed records are returned
            // too.
            return col.Query().Where(r => r.State != State.Success).ToArray();
        }

        public Record? GetRecordById(long id)
        {
            using var db = Create(_pathToFile);
            var col = db.GetCollection<Record>(RecordsTable);
            // Returns null when no record has that id.
            return col.Query().Where(r => r.Id == id).FirstOrDefault();
        }

        public void AddRecord(Record record)
        {
            using var db = Create(_pathToFile);
            var col = db.GetCollection<Record>(RecordsTable);
            col.Insert(record);
        }

        public void DeleteRecord(long recordId)
        {
            using var db = Create(_pathToFile);
            var col = db.GetCollection<Record>(RecordsTable);
            col.Delete(recordId);
        }

        public void UpdateRecord(Record record)
        {
            using var db = Create(_pathToFile);
            var col = db.GetCollection<Record>(RecordsTable);
            col.Update(record);
        }

        private static LiteDatabase Create(string pathToFile)
        {
            ConnectionString connectionString = new()
            {
                Filename = pathToFile
            };
            var db = new LiteDatabase(connectionString);
            // Enums are stored as integers, and the custom mapping below also writes State as an
            // int explicitly.
            db.Mapper.EnumAsInteger = true;
            // Field names come from the constants below. Renaming one would leave data already
            // stored under the old name unread by the deserializer.
            db.Mapper.RegisterType(record =>
            {
                return new BsonDocument
                {
                    { IdName, record.Id },
                    { TimeOfCreationName, record.TimeOfCreation },
                    { StateName, (int)record.State },
                    { MacName, record.Mac },
                    { DpSerialName, record.DpSerial },
                    { MeterSerialName, record.MeterSerial},
                    { PinName, ToBson(record.Pin)},
                    { TimeOfPinObtainedName, record.TimeOfPinObtained.HasValue ? record.TimeOfPinObtained.Value : BsonValue.Null },
                    { TimeOfWrittenToDeviceName, record.TimeOfWrittenToDevice.HasValue ? record.TimeOfWrittenToDevice.Value : BsonValue.Null },
                    { TimeOfRegisterInHopeName, record.TimeOfRegisterInHope.HasValue ? record.TimeOfRegisterInHope.Value : BsonValue.Null },
                    { ErrorMessageName, record.ErrorMessage },
                };
            }, bson =>
            {
                // Every field is read by name. The explicit casts expect each document to hold all
                // these fields with these types.
                var id = (long)bson[IdName];
                var timeOfCreation = (DateTime)bson[TimeOfCreationName];
                var state = (State)(int)bson[StateName];
                var mac = (string)bson[MacName];
                var dpSerial = (string)bson[DpSerialName];
                var meterSerial = (string)bson[MeterSerialName];
                var pin = ToUInt32Nullable(bson[PinName]);
                var timeOfPinObtained = ToDateTimeNullable(bson[TimeOfPinObtainedName]);
                var timeOfWrittenToDevice = ToDateTimeNullable(bson[TimeOfWrittenToDeviceName]);
                var timeOfRegisterInHope = ToDateTimeNullable(bson[TimeOfRegisterInHopeName]);
                var errorMessage = (string)bson[ErrorMessageName];
                return new Record(id, timeOfCreation, mac, dpSerial, meterSerial, pin, timeOfPinObtained, timeOfWrittenToDevice, timeOfRegisterInHope, state, errorMessage);
            });

            var col = db.GetCollection<Record>(RecordsTable);
            // The index is non-unique, since many records share a state.
            col.EnsureIndex(StateName, false);
            return db;
        }

        private static uint? ToUInt32Nullable(BsonValue o)
        {
            if (o.IsNull)
                return null;
            // AsInt64 reads the 64-bit value written by ToBson and narrows it back to uint.
            return (uint)o.AsInt64;
        }

        private static DateTime? ToDateTimeNullable(BsonValue o)
        {
            if (o.IsNull)
                return null;
            return o.AsDateTime;
        }

        public static BsonValue ToBson(uint? v)
        {
            if(!v.HasValue)
                return BsonValue.Null;
            return new BsonValue((long)v.Value);
        }

        private const string RecordsTable = "records";
        private const string IdName = "_id";
        private const string TimeOfCreationName = "time_creation";
        private const string StateName = "state";
        private const string MacName = "mac";
        private const string DpSerialName = "dp_serial";
        private const string MeterSerialName = "meter_serial";
        private const string PinName = "pin";
        private const string TimeOfPinObtainedName = "time_of_pin_obtained";
        private const string TimeOfWrittenToDeviceName = "time_of_written_to_device";
        private const string TimeOfRegisterInHopeName = "time_of_register_in_hope";
        private const string ErrorMessageName = "error";
        private readonly string _pathToFile;
    }
}
