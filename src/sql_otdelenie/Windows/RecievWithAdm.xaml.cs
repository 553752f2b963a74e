/*
 * Page that emails the user's text to a fixed administrator address over SMTP with SSL. The typed
 * work type becomes the subject, and the last signed-in user is the sender's display name. The
 * sender password comes from the SenderPassword app setting; a failed send shows an error message
 * instead of throwing.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace sql_otdelenie.Windows
{
    /// <summary>
    /// Логика взаимодействия для RecievWithAdm.xaml
    /// </summary>
    public partial class RecievWithAdm : Page
    {
        public RecievWithAdm()
        {
            InitializeComponent();
        }

        private void btnReciev_Click(object sender, RoutedEventArgs e)
        {
            using var smtp = new SmtpClient("smtp.mail.ru");
            // Credentials is assigned after this line and replaces the default credentials, so the
            // named account is the one used to authenticate.
            smtp.UseDefaultCredentials = true;
            smtp.EnableSsl = true;
            NetworkCredential net = new NetworkCredential("sender@mail.example", ConfigurationManager.AppSettings["SenderPassword"]);
            smtp.Credentials = net;

            MailAddress from = new MailAddress("sender@mail.example", Classes.RegistryKey.GetRegistryKey("LastUser"));
            MailAddress to = new MailAddress("receiver@mail.example", "Test2");
            using MailMessage m = new MailMessage(from, to);
            MailAddress replyTo = new MailAddress("receiver@mail.example");
            // Replies also go to the administrator address.
            m.ReplyToList.Add(replyTo);
            m.Subject = TypeOfWork.Text;
            // UTF-8 for both the subject and the body keeps Cyrillic text intact.
            m.SubjectEncoding = Encoding.UTF8;
            m.Body = txtProblem.Text;
            m.BodyEncoding = Encoding.UTF8;
            m.IsBodyHtml = false;
            // Only the send is inside the try; exceptions thrown while building the client or the
            // message are not caught here.
            try
            {
                smtp.Send(m);
            }
            catch (Exception)
            {
                MessageBox.Show("Не удалось отправить сообщение администратору, пожалуйста попробуйте позже", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
