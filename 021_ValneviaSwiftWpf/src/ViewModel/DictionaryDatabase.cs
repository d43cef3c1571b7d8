using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Valnevia.Space.Dictionary;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace Valnevia.Swift.Wpf.ViewModel
{
	/// <summary>
	/// The dictionary database of the configurator (050's SpaceDictionary over SQLite). At the first
	/// start it is made from the dictionary scripts shipped beside the program.
	/// </summary>
	internal static class DictionaryDatabase
	{
		/// <summary>The scripts, in the order they run: the dictionary, then the configurator's rows.</summary>
		private static readonly string[] Scripts = { "dictionary.sql", "dictionary.swift.sql" };

		public static SpaceDictionary Load(string path)
		{
			if (!File.Exists(path))
				Create(path);

			var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(path)));
			dictionary.Load();
			return dictionary;
		}

		/// <summary>
		/// The database is built in a file beside the target and moved into place when complete, so
		/// a failed first start leaves no half-made dictionary behind.
		/// </summary>
		private static void Create(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			var building = path + ".new";
			File.Delete(building);
			using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = building, Pooling = false }.ToString()))
			{
				connection.Open();
				foreach (var script in Scripts)
				{
					using var command = connection.CreateCommand();
					command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", script));
					command.ExecuteNonQuery();
				}
			}
			File.Move(building, path);
		}
	}
}
