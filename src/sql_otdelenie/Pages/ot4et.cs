/*
 * Holds three string values as a plain, settable record with no logic.
 */
namespace sql_otdelenie.Pages
{
    public class ot4et
    {
        public string fio { get; set; }
        public string dr { get; set; }
        public string gr { get; set; }
    }
}
