/*
 * Builds a two-level list of table names, each holding its column names, from the table details
 * returned for a provider id. The IsLoadTableColumnList app setting switches loading off; then an
 * empty list is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Configuration;


namespace CommonClass
{
    public class ClsCollapsibleList
    {
        public string Id { get; set; }
        public List<ClsCollapsibleList> LstT { get; set; }
        public List<ClsCollapsibleList> FunAllT(string ProviderId)
        {
            // A missing key gives false, since Convert.ToBoolean of a null string returns false;
            // only an unparsable value keeps this true, because its exception is swallowed.
            bool IsGetTableColumnList = true;
            try
            {
                IsGetTableColumnList = Convert.ToBoolean(ConfigurationSettings.AppSettings["IsLoadTableColumnList"]);
            }
            catch { }

            List<ClsCollapsibleList> LstTable = new List<ClsCollapsibleList>();

            if (IsGetTableColumnList)
            {
                // Int32.Parse throws if ProviderId is not a whole number.
                var AllTableDetails = new ClsSqlQuerys().FunPubReturnDataSetTableDetails(Int32.Parse(ProviderId)).AsEnumerable();

                // Distinct keeps first-seen order, so rows for t1, t2, t1 give nodes t1 then t2.
                foreach (var TableName in AllTableDetails.Select(dr => dr["table_name"].ToString()).Distinct())
                {
                    ClsCollapsibleList CC = new ClsCollapsibleList();
                    CC.Id = TableName;
                    // Leaf nodes only set Id; their LstT stays null.
                    CC.LstT = (from dr in AllTableDetails
                               where dr["table_name"].ToString() == TableName
                               select new ClsCollapsibleList { Id = dr["column_name"].ToString() }
                               ).ToList();
                    LstTable.Add(CC);
                }
            }

            return LstTable;
        }
    }

}
