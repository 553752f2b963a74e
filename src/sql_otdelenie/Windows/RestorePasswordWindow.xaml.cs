/*
 * Resets a forgotten password after checking a username against its code word. On load the window
 * applies the saved theme and opens the shared database connection. The restore handler looks up a
 * row matching the username and the hash of the code word, and if one exists, overwrites its
 * password with the hash of the new one. On success it clears the fields, stores the last user,
 * logs a password change, closes the connection and shows the login window, hiding itself because
 * closing it ends the application.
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
    /// Логика взаимодействия для RestorePasswordWindow.xaml
    /// </summary>
    public partial class RestorePasswordWindow
    {
        private readonly PaletteHelper _paletteHelper = new PaletteHelper();
        private dbConnection _dbConnection = new dbConnection();
        private MD5Hash _md5Hash = new MD5Hash();
        private ActionLogging _log = new ActionLogging();
        /// <summary>
        /// Created with this window and shown after a successful reset.
        /// </summary>
        MainWindow _login = new MainWindow();
        private Classes.Information _information = new Classes.Information();

        public bool IsDarkTheme { get; set; }
        /// <summary>
        /// Fixed two-line caption text that depends on no state.
        /// </summary>
        public string MyText => $"Восстановление пароля\nС помощью кодового слова";

        public RestorePasswordWindow()
        {
            InitializeComponent();
        }
        private void toggleTheme(object sender, RoutedEventArgs e)
        {
            var theme = _paletteHelper.GetTheme();

            // Reads whether the current base theme is dark, then each branch flips to the other
            // theme and sets IsDarkTheme to match it.
            if (IsDarkTheme = theme.GetBaseTheme() == BaseTheme.Dark)
            {
                IsDarkTheme = false;
                theme.SetBaseTheme(Theme.Light);
                // Persisting under Theme makes the registration window and this one start with the
                // same choice.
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

            // Only Dark or Light change the theme; any other stored value keeps the current one.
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
                // Only a message is shown; the window stays usable, and a later restore attempt
                // fails into the generic error in restoreBtn_Click.
                MessageBox.Show("Нет соединения с сервером, пожалуйста попробуйте позже.\nЕсли ошибка не исчезла, то сообщите администратору.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void txtUsername_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus from username to new password to code word, and Enter on the code
            // word starts the restore.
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
                restoreBtn_Click(sender, e);
            }
        }

        private void restoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Matches on the trimmed username and on the hash of the trimmed code word, so the
                // code word must equal the one given at registration apart from surrounding
                // spaces.
                SqlDataAdapter sda = new SqlDataAdapter("SELECT username FROM login WHERE username = @username and code_word = @code_word", _dbConnection.GetConnection());
                sda.SelectCommand.Parameters.AddWithValue("username", txtUsername.Text.Trim());
                sda.SelectCommand.Parameters.AddWithValue("code_word", _md5Hash.GetHash(txtCodeWord.Text.Trim()));
                DataTable dt = new DataTable();
                sda.Fill(dt);

                // An empty result means the name or the code word is wrong; the message does not
                // say which.
                if (dt.Rows.Count <= 0)
                {
                    MessageBox.Show("По указанным данным не найдено ни одного пользователя\nПроверьте корректность введённых данных", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                else
                {
                    // The update repeats both conditions, so it changes only rows that still match
                    // the name and code word.
                    SqlCommand cmd = new SqlCommand(
                        "UPDATE login SET password = @_password WHERE username = @_username and code_word = @_code_word",
                        _dbConnection.GetConnection());
                    // The new password is hashed from its trimmed text, the same way
                    // RegistrationWindow stores it, so the login check can compare it.
                    cmd.Parameters.AddWithValue("_password", _md5Hash.GetHash(txtPassword.Password.Trim()));
                    cmd.Parameters.AddWithValue("_username", txtUsername.Text.Trim());
                    cmd.Parameters.AddWithValue("_code_word", _md5Hash.GetHash(txtCodeWord.Text.Trim()));
                    cmd.ExecuteNonQuery();
                    RegistryKey.SetRegistryKey("LastUser", txtUsername.Text.Trim());
                    // The entered values are cleared before the window is hidden.
                    txtUsername.Clear();
                    txtPassword.Clear();
                    txtCodeWord.Clear();
                    MessageBox.Show("Пароль успешно восстановлен", "Информация", MessageBoxButton.OK, MessageBoxImage.Information);
                    _log.loggingType = "Change PW";
                    _log.LoggingActivation();
                    _dbConnection.CloseConnection();
                    _login.Show();
                    this.Hide();
                }
            }
            catch (Exception)
            {
                // Any exception, including a missing connection, is reduced to this generic
                // message without its details.
                MessageBox.Show("Восстановление пароля невозможно, произошла ошибка", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void backToRegBtn_Click(object sender, RoutedEventArgs e)
        {
            // A new registration window is created on each click rather than reusing one.
            RegistrationWindow reg = new RegistrationWindow();
            reg.Show();
            // Hide rather than Close, since Window_Closing would shut down the application.
            this.Hide();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void btnInformation_Click(object sender, RoutedEventArgs e)
        {
            _information.ShowInformation();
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
