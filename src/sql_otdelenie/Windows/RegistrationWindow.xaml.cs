/*
 * Registers a new account from a username, password and code word. On load the window applies the
 * saved theme and opens the shared database connection. The register handler then uses that
 * connection to compute the next user id, reject a taken username and insert the new row with the
 * password and code word hashed. On success it stores the last user in the registry, logs a
 * registration, closes the connection and shows the login window, hiding itself because closing it
 * shuts the application down.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using sql_otdelenie.Classes;

namespace sql_otdelenie.Windows
{
    /// <summary>
    /// Логика взаимодействия для RegistrationWindow.xaml
    /// </summary>
    public partial class RegistrationWindow
    {
        private readonly PaletteHelper _paletteHelper = new PaletteHelper();
        dbConnection _dbConnection = new dbConnection();
        MD5Hash _md5Hash = new MD5Hash();
        ActionLogging _log = new ActionLogging();
        /// <summary>
        /// Created together with this window, so the same login window instance is shown again
        /// after a successful registration or when going back.
        /// </summary>
        MainWindow _login = new MainWindow();
        private Classes.Information _information = new Classes.Information();

        public bool IsDarkTheme { get; set; }
        /// <summary>
        /// Next user id, filled by getUserID just before the insert uses it.
        /// </summary>
        private double _resultUserID;

        public RegistrationWindow()
        {
            InitializeComponent();
        }

        private void getUserID()
        {
            _resultUserID = Convert.ToDouble(new SqlCommand("SELECT TOP 1 userid FROM login ORDER BY userid Desc",
                _dbConnection.GetConnection()).ExecuteScalar()) + 1;
        }

        private void toggleTheme(object sender, RoutedEventArgs e)
        {
            var theme = _paletteHelper.GetTheme();

            // The assignment records whether the current base theme is dark before branching; each
            // branch then sets IsDarkTheme to the theme it switches to.
            if (IsDarkTheme = theme.GetBaseTheme() == BaseTheme.Dark)
            {
                IsDarkTheme = false;
                theme.SetBaseTheme(Theme.Light);
                // Saving the choice under Theme lets Window_Loaded here and in the password
                // restore window apply it again.
                RegistryKey.SetRegistryKey("Theme", "Light");
            }
            else
            {
                IsDarkTheme = true;
                theme.SetBaseTheme(Theme.Dark);
                RegistryKey.SetRegistryKey("Theme", "Dark");
            }

            _paletteHelper.SetTheme(theme);
        }

        private void btnExit_click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var theme = _paletteHelper.GetTheme();

            // Any other stored value, including none, leaves the current theme as it is.
            if (RegistryKey.GetRegistryKey("Theme") == "Dark")
            {
                theme.SetBaseTheme(Theme.Dark);
                _paletteHelper.SetTheme(theme);
            }
            else if (RegistryKey.GetRegistryKey("Theme") == "Light")
            {
                theme.SetBaseTheme(Theme.Light);
                _paletteHelper.SetTheme(theme);
            }

            try
            {
                _dbConnection.OpenConnection();
            }
            catch (Exception)
            {
                // The failure is only reported and the window stays open; later database calls in
                // regBtn_Click then fail and end in its catch.
                MessageBox.Show("Нет соединения с сервером, пожалуйста попробуйте позже.\nЕсли ошибка не исчезла, то сообщите администратору.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void txtUsername_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus from username to password to code word, and Enter on the code word
            // submits the form.
            if (e.Key == Key.Return)
            {
                txtPassword.Focus();
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtCodeWord.Focus();
            }
        }

        private void txtCodeWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                regBtn_Click(sender, e);
            }
        }

        private void regBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs before validation, so the id query reaches the database even when the form
                // is then rejected.
                getUserID();

                // Fields are checked after trimming, so text of only spaces counts as empty; the
                // same trimmed values are stored below.
                if (String.IsNullOrEmpty(txtUsername.Text.Trim()) || String.IsNullOrEmpty(txtPassword.Password.Trim()) || String.IsNullOrEmpty(txtCodeWord.Text.Trim()))
                {
                    MessageBox.Show("Пожалуйста проверьте корректность введённых данных", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                SqlDataAdapter sda = new SqlDataAdapter("SELECT username FROM login WHERE username = @username", _dbConnection.GetConnection());
                sda.SelectCommand.Parameters.AddWithValue("username", txtUsername.Text.Trim());
                DataTable dt = new DataTable();
                sda.Fill(dt);

                // Any existing row with the same trimmed username stops registration.
                if (dt.Rows.Count > 0)
                {
                    MessageBox.Show("Пользователь с таким именем уже существует", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                SqlCommand cmd = new SqlCommand(
                    "INSERT INTO [login] (userid, username, password, code_word, user_level) values (@userid, @username, @password, @code_word, @user_level)",
                    _dbConnection.GetConnection());
                cmd.Parameters.AddWithValue("userid", _resultUserID);
                cmd.Parameters.AddWithValue("username", txtUsername.Text.Trim());
                // Password and code word are stored only as hashes of their trimmed text; the
                // restore window hashes the code word the same way to find this row.
                cmd.Parameters.AddWithValue("password", _md5Hash.GetHash(txtPassword.Password.Trim()));
                cmd.Parameters.AddWithValue("code_word", _md5Hash.GetHash(txtCodeWord.Text.Trim()));
                // New accounts are stored with level 0, and the success message tells the user to
                // wait for activation.
                cmd.Parameters.AddWithValue("user_level", "0");
                cmd.ExecuteNonQuery();
                RegistryKey.SetRegistryKey("LastUser", txtUsername.Text.Trim());
                _log.loggingType = "Reg";
                _log.LoggingActivation();
                MessageBox.Show("Регистрация прошла успешно, ожидайте активации аккаунта.", "Информация", MessageBoxButton.OK, MessageBoxImage.Information);
                _dbConnection.CloseConnection();
                _login.Show();
                // Hide is used instead of Close because Window_Closing shuts down the whole
                // application.
                this.Hide();
            }
            catch (Exception error)
            {
                // Shows the full exception text for any failure, from the id query to the insert.
                MessageBox.Show(error.ToString());
            }
        }

        private void backToLoginBtn_Click(object sender, RoutedEventArgs e)
        {
            _login.Show();
            this.Hide();
        }

        private void btnInformation_Click(object sender, RoutedEventArgs e)
        {
            _information.ShowInformation();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Application.Current.Shutdown();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Lets the window be dragged by a left-button press anywhere a child control does not
            // handle it.
            DragMove();
        }
    }
}
