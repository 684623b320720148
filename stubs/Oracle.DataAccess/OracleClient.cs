// Stand-in for Oracle.DataAccess.Client (ODP.NET), which no registry serves and whose server can't
// be had here. OracleConnection, OracleCommand and OracleDataAdapter hand every call on to
// MySqlConnector's MySqlConnection and MySqlCommand, against the MariaDB that stubs/start-db starts.
// Bind variables written :name in the command text are sent as @name.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection : DbConnection
    {
        internal readonly MySqlConnection ObjInner;

        public OracleConnection(string ConnectionString)
        {
            ObjInner = new MySqlConnection(ConnectionString);
        }

        public override string ConnectionString
        {
            get { return ObjInner.ConnectionString; }
            set { ObjInner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return ObjInner.Database; }
        }

        public override string DataSource
        {
            get { return ObjInner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return ObjInner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return ObjInner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            ObjInner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            ObjInner.Open();
        }

        public override void Close()
        {
            ObjInner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return ObjInner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand { Connection = this };
        }
    }

    public class OracleCommand : DbCommand
    {
        private readonly MySqlCommand ObjInner = new MySqlCommand();
        private OracleConnection ObjConnection;
        private string StrCommandText = "";

        public override string CommandText
        {
            get { return StrCommandText; }
            set { StrCommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return ObjInner.CommandTimeout; }
            set { ObjInner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return ObjInner.CommandType; }
            set { ObjInner.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return ObjInner.DesignTimeVisible; }
            set { ObjInner.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return ObjInner.UpdatedRowSource; }
            set { ObjInner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return ObjConnection; }
            set
            {
                ObjConnection = (OracleConnection)value;
                ObjInner.Connection = ObjConnection == null ? null : ObjConnection.ObjInner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return ObjInner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return ObjInner.Transaction; }
            set { ObjInner.Transaction = (MySqlTransaction)value; }
        }

        public override void Cancel()
        {
            ObjInner.Cancel();
        }

        protected override DbParameter CreateDbParameter()
        {
            // This gives a MySqlParameter, where ODP.NET gives an OracleParameter, so Oracle-only
            // members such as OracleDbType are not available on it.
            return ObjInner.CreateParameter();
        }

        public override void Prepare()
        {
            FunPriGetInnerCommand().Prepare();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return FunPriGetInnerCommand().ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return FunPriGetInnerCommand().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return FunPriGetInnerCommand().ExecuteScalar();
        }

        /// <summary>
        /// Gives the inner command this command's text, with :name written @name for each
        /// parameter the command carries.
        /// </summary>
        private MySqlCommand FunPriGetInnerCommand()
        {
            string StrText = StrCommandText;
            foreach (MySqlParameter ObjPar in ObjInner.Parameters)
            {
                string StrName = ObjPar.ParameterName.TrimStart('@', ':');
                // Once rewritten, parameters bind by name as MySqlConnector does. ODP.NET binds
                // them by position unless BindByName is set to true.
                StrText = Regex.Replace(StrText, ":" + Regex.Escape(StrName) + @"\b", "@" + StrName);
            }
            ObjInner.CommandText = StrText;
            return ObjInner;
        }
    }

    public class OracleDataAdapter : DbDataAdapter
    {
        /// <summary>
        /// ODP.NET's OracleDataAdapter also has a parameterless constructor and constructors taking
        /// command text. This stub has only this one.
        /// </summary>
        public OracleDataAdapter(OracleCommand ObjSelectCommand)
        {
            SelectCommand = ObjSelectCommand;
        }
    }
}
