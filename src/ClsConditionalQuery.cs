/*
 * Carries a query id, a condition query text and the queries to execute.
 */
using System.Collections.Generic;
namespace CommonClass
{
    public class ClsConditionalQuery
    {
        public string PropPubStrQueryId { get; set; }
        public string PropPubStrCondQuery { get; set; }
        public List<string> PropPubStrExeQuery { get; set; }
    }
}
