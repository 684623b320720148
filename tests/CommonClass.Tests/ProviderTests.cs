/*
 * Checks the ClsSqlQuerys overloads that take a provider number ahead of the query: DataSet
 * filling, single and batched non-queries, scalars, the table and column listings, and the
 * ClsCollapsibleList tree built from them. It also checks that an inactive or unknown provider is
 * refused. Each test drops and recreates its own table first, so reruns against the same database
 * start empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace CommonClass.Tests
{
    /// <summary>
    /// The jobs on a registered provider of XmlDataBase/XML_Providers.xml: provider 1 is active on
    /// the stand-in database, provider 2 is inactive.
    /// </summary>
    public class ProviderTests
    {
        private readonly ClsSqlQuerys ObjSql = new ClsSqlQuerys();

        [Fact]
        public void ReturnDataSet_RunsOnTheProvider()
        {
            Assert.Equal("p", ObjSql.FunPubStaReturnDataSet(1, "select 'p' as v").Tables[0].Rows[0]["v"]);
            // With an array of queries, each table is named by its position as text, so the second
            // query's table is "1".
            Assert.Equal("1", ObjSql.FunPubStaReturnDataSet(1, new[] { "select 0", "select 'q' as v" }).Tables[1].TableName);
        }

        [Fact]
        public void ExecuteNonQueryAndScalar_RunOnTheProvider()
        {
            ObjSql.FunPubStaReturnExecuteNonQuery(1, "drop table if exists cc_prov");
            ObjSql.FunPubStaReturnExecuteNonQuery(1, "create table cc_prov (Id int primary key)");
            Assert.Equal(1, ObjSql.FunPubStaReturnExecuteNonQuery(1, "insert into cc_prov values (1)"));
            // The batch gives one row count per statement, so a single insert of two rows gives
            // [2].
            Assert.Equal(new List<int> { 2 }, ObjSql.FunPubStaReturnExecuteNonQuery(1, new[] { "insert into cc_prov values (2), (3)" }));

            // The second statement repeats primary key 1, so the batch throws and the insert of 4
            // is rolled back with it. The count of 3 below (rows 1, 2, 3) shows the rollback.
            Assert.ThrowsAny<Exception>(() => ObjSql.FunPubStaReturnExecuteNonQuery(1, new[] { "insert into cc_prov values (4)", "insert into cc_prov values (1)" }));
            // Convert.ToInt64 keeps the check independent of the numeric type the driver returns
            // for count(*).
            Assert.Equal(3L, Convert.ToInt64(ObjSql.FunPubStaReturnExecuteScalar(1, "select count(*) from cc_prov")));
        }

        [Fact]
        public void TablesAndColumns_AreListedForTheProvider()
        {
            ObjSql.FunPubStaReturnExecuteNonQuery(1, "drop table if exists cc_provlist");
            ObjSql.FunPubStaReturnExecuteNonQuery(1, "create table cc_provlist (Code int, Label varchar(20))");

            Assert.Contains("cc_provlist", ObjSql.FunPubReturnDataSetTableName(1).Select(dr => dr["table_name"].ToString()));
            // The table is named in upper case here, yet both of its columns are expected back in
            // their created order.
            Assert.Equal(new[] { "Code", "Label" }, ObjSql.FunPubReturnDataSetAllColumn(1, "CC_PROVLIST").Select(dr => dr["column_name"].ToString()));
            Assert.Equal(new[] { "Code", "Label" }, ObjSql.FunPubReturnDataSetTableDetails(1).Where(dr => dr["table_name"].ToString() == "cc_provlist").Select(dr => dr["column_name"].ToString()));
        }

        [Fact]
        public void FunAllT_GivesATableNodePerTableWithItsColumns()
        {
            ObjSql.FunPubStaReturnExecuteNonQuery(1, "drop table if exists cc_tree");
            ObjSql.FunPubStaReturnExecuteNonQuery(1, "create table cc_tree (Id int, Title varchar(20))");

            // FunAllT takes the provider number as text. Single fails if the table node appears
            // twice or not at all, and the node's LstT children are its columns.
            ClsCollapsibleList ObjNode = new ClsCollapsibleList().FunAllT("1").Single(n => n.Id == "cc_tree");
            Assert.Equal(new[] { "Id", "Title" }, ObjNode.LstT.Select(n => n.Id));
        }

        [Fact]
        public void Providers_RefuseTheInactiveAndTheUnknown()
        {
            Exception ObjEx = Assert.ThrowsAny<Exception>(() => ObjSql.FunPubStaReturnExecuteScalar(2, "select 1"));
            Assert.Equal("Provider is In-Active", ObjEx.Message);
            Assert.ThrowsAny<Exception>(() => ObjSql.FunPubStaReturnDataSet(9, "select 1"));
            // A provider number that is not numeric text is expected to raise FormatException
            // rather than be looked up.
            Assert.Throws<FormatException>(() => new ClsCollapsibleList().FunAllT("one"));
        }
    }
}
