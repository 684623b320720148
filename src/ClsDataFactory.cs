/*
 * Maps a DatabaseType to matching ADO.NET connection, command and data adapter objects, so callers
 * work through the provider-neutral interfaces. Access and Excel share the OLE DB classes, Oracle
 * uses Oracle.DataAccess, and SQL Server or any other value falls back to SqlClient. The adapter's
 * command should come from CreateCommand with the same dbtype, because each branch casts it to
 * that provider's command class and a mismatch throws InvalidCastException.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;


namespace CommonClass
{
    class ClsDataFactory
    {

        /// <summary>
        /// The private constructor blocks instances, so the static factory methods are the only way
        /// in.
        /// </summary>
        private ClsDataFactory()
        {
        }
        /// <summary>
        /// The connection is created but not opened; the caller opens and disposes it.
        /// </summary>
        public static IDbConnection CreateConnection(string ConnectionString, DatabaseType dbtype)
        {
            switch (dbtype)
            {
                case DatabaseType.Access:
                case DatabaseType.Excel:
                    return new OleDbConnection(ConnectionString);

                case DatabaseType.SQLServer:
                    return new SqlConnection(ConnectionString);

                case DatabaseType.Oracle:
                    return new Oracle.DataAccess.Client.OracleConnection(ConnectionString);

                default:
                    return new SqlConnection(ConnectionString);
            }

        }

        public static IDbCommand CreateCommand(DatabaseType dbtype)
        {
            switch (dbtype)
            {
                case DatabaseType.Access:
                case DatabaseType.Excel:
                    return new OleDbCommand();

                case DatabaseType.SQLServer:
                    return new SqlCommand();

                case DatabaseType.Oracle:

                    return new Oracle.DataAccess.Client.OracleCommand();

                default:
                    return new SqlCommand();
            }
        }
        public static System.Data.Common.DbDataAdapter CreateAdapter(IDbCommand cmdObj, DatabaseType dbtype)
        {
            switch (dbtype)
            {
                case DatabaseType.Access:
                case DatabaseType.Excel:
                    return new OleDbDataAdapter((OleDbCommand)cmdObj);

                case DatabaseType.SQLServer:
                    return new SqlDataAdapter((SqlCommand)cmdObj);

                case DatabaseType.Oracle:
                    return new Oracle.DataAccess.Client.OracleDataAdapter((Oracle.DataAccess.Client.OracleCommand)cmdObj);

                default:
                    return new SqlDataAdapter((SqlCommand)cmdObj);
            }
        }
    }
}
