/*
 * Runs SQL text and stored procedures against a database whose connection string and DatabaseType
 * come either from application settings or, for overloads taking a ProviderId, from a matching Row
 * in an XML provider file. Most public methods share one path: resolve the connection string and
 * type, create a connection through ClsDataFactory, open and close it once as a reachability
 * probe, then build a command on it and either fill a DataSet through an adapter or reopen the
 * connection to execute. The class holds no fields, so nothing is shared between calls. Schema
 * helpers pick table and column SQL per database type, and Excel providers are answered from OLE
 * DB sheet names.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Configuration;

namespace CommonClass
{
    /// <summary>
    /// No fields are declared, so an instance carries no state and any instance can serve any call.
    /// Methods without a ProviderId read the ConnectionString and DatabaseType app settings afresh
    /// on each call, while ProviderId overloads reload the provider XML file on each call.
    /// </summary>
    public class ClsSqlQuerys
    {
        /// <summary>
        /// Reads the fixed ConnectionString key. When the key is absent the AppSettings indexer
        /// yields null, and that null is handed on unchecked to ClsDataFactory.CreateConnection
        /// inside the probe's try block, so whatever it raises there reaches the caller as
        /// "Connection Failed (...)".
        /// </summary>
        private string FunPriStaGetConnectionString() 
        {
            string StrConnectionString = ConfigurationSettings.AppSettings["ConnectionString"];        
            return StrConnectionString;
        }

        /// <summary>
        /// Same lookup, but the app setting key is supplied by the caller, so several named
        /// connection strings can live side by side in configuration. Within this class only
        /// FunPubStaReturnDataSet(string, string) calls it.
        /// </summary>
        private string FunPriStaGetConnectionString(string ConnString)
        {
            string StrConnectionString = ConfigurationSettings.AppSettings[ConnString];
            return StrConnectionString;
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive. A missing DatabaseType setting passes null and throws
        /// ArgumentNullException; text naming no DatabaseType member throws ArgumentException.
        /// Callers resolve this before the connection probe, so these errors are not wrapped in
        /// "Connection Failed".
        /// </summary>
        private DatabaseType FunPriStaGetDatabaseType()
        {
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), ConfigurationSettings.AppSettings["DatabaseType"]);

            return ObjDatabaseType;
        }

        /// <summary>
        /// Returns a three-slot array whose positions every ProviderId overload relies on: [0] the
        /// connection string after EncryptDecrypt.Decrypt, [1] the ProviderType text later parsed
        /// as DatabaseType, and [2] the IsActive text later passed to Convert.ToBoolean. Reordering
        /// the slots would silently feed the wrong values into Enum.Parse and the active check.
        /// </summary>
        private string[] FunPriStaGetProviderDetails(int ProviderId)
        {           
            try
            {
                string StrConnectionString, StrProviderType;
                string StrIsActive;
                // The path is RepositoryPath, XmlDataBasePath and the file name joined by plain
                // string concatenation with no separator inserted, so both settings have to end in
                // their own path separator for the file to be found.
                XDocument XDocProviders = XDocument.Load(ConfigurationSettings.AppSettings["RepositoryPath"] + ConfigurationSettings.AppSettings["XmlDataBasePath"] + "XML_Providers.xml");
                // The ProviderId attribute is compared as text against ProviderId.ToString(), so
                // an attribute value of "07" does not match 7. When no Row matches, FirstOrDefault
                // gives null and the Element call below throws NullReferenceException, which the
                // catch turns into a plain Exception.
                var DRXEle = XDocProviders.Descendants("Row").Where(dr => dr.Attribute("ProviderId").Value == ProviderId.ToString()).FirstOrDefault();
                
                // The ConnectionString element's text goes through EncryptDecrypt.Decrypt before
                // use; ProviderType and IsActive are returned exactly as written in the
                // attributes, with no trimming or case change.
                StrConnectionString = EncryptDecrypt.Decrypt(DRXEle.Element("ConnectionString").Value, "YOUR_CONNECTION_STRING_KEY");
                StrProviderType = DRXEle.Attribute("ProviderType").Value;
                StrIsActive = DRXEle.Attribute("IsActive").Value;
                
                return new string[] { StrConnectionString, StrProviderType, StrIsActive };
            }
            catch (Exception ex)
            {
                // Every failure in the lookup, whether a missing file, a missing Row, a missing
                // attribute or a Decrypt error, is rethrown as a plain Exception whose message is
                // the original message followed by its stack trace; the original exception is not
                // attached as InnerException.
                throw new Exception(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the queries in array order against the configured database and fills all results
        /// into one DataSet, naming each result table by its query's index as text. Callers
        /// therefore read ds.Tables["0"], ds.Tables["1"] and so on. An empty array returns an empty
        /// DataSet once the probe has succeeded.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(string[] ParamStrQuery)
        {
            DataSet ObjDS = new DataSet();

            string StrConnectionString = this.FunPriStaGetConnectionString();
            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            // Opens and at once closes the connection purely to check it can be reached. Any
            // failure here, including one thrown by ClsDataFactory.CreateConnection, is rethrown
            // as "Connection Failed (message)". The connection is left closed for the adapter
            // below.
            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            // One command object serves the whole loop; only its CommandText changes from query to
            // query, and its connection stays the probed one.
            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.Connection = ObjIdbconn;
           

            for (int ijk = 0; ijk < ParamStrQuery.Count(); ijk++)
            {
                IDbCmd.CommandText = ParamStrQuery[ijk];
                System.Data.Common.DbDataAdapter ObjAdap;
                // A new adapter is built per query around the shared command. DbDataAdapter.Fill
                // opens a closed connection itself and closes it again when done, which is why no
                // explicit Open is needed before filling.
                ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);      

                // With ParamStrQuery = {q0, q1}, q0's rows land in table "0" and q1's in table
                // "1". The names differ per index, so results of different queries never merge
                // into one table.
                ObjAdap.Fill(ObjDS, ijk.ToString());                

            }
          
            return ObjDS;

        }

        /// <summary>
        /// Tests a caller-supplied connection string and database type name without reading any
        /// configuration. It returns true after a successful open and close and throws on any
        /// failure, so a failed check does not come back as false; callers must catch. The type
        /// name is parsed inside the try, so an unknown name also ends in the rethrown exception.
        /// </summary>
        public bool FunPubBoolCheckConnection(string ParamConnectionString,string ParamDatabasetype)
        {
            try
            {
                string StrConnectionString = ParamConnectionString;

                DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), ParamDatabasetype);
                IDbConnection ObjIdbconn;

                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Unlike the probes elsewhere in this class, the message here is the original
                // message plus stack trace, with no "Connection Failed" prefix.
                throw new Exception(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same multi-query fill as the configuration-based overload, with the connection string
        /// and DatabaseType taken from the provider Row. The active check runs before any
        /// connection attempt, so an inactive provider costs only the XML lookup.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(int ProviderId, string[] ParamStrQuery)
        {
            DataSet ObjDS = new DataSet();            

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);
            // Convert.ToBoolean accepts "True" or "False" in any letter case. IsActive="false"
            // throws "Provider is In-Active"; text such as "1" or "yes" throws FormatException
            // instead of the in-active message.
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            string StrConnectionString = StrProviderDetails[0];
            // ProviderType must spell a DatabaseType member exactly, with matching case, or
            // Enum.Parse throws ArgumentException before the probe.
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.Connection = ObjIdbconn;


            for (int ijk = 0; ijk < ParamStrQuery.Count(); ijk++)
            {
                IDbCmd.CommandText = ParamStrQuery[ijk];
                System.Data.Common.DbDataAdapter ObjAdap;
                ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);                

                ObjAdap.Fill(ObjDS, ijk.ToString());                

            }
           
            return ObjDS;
        }

        /// <summary>
        /// Single-query form. Fill without a table name puts the result into the DataSet's default
        /// table, so callers read it as Tables[0]. The adapter opens and closes the probed
        /// connection around Fill.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(string ParamStrQuery)
        {            
            DataSet ObjDS = new DataSet();

            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
          
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
                
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;
            IDbCmd.Connection = ObjIdbconn;
            System.Data.Common.DbDataAdapter ObjAdap;
            
            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);
           
            // An exception from the query propagates unwrapped; the adapter closes the connection
            // it opened itself.
            ObjAdap.Fill(ObjDS);            

            return ObjDS;
        }

        /// <summary>
        /// Returns the CDRExtraction app setting as stored, or null when that key is absent.
        /// </summary>
        private string FunPriStaGetConnectionSpecificString()
        {
            string StrConnectionString = ConfigurationSettings.AppSettings["CDRExtraction"];
            return StrConnectionString;
        }

        public int FunPubStaReturnExecuteNonQuery(string ParamStrQuery, string Date)
        {
            int IntNoRec = 0;
            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;
            IDbCmd.CommandType = CommandType.StoredProcedure;
            IDbCmd.Connection = ObjIdbconn;

            // The probe left the connection closed, and ExecuteNonQuery, unlike the adapter's
            // Fill, needs an open connection, so it is reopened here before executing.
            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }
            IDbDataParameter ObjPar = IDbCmd.CreateParameter();
            ObjPar.ParameterName = "@P_DATE";

            // Date is bound as a string rather than a DateTime, so any conversion to a date
            // happens on the database side from the text exactly as given.
            ObjPar.Value = Date;

            IDbCmd.Parameters.Add(ObjPar);
            // The finally closes the connection whether ExecuteNonQuery returns or throws; there
            // is no catch, so a procedure error reaches the caller unwrapped.
            try
            {
                IntNoRec = IDbCmd.ExecuteNonQuery();
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }

            return IntNoRec;
        }

        public int FunPubStaReturnExecuteNonQuery(string ParamStrQuery, int requestId, string securityToken, string reportName, string userId, string reportDate, ref int statusCode, ref string statusMessage, ref int recordCount)
        {
            int IntNoRec = 0;
            string StrConnectionString = this.FunPriStaGetConnectionString();
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;
            IDbCmd.CommandType = CommandType.StoredProcedure;
            IDbCmd.Connection = ObjIdbconn;

            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }

            //parameter 1
            IDbDataParameter ObjPar1 = IDbCmd.CreateParameter();
            // Parameters are added in a fixed order: the five inputs, then statusCode,
            // statusMessage and recordCount. Providers that bind by position rather than by name
            // rely on this order matching the procedure's own parameter list.
            ObjPar1.ParameterName = "requestId";
            // requestId is bound as an int; securityToken, reportName, userId and reportDate are
            // all bound as strings.
            ObjPar1.Value = requestId;
            IDbCmd.Parameters.Add(ObjPar1);

            //parameter 2
            IDbDataParameter ObjPar2 = IDbCmd.CreateParameter();
            ObjPar2.ParameterName = "securityToken";
            ObjPar2.Value = securityToken;
            IDbCmd.Parameters.Add(ObjPar2);

            //parameter 3
            IDbDataParameter ObjPar3 = IDbCmd.CreateParameter();
            ObjPar3.ParameterName = "reportName";
            ObjPar3.Value = reportName;
            IDbCmd.Parameters.Add(ObjPar3);

            //parameter 4
            IDbDataParameter ObjPar4 = IDbCmd.CreateParameter();
            ObjPar4.ParameterName = "userId";
            ObjPar4.Value = userId;
            IDbCmd.Parameters.Add(ObjPar4);

            //parameter 5
            IDbDataParameter ObjPar5 = IDbCmd.CreateParameter();
            ObjPar5.ParameterName = "reportDate";
            ObjPar5.Value = reportDate;
            IDbCmd.Parameters.Add(ObjPar5);


            //parameter 6
            IDbDataParameter ObjPar6 = IDbCmd.CreateParameter();
            ObjPar6.ParameterName = "statusCode";
            // No DbType is set on the three outputs, so the provider decides their type; Size
            // bounds the value each may return: 5 for statusCode, 500 for statusMessage, 8 for
            // recordCount.
            ObjPar6.Size = 5;
            ObjPar6.Direction = ParameterDirection.Output;
            IDbCmd.Parameters.Add(ObjPar6);

            //parameter 7
            IDbDataParameter ObjPar7 = IDbCmd.CreateParameter();
            ObjPar7.ParameterName = "statusMessage";
            ObjPar7.Size = 500;
            ObjPar7.Direction = ParameterDirection.Output;
            IDbCmd.Parameters.Add(ObjPar7);


            //parameter 8
            IDbDataParameter ObjPar8 = IDbCmd.CreateParameter();
            ObjPar8.ParameterName = "recordCount";
            ObjPar8.Direction = ParameterDirection.Output;
            ObjPar8.Size = 8;
            IDbCmd.Parameters.Add(ObjPar8);



            try
            {
                IntNoRec = IDbCmd.ExecuteNonQuery();

                // Outputs are read only after ExecuteNonQuery returns. A non-DBNull value is
                // converted, so an output of 12 or "12" both set statusCode to 12. A value
                // Convert.ToInt32 cannot read throws here, leaving later ref arguments untouched
                // while the finally still closes the connection.
                if (ObjPar6.Value != DBNull.Value)
                {
                    statusCode = Convert.ToInt32(ObjPar6.Value);
                }

                if (ObjPar7.Value != DBNull.Value)
                {
                    statusMessage = Convert.ToString(ObjPar7.Value);
                }

                if (ObjPar8.Value != DBNull.Value)
                {
                    recordCount = Convert.ToInt32(ObjPar8.Value);
                }
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }

            return IntNoRec;
        }

        /// <summary>
        /// Provider-based single-query fill. The connection string is taken from the array before
        /// the active check, but nothing uses it until after that check, so an inactive provider
        /// still stops the call before any connection attempt.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(int ProviderId, string ParamStrQuery)
        {
            DataSet ObjDS = new DataSet();
            IDbConnection ObjIdbconn;

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);

            string StrConnectionString = StrProviderDetails[0];
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);
            

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {                
                throw new Exception("Connection Failed (" + ex.Message + ")");                
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;
            IDbCmd.Connection = ObjIdbconn;
            System.Data.Common.DbDataAdapter ObjAdap;

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);

            ObjAdap.Fill(ObjDS);            

            return ObjDS;
        }

        /// <summary>
        /// Connstring names an app setting rather than being a connection string itself; that
        /// setting's value is used. DatabaseType still comes from the shared DatabaseType setting,
        /// so the named connection has to point at that same kind of database.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(string ParamStrQuery,string Connstring)
        {
            DataSet ObjDS = new DataSet();

            string StrConnectionString = this.FunPriStaGetConnectionString(Connstring);
            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);

                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;
            IDbCmd.Connection = ObjIdbconn;
            System.Data.Common.DbDataAdapter ObjAdap;

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);
            
            
            ObjAdap.Fill(ObjDS);            

            return ObjDS;
        }

        /// <summary>
        /// Returns the first column of the first row of the query's result. With no rows
        /// ExecuteScalar yields null, and a NULL cell yields DBNull.Value; both reach the caller as
        /// they are, so callers test for each before converting.
        /// </summary>
        public object FunPubStaReturnExecuteScalar(string ParamStrQuery)
        {
            object objValue=0;
            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;           
            IDbCmd.Connection = ObjIdbconn;

            // Reopened because the probe left the connection closed and ExecuteScalar needs it
            // open; the finally below closes it again even when the query throws.
            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }

            try
            {
                objValue = IDbCmd.ExecuteScalar();
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }
            return objValue;
        }

        /// <summary>
        /// Provider-based scalar call: connection details and the active check come from the
        /// provider Row, and the execution and closing rules match the configuration-based
        /// overload.
        /// </summary>
        public object FunPubStaReturnExecuteScalar(int ProviderId, string ParamStrQuery)
        {
            object objValue = 0;

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            string StrConnectionString = StrProviderDetails[0];            
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;
            IDbCmd.Connection = ObjIdbconn;

            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }

            try
            {
                objValue = IDbCmd.ExecuteScalar();
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }
            return objValue;
        }

        /// <summary>
        /// Runs one statement with CommandType left at the command's default and returns the
        /// affected-row count the provider reports. The connection is reopened after the probe and
        /// closed in finally whether the statement succeeds or throws.
        /// </summary>
        public int FunPubStaReturnExecuteNonQuery(string ParamStrQuery)
        {
            int IntNoRec = 0;            
            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;            
            IDbCmd.Connection = ObjIdbconn;

            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }

            try
            {
                IntNoRec = IDbCmd.ExecuteNonQuery();
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }
           
            return IntNoRec;
        }

        /// <summary>
        /// Provider-based single statement: the provider Row supplies connection string and type
        /// after the active check, then execution follows the configuration-based overload.
        /// </summary>
        public int FunPubStaReturnExecuteNonQuery(int ProviderId, string ParamStrQuery)
        {
            int IntNoRec = 0;

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            string StrConnectionString = StrProviderDetails[0];            
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandText = ParamStrQuery;
            IDbCmd.Connection = ObjIdbconn;

            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }

            try
            {
                IntNoRec = IDbCmd.ExecuteNonQuery();
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }

            return IntNoRec;
        }

        /// <summary>
        /// Runs the statements in array order inside one transaction and returns their affected-row
        /// counts in that order; for example an insert touching 3 rows followed by an update
        /// touching none gives [3, 0]. If any statement fails the transaction is rolled back and
        /// the caller receives an exception, not a partial list. An empty array commits an empty
        /// transaction and returns an empty list.
        /// </summary>
        public List<int> FunPubStaReturnExecuteNonQuery(string[] ParamStrQuery)
        {
            List<int> ObjLstIntNoRec = new List<int>();

            string StrConnectionString = this.FunPriStaGetConnectionString();                   
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);

                // Unlike the single-statement methods there is no open-then-close probe: the
                // connection is opened and kept open, since a transaction needs one connection
                // held open from BeginTransaction until Commit or Rollback.
                if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null )
                {                    
                    ObjIdbconn.Open();                                            
                }               
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand idbCmd = ObjIdbconn.CreateCommand();

            // BeginTransaction requires the open connection from above; everything in the loop
            // runs on this one transaction.
            IDbTransaction trans = ObjIdbconn.BeginTransaction();
            idbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            idbCmd.Connection = ObjIdbconn;
            // The command is enlisted in the transaction explicitly; providers such as SqlClient
            // reject executing a command on a connection with a pending local transaction unless
            // the command's Transaction is set.
            idbCmd.Transaction = trans;
            
            try
            {
                // Count() on the array equals its Length. Statements run strictly by index and
                // each count is appended right after its statement, so list position i matches
                // ParamStrQuery[i].
                for (int ijk = 0; ijk < ParamStrQuery.Count(); ijk++)
                {
                    idbCmd.CommandText = ParamStrQuery[ijk]; 
                    ObjLstIntNoRec.Add(idbCmd.ExecuteNonQuery());                    
                }
                // Commit is reached only after every statement in the array has executed without
                // throwing.
                trans.Commit();

                             
            }
            catch (Exception ex) // error occurred
            {
                // Rollback is tried first. If Rollback itself throws, its message and stack trace
                // are what the caller receives instead of the statement's; otherwise the
                // statement's error is rethrown with message and stack trace joined.
                try
                {
                    trans.Rollback();                    
                }
                catch (Exception exRollback) // error occurred
                {
                    throw new Exception(exRollback.Message + exRollback.StackTrace);
                }
                throw new Exception(ex.Message + ex.StackTrace);
                                
            }
            finally
            {
                // Runs after Commit, after a rethrown statement error and after a failed rollback
                // alike, so this method does not return or throw with the connection still open.
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }

            return ObjLstIntNoRec;
        }

        /// <summary>
        /// Provider-based transactional batch; statement order, rollback and returned counts follow
        /// the configuration-based overload, after the provider's active check.
        /// </summary>
        public List<int> FunPubStaReturnExecuteNonQuery(int ProviderId, string[] ParamStrQuery)
        {
            List<int> ObjLstIntNoRec = new List<int>();

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            string StrConnectionString = StrProviderDetails[0];            
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);

                if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
                {
                    ObjIdbconn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand idbCmd = ObjIdbconn.CreateCommand();

            IDbTransaction trans = ObjIdbconn.BeginTransaction();
            idbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            idbCmd.Connection = ObjIdbconn;
            idbCmd.Transaction = trans;

            try
            {
                for (int ijk = 0; ijk < ParamStrQuery.Count(); ijk++)
                {
                    idbCmd.CommandText = ParamStrQuery[ijk];                    
                    ObjLstIntNoRec.Add(idbCmd.ExecuteNonQuery());                    
                }
                trans.Commit();
            }
            catch (Exception ex) // error occurred
            {
                try
                {
                    trans.Rollback();
                }
                catch (Exception exRollback) // error occurred
                {
                    throw new Exception(exRollback.Message + exRollback.StackTrace);
                }
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }
            return ObjLstIntNoRec;
        }

        /// <summary>
        /// Lists table names for the configured database, with SQL chosen by DatabaseType. On
        /// Oracle TABS holds tables owned by the connected user; on SQL Server
        /// INFORMATION_SCHEMA.TABLES also lists views. The rows of the first filled table are
        /// returned.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableName()
        {
            DataSet ObjDS = new DataSet();
            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            switch (ObjDatabaseType)
            {
                case DatabaseType.Oracle:
                    IDbCmd.CommandText = "select table_name from tabs";
                    break;
                case DatabaseType.SQLServer:
                    IDbCmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
                    break;
                default:

                    break;
            }
            
            IDbCmd.Connection = ObjIdbconn;
            System.Data.Common.DbDataAdapter ObjAdap;

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);   
            
            ObjAdap.Fill(ObjDS);
            
            // The DataSet is filled before returning, so enumerating the rows does no further
            // database work. Oracle reports the unquoted column as TABLE_NAME, and DataTable
            // column lookup ignores case for a unique name, so reading row["table_name"] works for
            // both databases.
            return ObjDS.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Provider-based table list; same per-database SQL as the configuration-based overload,
        /// run against the provider Row's connection after the active check.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableName(int ProviderId)
        {
            DataSet ObjDS = new DataSet();

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            string StrConnectionString = StrProviderDetails[0];            
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);

            switch (ObjDatabaseType)
            {
                case DatabaseType.Oracle:
                    IDbCmd.CommandText = "select table_name from tabs";
                    break;
                case DatabaseType.SQLServer:
                    IDbCmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
                    break;
                default:

                    break;
            }

            IDbCmd.Connection = ObjIdbconn;
            System.Data.Common.DbDataAdapter ObjAdap;

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);

            ObjAdap.Fill(ObjDS);

            return ObjDS.Tables[0].AsEnumerable(); ;
        }

        /// <summary>
        /// Returns the column names of one table, matching the name case-insensitively by
        /// upper-casing both sides, so "customers" finds CUSTOMERS or Customers. The name goes in
        /// as a bound parameter rather than being pasted into the SQL. On Oracle ALL_TAB_COLUMNS
        /// covers every schema the user can see, so same-named tables in several schemas all add
        /// their columns.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetAllColumn(string ParamTableName)
        {
            DataSet ObjDS = new DataSet();
            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);

            switch (ObjDatabaseType)
            {
                case DatabaseType.Oracle:
                    IDbCmd.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper(:TableName)";
                    break;
                case DatabaseType.SQLServer:
                    IDbCmd.CommandText = "select column_name from information_schema.columns where Upper(table_name) = Upper(@TableName)";
                    break;
                default:

                    break;
            }
            IDbDataParameter ObjParTableName = IDbCmd.CreateParameter();
            // Oracle binds the name without its ":" marker while SQL Server keeps the "@", each
            // matching the placeholder written in its query text above.
            ObjParTableName.ParameterName = ObjDatabaseType == DatabaseType.Oracle ? "TableName" : "@TableName";
            // A null table name is sent as DBNull. Comparing with NULL matches no row, so the
            // result is an empty table rather than an exception.
            ObjParTableName.Value = (object)ParamTableName ?? DBNull.Value;
            IDbCmd.Parameters.Add(ObjParTableName);
            IDbCmd.Connection = ObjIdbconn;
            System.Data.Common.DbDataAdapter ObjAdap;

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);
            
            ObjAdap.Fill(ObjDS);

            return ObjDS.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Provider-based column list; same SQL, parameter naming and null handling as the
        /// configuration-based overload, after the provider's active check.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetAllColumn(int ProviderId, string ParamTableName)
        {
            DataSet ObjDS = new DataSet();

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            string StrConnectionString = StrProviderDetails[0];            
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);

            switch (ObjDatabaseType)
            {
                case DatabaseType.Oracle:
                    IDbCmd.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper(:TableName)";
                    break;
                case DatabaseType.SQLServer:
                    IDbCmd.CommandText = "select column_name from information_schema.columns where Upper(table_name) = Upper(@TableName)";
                    break;
                default:

                    break;
            }
            IDbDataParameter ObjParTableName = IDbCmd.CreateParameter();
            ObjParTableName.ParameterName = ObjDatabaseType == DatabaseType.Oracle ? "TableName" : "@TableName";
            ObjParTableName.Value = (object)ParamTableName ?? DBNull.Value;
            IDbCmd.Parameters.Add(ObjParTableName);
            IDbCmd.Connection = ObjIdbconn;
            System.Data.Common.DbDataAdapter ObjAdap;

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);

            ObjAdap.Fill(ObjDS);

            return ObjDS.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Returns one row per table and column pair. Oracle joins TABS to ALL_TAB_COLUMNS on table
        /// name; SQL Server joins sys.tables to INFORMATION_SCHEMA.COLUMNS on name, which leaves
        /// views out. Headings differ: Oracle gives TABLE_NAME and COLUMN_NAME, SQL Server gives
        /// name and Column_Name.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableDetails()
        {
            DataSet ObjDS = new DataSet();

            string StrConnectionString = this.FunPriStaGetConnectionString();
            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            System.Data.Common.DbDataAdapter ObjAdap;

            switch (ObjDatabaseType)
            {
                case DatabaseType.Oracle:
                    IDbCmd.CommandText = "select tabs.table_name, all_tab_columns.column_name from all_tab_columns join tabs ON tabs.table_name = all_tab_columns.table_name";
                    break;
                case DatabaseType.SQLServer:
                    IDbCmd.CommandText = "select t.name, c.Column_Name from sys.tables t INNER JOIN information_schema.columns c ON c.Table_Name = t.Name";
                    break;
                default:

                    break;
            }
            IDbCmd.Connection = ObjIdbconn;
          

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);
            
            ObjAdap.Fill(ObjDS);
            return ObjDS.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// The provider-based variant branches on type itself and uses different SQL from the
        /// configuration-based one. SQL Server columns come from INFORMATION_SCHEMA.COLUMNS alone,
        /// so view columns are included; Excel providers get sheet names with no columns; any other
        /// type returns an empty sequence without connecting.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableDetails(int ProviderId)
        {
            DataSet ObjDS = new DataSet();

            string[] StrProviderDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!Convert.ToBoolean(StrProviderDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            string StrConnectionString = StrProviderDetails[0];            
            DatabaseType ObjDatabaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), StrProviderDetails[1]);

            switch (ObjDatabaseType)
            {
                case DatabaseType.Oracle:
                    IDbConnection ObjIdbOraconn;
                    try
                    {
                        ObjIdbOraconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                        ObjIdbOraconn.Open();
                        ObjIdbOraconn.Close();
                    }
                    catch
                    {
                        // This catch discards the underlying message, so only "Connection Failed"
                        // reaches the caller, unlike the other probes that append the original
                        // message in parentheses.
                        throw new Exception("Connection Failed");
                    }

                    IDbCommand IDbOraCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
                    IDbOraCmd.CommandText = "select tabs.table_name, all_tab_columns.column_name from all_tab_columns join tabs ON tabs.table_name = all_tab_columns.table_name";
                    IDbOraCmd.Connection = ObjIdbOraconn;
                    System.Data.Common.DbDataAdapter ObjOraAdap;

                    ObjOraAdap = ClsDataFactory.CreateAdapter(IDbOraCmd, ObjDatabaseType);

                    ObjOraAdap.Fill(ObjDS);
                    return ObjDS.Tables[0].AsEnumerable();

                case DatabaseType.SQLServer:
                    IDbConnection ObjIdbSqlconn;
                    try
                    {
                        ObjIdbSqlconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                        ObjIdbSqlconn.Open();
                        ObjIdbSqlconn.Close();
                    }
                    catch
                    {
                        throw new Exception("Connection Failed");
                    }

                    IDbCommand IDbSqlCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
                    // Headings here are TABLE_NAME and COLUMN_NAME, matching the Oracle branch,
                    // rather than the name and Column_Name pair of the configuration-based
                    // overload.
                    IDbSqlCmd.CommandText = "SELECT TABLE_NAME,COLUMN_NAME FROM information_schema.columns";
                    IDbSqlCmd.Connection = ObjIdbSqlconn;
                    System.Data.Common.DbDataAdapter ObjSqlAdap;

                    ObjSqlAdap = ClsDataFactory.CreateAdapter(IDbSqlCmd, ObjDatabaseType);

                    ObjSqlAdap.Fill(ObjDS);
                    return ObjDS.Tables[0].AsEnumerable();

                case DatabaseType.Excel:
                    // For Excel the provider's connection string is used directly as an OLE DB
                    // connection string, with no probe first, since GetExcelSheetNames opens its
                    // own connection. Each sheet name becomes one row with table_name set and
                    // column_name null, so the result has the same two headings as the database
                    // branches.
                    return ConvertStrArrToDT(GetExcelSheetNames(StrConnectionString)).AsEnumerable();

                default:
                    // Types other than Oracle, SQLServer and Excel get the rows of a new table
                    // with no columns and no rows, so the caller sees an empty sequence rather
                    // than an exception.
                    DataTable ObjDefault = new DataTable();
                    return ObjDefault.AsEnumerable();

            }
          

           
        }


        /// <summary>
        /// Shapes a string array like the schema queries' output: a table_name and a column_name
        /// column of type string, one row per array item in array order.
        /// </summary>
        private DataTable ConvertStrArrToDT(string[] Str)
        {
            DataTable dt = new DataTable();
            
            DataColumn dcTableName = new DataColumn("table_name", typeof(System.String));
            DataColumn dcColumnName = new DataColumn("column_name", typeof(System.String));
            
            dt.Columns.Add(dcTableName);
            dt.Columns.Add(dcColumnName);

            foreach (string item in Str)
            {
                DataRow dr = dt.NewRow();

                dr["table_name"] = item;
                // Sheets have no column list here, so column_name is assigned null on every row.
                dr["column_name"] = null;

                dt.Rows.Add(dr);                        
            }

            return dt;
        }

        /// <summary>
        /// Opens an OLE DB connection with connString and reads the Tables schema rowset, returning
        /// its TABLE_NAME values in rowset order; for a workbook these are the sheets and named
        /// ranges the provider reports. It returns null only when the provider gives no schema
        /// table. The connection and schema table are released in finally on every path.
        /// </summary>
        private string[] GetExcelSheetNames(string connString)
        {
            OleDbConnection ExlCon = null;
            DataTable SchemaTable = null;
            
            try
            {
                ExlCon = new OleDbConnection(connString);
                ExlCon.Open();
                // A null restrictions array returns the whole Tables rowset, unfiltered by
                // catalog, schema, name or table type.
                SchemaTable = ExlCon.GetOleDbSchemaTable
                        (OleDbSchemaGuid.Tables, null);
                    

                if (SchemaTable == null)
                {
                    return null;
                }

                // The array is sized from the row count, so it has one slot per schema row; a
                // workbook the provider reports with no entries yields an empty array, not null.
                String[] excelSheets = new String[SchemaTable.Rows.Count];
                int i = 0;

                foreach (DataRow row in SchemaTable.Rows)
                {
                    excelSheets[i] = row["TABLE_NAME"].ToString();
                    i++;
                }

                return excelSheets;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                // ExlCon is still null only when the OleDbConnection constructor threw, for
                // example on a malformed connection string; closing a connection that never opened
                // does nothing before Dispose runs.
                if (ExlCon != null)
                {
                    ExlCon.Close();
                    ExlCon.Dispose();
                }
                if (SchemaTable != null)
                {
                    SchemaTable.Dispose();
                }                
            }
        }

        /// <summary>
        /// Returns MAX(ColumnName) + 1 as read at this moment, for example max 41 → 42. Nothing
        /// reserves the value. An empty table gives 1.
        /// </summary>
        public int FunPubGetNextId(string TableName, string ColumnName)
        {

            int id = 0;
            
            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            // TableName and ColumnName are placed into the SQL text exactly as given, so they have
            // to be plain identifiers; for ("Orders", "OrderId") the text becomes "select
            // max(OrderId) AS Id FROM Orders".
            IDbCmd.CommandText = "select max(" + ColumnName + ") AS Id FROM " + TableName;
            IDbCmd.Connection = ObjIdbconn;

            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();               
            }           

            try
            {
                object ObjMaxId = IDbCmd.ExecuteScalar();
                // MAX over no rows yields one row holding NULL, read back as DBNull and mapped to
                // 0. Any other value goes through Convert.ToInt32, which throws for a maximum that
                // is non-numeric or lies outside the int range.
                id = ObjMaxId == DBNull.Value ? 0 : Convert.ToInt32(ObjMaxId);
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }

            // A maximum of int.MaxValue wraps to int.MinValue here unless the project compiles
            // with overflow checking.
            return id+1;
        }


        public int FunPubStaReturnExecuteNonQuery_SP(string ParamStrSPName,string RptDate)
        {
            int IntNoRec = 0;            
            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            IDbCmd.CommandType = CommandType.StoredProcedure;

            IDbCmd.CommandText = ParamStrSPName;
            IDbCmd.Connection = ObjIdbconn;

            IDbDataParameter ObjPar = IDbCmd.CreateParameter();
            ObjPar.ParameterName = "@P_DATE";

            ObjPar.Value = RptDate;

            IDbCmd.Parameters.Add(ObjPar);
            
            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }

            try
            {
                IntNoRec = IDbCmd.ExecuteNonQuery();
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }
          
            return IntNoRec;
        }

        /// <summary>
        /// Runs a guard query and, only when it returns no rows, executes the statements of
        /// ObjLstStrLocQuery in list order. The dictionary holds exactly one entry: key -1 with a
        /// null list when the guard found rows and nothing ran, or key 1 with the counts in
        /// statement order. No transaction is used, so when a statement throws, the ones before it
        /// have already run and the caller gets the exception and no dictionary.
        /// </summary>
        public Dictionary<int, List<int>> FunPubConditionalExecuteNonQuery(
            string ObjStrLocCondQuery, List<string> ObjLstStrLocQuery)
        {
            Dictionary<int, List<int>> DicQueryId = new Dictionary<int, List<int>>();

            string StrConnectionString = this.FunPriStaGetConnectionString();         
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);

            IDbCmd.CommandText = ObjStrLocCondQuery;
            IDbCmd.Connection = ObjIdbconn;

            // The connection is opened explicitly here, so Fill below leaves it open afterwards
            // and the statements can reuse it; the check inside the loop reopens it only if it was
            // found closed.
            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
            {
                ObjIdbconn.Open();
            }

            DataSet objDS = new DataSet();
            System.Data.Common.DbDataAdapter ObjAdap;

            ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);
            
            try
            {
                ObjAdap.Fill(objDS);

                // The guard must produce a result set, since Tables[0] is read unconditionally.
                // Any row at all counts as the guard being met, whatever it holds: a SELECT
                // COUNT(*) returns one row even when the count is 0, and so stops every statement.
                if (objDS.Tables[0].Rows.Count > 0)
                {
                    DicQueryId.Add(-1, null);

                    if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                    {
                        ObjIdbconn.Close();
                    }
                
                    return DicQueryId;
                }

                List<int> ObjLstIntNoRec = new List<int>();
                // The guard's command object is reused with only CommandText changed. An empty
                // statement list yields key 1 with an empty count list.
                foreach (string item in ObjLstStrLocQuery)
                {
                    IDbCmd.CommandText = item;
                    if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
                    {
                        ObjIdbconn.Open();
                    }
                    ObjLstIntNoRec.Add(IDbCmd.ExecuteNonQuery());                
                }
                DicQueryId.Add(1, ObjLstIntNoRec);
            }
            finally
            {
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }

            return DicQueryId;
        }

        /// <summary>
        /// Processes ClsConditionalQuery items in one of two modes chosen by
        /// ObjBoolInsertSatisfiedQueries. Returned entries use PropPubIntQueryStatus -1 for an item
        /// whose condition query returned rows, 0 for an item without a condition query in deferred
        /// mode, and 1 for items executed by the deferred all-or-nothing pass.
        /// </summary>
        public List<ClsConditionalReturn> FunPubConditionalExecuteNonQuery(List<ClsConditionalQuery> ObjLstLocQueries, bool ObjBoolInsertSatisfiedQueries)
        {
            List<ClsConditionalReturn> ObjLstCondRtnQueries = new List<ClsConditionalReturn>();

            string StrConnectionString = this.FunPriStaGetConnectionString();            
            DatabaseType ObjDatabaseType = this.FunPriStaGetDatabaseType();
            IDbConnection ObjIdbconn;

            try
            {
                ObjIdbconn = ClsDataFactory.CreateConnection(StrConnectionString, ObjDatabaseType);
                ObjIdbconn.Open();
                ObjIdbconn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            // One command object serves every condition and statement; its Connection is
            // reassigned per item but always to the same connection.
            IDbCommand IDbCmd = ClsDataFactory.CreateCommand(ObjDatabaseType);
            try
            {
                foreach (ClsConditionalQuery objConQue in ObjLstLocQueries)
                {
                    IDbCmd.Connection = ObjIdbconn;
                
                    // An item with a condition query only records an entry when that query returns
                    // rows. When it returns none, nothing is added; immediate mode runs its statements
                    // below, and deferred mode leaves them to the all-or-nothing pass.
                    if (objConQue.PropPubStrCondQuery != null)
                    {
                        IDbCmd.CommandText = objConQue.PropPubStrCondQuery;
                        if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
                        {
                            ObjIdbconn.Open();
                        }
                        DataSet objDS = new DataSet();
                        System.Data.Common.DbDataAdapter ObjAdap;

                        ObjAdap = ClsDataFactory.CreateAdapter(IDbCmd, ObjDatabaseType);
                    
                        // Once opened explicitly, the connection stays open across Fill, so later
                        // condition queries and statements keep using it until the finally closes
                        // it.
                        ObjAdap.Fill(objDS);
                        if (objDS.Tables[0].Rows.Count > 0)
                        {
                            // The matched item's statements are skipped and its list of counts is
                            // null. In immediate mode later items are still processed.
                            ObjLstCondRtnQueries.Add(new ClsConditionalReturn { PropPubStrQueryId = objConQue.PropPubStrQueryId, PropPubIntQueryStatus = -1, PropPubIntNoOfRowsAffected = null });
                            continue;
                        }
                        if (!ObjBoolInsertSatisfiedQueries)
                        {
                            continue;
                        }
                    }

                    // A fresh count list per item. In deferred mode an item without a condition
                    // query is given this list while it is still empty, so its status 0 entry
                    // carries no counts.
                    List<int> ObjLstIntNoRec = new List<int>();
                    // Immediate mode: statements of an item without a condition query, or whose
                    // condition query returned no row, run as soon as the item is reached, in list
                    // order. Their counts are collected, but no entry is added for the item.
                    if (ObjBoolInsertSatisfiedQueries)
                    {                    
                        foreach (string strQueryAtomic in objConQue.PropPubStrExeQuery)
                        {
                            IDbCmd.CommandText = strQueryAtomic;

                            if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
                            {
                                ObjIdbconn.Open();
                            }
                            ObjLstIntNoRec.Add(IDbCmd.ExecuteNonQuery());
                        }
                        // These counts are dropped when the loop moves on, so in immediate mode
                        // callers learn only which items were skipped, not how many rows the
                        // executed statements changed.
                        continue;
                    }
                    else
                    {
                        // Reached only in deferred mode by items without a condition query,
                        // because items whose condition returned no rows took the continue above
                        // without adding anything.
                        ObjLstCondRtnQueries.Add(new ClsConditionalReturn { PropPubStrQueryId = objConQue.PropPubStrQueryId, PropPubIntQueryStatus = 0, PropPubIntNoOfRowsAffected = ObjLstIntNoRec });
                    }
                }

                if (ObjBoolInsertSatisfiedQueries == false)
                {
                    List<ClsConditionalReturn> objtemp = new List<ClsConditionalReturn>();
                
                    // Entries exist only with status -1 or 0, so this holds exactly when no
                    // condition query returned rows. For items A (condition returns none), B (no
                    // condition) and C (condition returns none) the list is [B:0], the test passes
                    // and all three run; if C's condition had returned a row the list would be
                    // [B:0, C:-1] and nothing runs. An empty input list also passes and returns an
                    // empty list.
                    if (ObjLstCondRtnQueries.Where(dr => dr.PropPubIntQueryStatus == 0).Count() == ObjLstCondRtnQueries.Count())
                    {
                        // Walks the original item list rather than the entries, so items whose
                        // condition returned no rows run too, without their conditions being
                        // queried again. Each item yields one status 1 entry, in input order, with
                        // counts in statement order. No transaction surrounds this pass, so a
                        // failing statement leaves earlier ones applied and propagates.
                        foreach (ClsConditionalQuery objConQue in ObjLstLocQueries)
                        {
                            List<int> ObjLstIntNoRec = new List<int>();
                            foreach (string strQueryAtomic in objConQue.PropPubStrExeQuery)
                            {
                                IDbCmd.CommandText = strQueryAtomic;
                                if (ObjIdbconn.State == ConnectionState.Closed && ObjIdbconn != null)
                                {
                                    ObjIdbconn.Open();
                                }
                                ObjLstIntNoRec.Add(IDbCmd.ExecuteNonQuery());
                            }
                            objtemp.Add(new ClsConditionalReturn { PropPubStrQueryId = objConQue.PropPubStrQueryId, PropPubIntQueryStatus = 1, PropPubIntNoOfRowsAffected = ObjLstIntNoRec });                        
                        }
                        if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                        {
                            ObjIdbconn.Close();
                        }
                        return objtemp;
                    }
                    else
                    {
                        if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                        {
                            ObjIdbconn.Close();
                        }
                        // Deferred mode with at least one matched condition: nothing has been
                        // executed, and the caller gets the -1 and 0 entries to see which items
                        // blocked the batch.
                        return ObjLstCondRtnQueries;
                    }

                }
            }
            finally
            {
                // Closes the connection however the method leaves, including when a condition
                // query or statement throws; closing an already closed connection is skipped by
                // the state check.
                if (ObjIdbconn.State == System.Data.ConnectionState.Open)
                {
                    ObjIdbconn.Close();
                }
            }
           
            // Reached only in immediate mode; the list then holds only status -1 entries for items
            // whose condition returned rows, while items that were executed have no entry.
            return ObjLstCondRtnQueries;

        }
    }
}
