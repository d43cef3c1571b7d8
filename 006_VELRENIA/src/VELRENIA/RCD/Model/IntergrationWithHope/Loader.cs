using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;

namespace VELRENIA.RCD.Model.IntergrationWithHope
{
    /// <summary>
    /// Keeps the pairs in a LiteDB file, collection "history", in the program's documents folder
    /// (the same collection 011's LiteDbInitilizer creates).
    /// </summary>
    public static class Loader
    {
        private const string CollectionName = "history";

        public static string PathToFile => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "VALNEVIA", "Swift", "RCD", "history.db");

        public static IEnumerable<SerialsBundle> Load()
        {
            if (!File.Exists(PathToFile))
                return Enumerable.Empty<SerialsBundle>();

            using var db = new LiteDatabase(PathToFile);
            return db.GetCollection<SerialsBundle>(CollectionName).FindAll().ToList();
        }

        /// <summary>
        /// The whole list replaces what was stored.
        /// </summary>
        public static void Save(IEnumerable<SerialsBundle> bundles)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathToFile));
            using var db = new LiteDatabase(PathToFile);
            var collection = db.GetCollection<SerialsBundle>(CollectionName);
            collection.DeleteAll();
            collection.InsertBulk(bundles.ToList());
        }
    }
}
