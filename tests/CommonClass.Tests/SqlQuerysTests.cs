/*
 * Checks the ClsSqlQuerys overloads that use the configured connection. These cover DataSets, row
 * counts, scalars, batches that commit or roll back together, stored procedures with a date or
 * with output parameters, schema listings, next-id lookup and guarded batches. Tests create their
 * own tables and procedures through Run before asserting, and each uses its own table name so
 * tests never read one another's rows. Counting goes through Count so results are compared as long
 * whatever numeric type the driver returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace CommonClass.Tests
{
    /// <summary>
    /// The jobs on the configured connection (ConnectionString and DatabaseType of App.config),
    /// against the stand-in database that stubs/start-db starts.
    /// </summary>
    public class SqlQuerysTests
    {
        private readonly ClsSqlQuerys ObjSql = new ClsSqlQuerys();

        /// <summary>
        /// Each statement goes through the single-statement overload in turn. The first one that
        /// fails throws and stops the rest.
        /// </summary>
        private void Run(params string[] StrQueries)
        {
            foreach (string StrQuery in StrQueries)
            {
                ObjSql.FunPubStaReturnExecuteNonQuery(StrQuery);
            }
        }

        private long Count(string StrTable)
        {
            return Convert.ToInt64(ObjSql.FunPubStaReturnExecuteScalar("select count(*) from " + StrTable));
        }

        [Fact]
        public void ReturnDataSet_FillsOneTablePerQuery()
        {
            // A single query fills the table under the DbDataAdapter default name "Table".
            Assert.Equal("a", ObjSql.FunPubStaReturnDataSet("select 'a' as v").Tables["Table"].Rows[0]["v"]);

            DataSet ObjDS = ObjSql.FunPubStaReturnDataSet(new[] { "select 'a' as v", "select 'b' as v union select 'c'" });
            Assert.Equal(new[] { "0", "1" }, ObjDS.Tables.Cast<DataTable>().Select(dt => dt.TableName));
            // The union returns two rows, 'b' and 'c', in the table named "1".
            Assert.Equal(2, ObjDS.Tables["1"].Rows.Count);
        }

        [Fact]
        public void ReturnDataSet_ReadsTheConnectionStringUnderTheKey()
        {
            // The second argument is a key naming a connection string. "CDRExtraction" is expected
            // to reach the database, while "NoServer" is expected to fail with a wrapped
            // "Connection Failed (" message.
            Assert.Equal("k", ObjSql.FunPubStaReturnDataSet("select 'k' as v", "CDRExtraction").Tables[0].Rows[0]["v"]);

            Exception ObjEx = Assert.ThrowsAny<Exception>(() => ObjSql.FunPubStaReturnDataSet("select 1", "NoServer"));
            Assert.StartsWith("Connection Failed (", ObjEx.Message);
        }

        [Fact]
        public void CheckConnection_TrueOnAWorkingConnectionAndThrowsOnAnUnknownType()
        {
            string StrConn = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            // The type "Oracle" is accepted and reaches the database through the Oracle client
            // classes. An unknown type throws rather than returning false.
            Assert.True(ObjSql.FunPubBoolCheckConnection(StrConn, "Oracle"));
            Assert.ThrowsAny<Exception>(() => ObjSql.FunPubBoolCheckConnection(StrConn, "Sybase"));
        }

        [Fact]
        public void ExecuteNonQueryAndScalar_WriteAndReadOneValue()
        {
            Run("drop table if exists cc_scalar", "create table cc_scalar (Id int, Name varchar(20))");
            // The two-row insert reports 2 rows affected, and the scalar then returns the Name of
            // Id 2 as text.
            Assert.Equal(2, ObjSql.FunPubStaReturnExecuteNonQuery("insert into cc_scalar values (1, 'one'), (2, 'two')"));
            Assert.Equal("two", ObjSql.FunPubStaReturnExecuteScalar("select Name from cc_scalar where Id = 2"));
        }

        [Fact]
        public void ExecuteNonQueryBatch_CommitsAllOrRollsBack()
        {
            Run("drop table if exists cc_batch", "create table cc_batch (Id int primary key)");
            // One count per statement comes back in order: 1 for the first insert, 2 for the
            // second.
            Assert.Equal(new List<int> { 1, 2 }, ObjSql.FunPubStaReturnExecuteNonQuery(new[] { "insert into cc_batch values (1)", "insert into cc_batch values (2), (3)" }));

            // Key 1 already exists, so the second statement fails and the insert of 4 is undone
            // too; the count stays at 3.
            Assert.ThrowsAny<Exception>(() => ObjSql.FunPubStaReturnExecuteNonQuery(new[] { "insert into cc_batch values (4)", "insert into cc_batch values (1)" }));
            Assert.Equal(3, Count("cc_batch"));
        }

        [Fact]
        public void DatedProcedures_PassTheDateAsP_DATE()
        {
            Run("drop table if exists cc_dated", "create table cc_dated (RptDate varchar(10))",
                "drop procedure if exists cc_dated_load",
                "create procedure cc_dated_load(IN P_DATE varchar(10)) insert into cc_dated values (P_DATE)");

            // Both the two-argument overload and the _SP variant call the procedure with the date
            // as its P_DATE input. Each call inserts one row, and the dates sort correctly as text
            // because they are year-first.
            ObjSql.FunPubStaReturnExecuteNonQuery("cc_dated_load", "2026-12-01");
            ObjSql.FunPubStaReturnExecuteNonQuery_SP("cc_dated_load", "2026-12-02");
            Assert.Equal(new[] { "2026-12-01", "2026-12-02" }, ObjSql.FunPubStaReturnDataSet("select RptDate from cc_dated order by RptDate").Tables[0].AsEnumerable().Select(dr => dr["RptDate"].ToString()));
        }

        [Fact]
        public void ReportProcedure_ReturnsItsThreeOutputs()
        {
            Run("drop procedure if exists cc_report",
                "create procedure cc_report(IN requestId int, IN securityToken varchar(20), IN reportName varchar(20), IN userId varchar(20), IN reportDate varchar(10), "
                + "OUT statusCode int, OUT statusMessage varchar(500), OUT recordCount int) "
                + "begin set statusCode = requestId * 2; set statusMessage = concat(reportName, ' for ', userId, ' on ', reportDate, ' ', securityToken); set recordCount = 8; end");

            int IntStatusCode = 0, IntRecordCount = 0;
            string StrStatusMessage = "";
            // Inputs go in the procedure's order: requestId, securityToken, reportName, userId,
            // reportDate. The three ref arguments receive the outputs, so 21 comes back as 21 * 2
            // = 42, the message is the concatenation, and the record count is the fixed 8.
            ObjSql.FunPubStaReturnExecuteNonQuery("cc_report", 21, "tok", "Daily", "u1", "2026-12-01", ref IntStatusCode, ref StrStatusMessage, ref IntRecordCount);
            Assert.Equal(42, IntStatusCode);
            Assert.Equal("Daily for u1 on 2026-12-01 tok", StrStatusMessage);
            Assert.Equal(8, IntRecordCount);
        }

        [Fact]
        public void TablesAndColumns_AreListed()
        {
            Run("drop table if exists CC_List", "create table CC_List (Id int, Name varchar(20))");

            // The listing keeps the table name's created case, CC_List, while the column lookup
            // finds the same table when given "cc_list".
            Assert.Contains("CC_List", ObjSql.FunPubReturnDataSetTableName().Select(dr => dr["table_name"].ToString()));
            Assert.Equal(new[] { "Id", "Name" }, ObjSql.FunPubReturnDataSetAllColumn("cc_list").Select(dr => dr["column_name"].ToString()));
            Assert.Equal(new[] { "CC_List.Id", "CC_List.Name" }, ObjSql.FunPubReturnDataSetTableDetails().Where(dr => dr["table_name"].ToString() == "CC_List").Select(dr => dr["table_name"] + "." + dr["column_name"]));
        }

        [Fact]
        public void GetNextId_IsMaxPlusOne()
        {
            Run("drop table if exists cc_ids", "create table cc_ids (Id int)");
            // An empty table gives 1. After 7 and 41 are inserted it gives 41 + 1 = 42, so the
            // result follows the maximum and not the row count.
            Assert.Equal(1, ObjSql.FunPubGetNextId("cc_ids", "Id"));
            Run("insert into cc_ids values (7), (41)");
            Assert.Equal(42, ObjSql.FunPubGetNextId("cc_ids", "Id"));
        }

        [Fact]
        public void GuardedStatements_RunOnlyWhenTheGuardFindsNoRow()
        {
            Run("drop table if exists cc_guard", "create table cc_guard (Id int)");
            List<string> ObjLstQueries = new List<string> { "insert into cc_guard values (1)", "insert into cc_guard values (2), (3)" };

            // The guard query finds no row, so both statements run, and their counts [1, 2] come
            // back under key 1.
            Dictionary<int, List<int>> ObjRan = ObjSql.FunPubConditionalExecuteNonQuery("select Id from cc_guard", ObjLstQueries);
            Assert.Equal(new List<int> { 1, 2 }, ObjRan[1]);

            Dictionary<int, List<int>> ObjBlocked = ObjSql.FunPubConditionalExecuteNonQuery("select Id from cc_guard", ObjLstQueries);
            // Now the guard finds rows, so nothing runs. The only key is -1, holding null, and the
            // table keeps its 3 rows.
            Assert.Equal(new[] { -1 }, ObjBlocked.Keys);
            Assert.Null(ObjBlocked[-1]);
            Assert.Equal(3, Count("cc_guard"));
        }

        [Fact]
        public void ConditionalBatch_DeferredRunsAllOrNothing()
        {
            Run("drop table if exists cc_cond", "create table cc_cond (Id int)");
            List<ClsConditionalQuery> ObjLstItems = new List<ClsConditionalQuery>
            {
                new ClsConditionalQuery { PropPubStrQueryId = "A", PropPubStrCondQuery = "select Id from cc_cond where Id = 9", PropPubStrExeQuery = new List<string> { "insert into cc_cond values (1)" } },
                new ClsConditionalQuery { PropPubStrQueryId = "B", PropPubStrExeQuery = new List<string> { "insert into cc_cond values (9)", "insert into cc_cond values (2), (3)" } }
            };

            // With false, every item runs. A's guard finds no Id 9 and B has no guard, so A
            // reports status 1 with [1] and B reports [1, 2]. That leaves rows 1, 9, 2 and 3.
            List<ClsConditionalReturn> ObjRan = ObjSql.FunPubConditionalExecuteNonQuery(ObjLstItems, false);
            Assert.Equal(new[] { "A:1:1", "B:1:1,2" }, ObjRan.Select(r => r.PropPubStrQueryId + ":" + r.PropPubIntQueryStatus + ":" + string.Join(",", r.PropPubIntNoOfRowsAffected)));

            // On the second call A's guard finds the 9 that B inserted, so nothing runs. A is
            // reported as -1 with null counts, and B as 0 with counts that are not null. The count
            // stays at 4.
            List<ClsConditionalReturn> ObjBlocked = ObjSql.FunPubConditionalExecuteNonQuery(ObjLstItems, false);
            Assert.Equal(new[] { "A:-1:True", "B:0:False" }, ObjBlocked.Select(r => r.PropPubStrQueryId + ":" + r.PropPubIntQueryStatus + ":" + (r.PropPubIntNoOfRowsAffected == null)));
            Assert.Equal(4, Count("cc_cond"));
        }

        [Fact]
        public void ConditionalBatch_ImmediateRunsItemsThatPassAndReportsBlockedOnes()
        {
            Run("drop table if exists cc_now", "create table cc_now (Id int)", "insert into cc_now values (9)");
            List<ClsConditionalQuery> ObjLstItems = new List<ClsConditionalQuery>
            {
                new ClsConditionalQuery { PropPubStrQueryId = "A", PropPubStrCondQuery = "select Id from cc_now where Id = 9", PropPubStrExeQuery = new List<string> { "insert into cc_now values (1)" } },
                new ClsConditionalQuery { PropPubStrQueryId = "B", PropPubStrExeQuery = new List<string> { "insert into cc_now values (2)" } },
                new ClsConditionalQuery { PropPubStrQueryId = "C", PropPubStrCondQuery = "select Id from cc_now where Id = 8", PropPubStrExeQuery = new List<string> { "insert into cc_now values (3)" } }
            };

            // With true, each item is judged on its own. A is blocked by the existing 9, while B
            // (no guard) and C (no 8 found) insert 2 and 3. Only the blocked A is returned.
            List<ClsConditionalReturn> ObjResult = ObjSql.FunPubConditionalExecuteNonQuery(ObjLstItems, true);
            Assert.Equal(new[] { "A:-1" }, ObjResult.Select(r => r.PropPubStrQueryId + ":" + r.PropPubIntQueryStatus));
            Assert.Equal(new[] { "2", "3", "9" }, ObjSql.FunPubStaReturnDataSet("select Id from cc_now order by Id").Tables[0].AsEnumerable().Select(dr => dr["Id"].ToString()));
        }
    }
}
