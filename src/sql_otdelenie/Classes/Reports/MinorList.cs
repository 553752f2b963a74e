/*
 * Holds one report row as three string properties, filled externally.
 */
using System.Data.SqlClient;

namespace sql_otdelenie.Classes.Reports
{
    public class minorList
    {
        public string fio { get; set; }
        public string dr { get; set; }
        public string gr { get; set; }
    }
}
