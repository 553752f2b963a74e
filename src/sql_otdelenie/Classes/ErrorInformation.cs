/*
 * Mails the text in ErrorText as a plain UTF-8 message from a fixed sender account to a fixed
 * recipient over SSL. The sender's display name is the LastUser registry value, and the account
 * password comes from the ErrorSenderPassword app setting. Client and message are disposed when
 * the method ends.
 */
using System.Linq;
using System.Text;

namespace sql_otdelenie.Classes
{
    class ErrorInformation
    {
        public string ErrorText = "NULL";

        public void SendErrorToAdmin()
        {
            using System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient("smtp.mail.ru")
            {
                UseDefaultCredentials = true,
                EnableSsl = true
            };

            System.Net.NetworkCredential credentials = new System.Net.NetworkCredential("error-sender@mail.example", System.Configuration.ConfigurationManager.AppSettings["ErrorSenderPassword"]);
            // Assigned after UseDefaultCredentials is set, so these account credentials replace
            // the default ones.
            client.Credentials = credentials;

            System.Net.Mail.MailAddress from = new System.Net.Mail.MailAddress("error-sender@mail.example", RegistryKey.GetRegistryKey("LastUser"));
            System.Net.Mail.MailAddress to = new System.Net.Mail.MailAddress("error-receiver@mail.example", "Test2");

            using System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(from, to);

            System.Net.Mail.MailAddress replyTo = new System.Net.Mail.MailAddress("error-receiver@mail.example");
            message.ReplyToList.Add(replyTo);

            message.Subject = "[debug] Вызвано исключение в работе пользователя";
            message.SubjectEncoding = Encoding.UTF8;

            // A null ErrorText is sent as an empty body.
            message.Body = ErrorText ?? "";
            message.BodyEncoding = Encoding.UTF8;
            message.IsBodyHtml = false;

            // Отправка отчёта не должна прерывать обработку ошибки: сообщение пользователю показывает вызвавшая страница.
            try
            {
                client.Send(message);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
