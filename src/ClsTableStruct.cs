/*
 * Converts a DataTable into a string grid: column names in table order, plus one list of cell
 * texts per row, aligned index-for-index with those names. The method returns a new instance
 * rather than filling the one it is called on, and leaves the group mapping unset.
 */
using System.Collections.Generic;
using System.Linq;


namespace CommonClass
{
    public class ClsTableStruct
    {

        public List<string> ObjPubLstStrClmnNames { get; set; }
        public List<List<string>> ObjPubLstLstStrData { get; set; }
        public IEnumerable<MapTablesIsGroup> PropPubMapGroups { get; set; }

        /// <summary>
        /// A table with columns but no rows yields the names and an empty data list.
        /// </summary>
        public ClsTableStruct FunPubAllGetTblStructData(System.Data.DataTable ObjLocDtTblData)
        {

            var ObjLocClsRetRes = new ClsTableStruct();
            

            ObjLocClsRetRes.ObjPubLstStrClmnNames = (from System.Data.DataColumn dr 
                                                     in ObjLocDtTblData.Columns
                                                     select dr.ColumnName).ToList();

            var ObjLocLstLstLocRows = new List<List<string>>();

            foreach (System.Data.DataRow ObjLocDtRow in ObjLocDtTblData.Rows)
            {
                var ObjLocLstStrLocTemp = new List<string>();

                foreach(var strClmn in ObjLocClsRetRes.ObjPubLstStrClmnNames)
                {
                    // Cells are read by column name so positions match the name list; database
                    // nulls become empty strings.
                    ObjLocLstStrLocTemp.Add(ObjLocDtRow[strClmn].ToString());
                }
                
                ObjLocLstLstLocRows.Add(ObjLocLstStrLocTemp);
            }

            ObjLocClsRetRes.ObjPubLstLstStrData = ObjLocLstLstLocRows;


            return ObjLocClsRetRes;
        }
    }
}
