/*
 * Checks that ClsTableStruct turns a DataTable into its column names plus one list of text per
 * row, in column order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace CommonClass.Tests
{
    public class TableStructTests
    {
        [Fact]
        public void GetTblStructData_GivesColumnNamesAndRowsOfText()
        {
            DataTable ObjDt = new DataTable();
            ObjDt.Columns.Add("Id", typeof(int));
            ObjDt.Columns.Add("Name", typeof(string));
            ObjDt.Rows.Add(1, "one");
            // A DBNull in the int column is expected to come out as an empty string, not as "null"
            // or an exception.
            ObjDt.Rows.Add(DBNull.Value, "two");

            ClsTableStruct ObjResult = new ClsTableStruct().FunPubAllGetTblStructData(ObjDt);
            Assert.Equal(new List<string> { "Id", "Name" }, ObjResult.ObjPubLstStrClmnNames);
            Assert.Equal(new List<List<string>> { new List<string> { "1", "one" }, new List<string> { "", "two" } }, ObjResult.ObjPubLstLstStrData);
        }
    }
}
