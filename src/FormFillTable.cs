/*
 * Holds column mapping data: destination-to-mapped column name pairs, a collection of those pairs,
 * and per-column grouping flags.
 */
using System.Collections.Generic;

namespace CommonClass
{
    public class MapTable
    {
        public string DestColmnName { get; set; }
        public string MapColmnName { get; set; }

    }
    public class MapTables
    {
        public IEnumerable<MapTable> LstMapTable { get; set; }
    }
    public class MapTablesIsGroup
    {

        public string MapColmnName { get; set; }
        public bool MapColumnIsGroup { get; set; }
    }



}
