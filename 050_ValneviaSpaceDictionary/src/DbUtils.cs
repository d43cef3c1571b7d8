/*
 * Sums the row counts of a fixed list of dictionary tables over one connection. Callers use the
 * total to scale progress reporting. The out value is the running sum taken at a fixed point in
 * the list.
 */
using System;
using System.Data;

namespace Valnevia.Space.Dictionary
{
    public static class DbUtils
    {
        /// <summary>
        /// Order matters here: GetTotalRowCount takes the partial sum after the sixth name, so
        /// Object and Property are left out of dicsRowCount.
        /// </summary>
        static readonly string[] TableNames = new[]
                                                  {
                                                      "DicEnums",
                                                      "Enums",
                                                      "DicProperty",
                                                      "DicObject",
                                                      "RelPropertyObject",
                                                      "RelObjects",
                                                      "Object",
                                                      "Property"
                                                  };

        private static int GetRowCount(string tableName, IDbConnection connection)
        {
            int rowCount = 0;

            string query = "SELECT Count(*) FROM [" + tableName + "]";

            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = query;
                try
                {
                    rowCount = Convert.ToInt32(command.ExecuteScalar());
                }
                catch (Exception)
                {
                    // Any failure, such as a missing table, counts as zero rows, so the total
                    // still adds up over the tables that do exist.
                    return 0;
                }

                return rowCount;
            }
        }

        public static int GetTotalRowCount(IDbConnection connection, out int dicsRowCount)
        {
            int rowCount = 0;
            dicsRowCount = 0;

            for (int i = 0; i < TableNames.Length; i++)
            {
                var name = TableNames[i];
                rowCount += GetRowCount(name, connection);
                // With eight names this fires at i == 5, after DicEnums through RelObjects have
                // been summed.
                if (i == TableNames.Length - 3)
                {
                    dicsRowCount = rowCount;
                }
            }

            return rowCount;
        }
    }
}
