/*
 * Declares database management calls: create a database by name, list the existing databases, and
 * check whether one exists.
 */
using System.Collections.Generic;

namespace Valnevia.Space.Storage.BLL
{
	public interface IAddressSpaceConfig
	{
		void CreateDatabase(string dbName);
		IEnumerable<string> DatabasesList();

		bool IsDatabaseExist(string dbName);
	}
}
