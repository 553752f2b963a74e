/*
 * Reports whether name resolution works by attempting one DNS lookup; any exception counts as
 * offline.
 */
using System.Net;

namespace sql_otdelenie.Classes
{
    class InternetChecking
    {
        public static bool OK()
        {
            try
            {
                Dns.GetHostEntry("google.com");
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
