/*
 * Opens the LiteDB database at the given path, obtains its "history" collection of
 * MeterAndDisplayRecord, and disposes the database straight away.
 */
using System.Dynamic;
using LiteDB;

namespace Valnevia.Swift.RCD.BLE.Model.HopeIntegration.Db;

public class LiteDbInitilizer
{
    public LiteDbInitilizer(string pathToFile)
    {
        using var sb = new LiteDatabase(pathToFile, null);
        var collection = sb.GetCollection<MeterAndDisplayRecord>("history");
    }
}
