/*
 * ServerClosing runs the DNS check in InternetChecking and discards its result.
 */
namespace sql_otdelenie.Classes
{
    class AppClosing
    {
        public void ServerClosing()
        {
            InternetChecking.OK();
        }
    }
}
