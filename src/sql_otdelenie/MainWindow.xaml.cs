/*
 * Login window that checks users against a login table and runs the start-up work. On load it
 * shows the release notes once if the FirstLaunch value is "true", applies the saved theme, starts
 * the update check without awaiting it and opens the database connection. If both a saved login
 * and a saved password are non-empty, it fills the fields and runs the same click handler a user
 * would. A successful sign-in checks the user level, stores registry values, logs the action,
 * closes the connection and replaces this window with the main window. The updater compares a
 * remote version string with the assembly version; if the user accepts, it downloads a new
 * executable and hands the file swap to a hidden shell command.
 */
using MaterialDesignThemes.Wpf;
using sql_otdelenie.Classes;
using sql_otdelenie.Windows;
using System;
using System.CodeDom;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Net.Mail;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace sql_otdelenie
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by toggleTheme to match the base theme it switches to.
        /// </summary>
        public bool IsDarkTheme { get; set; }
        /// <summary>
        /// A three-part version such as "1.4.2", compared as a plain string with the server's
        /// reply, so the server must answer in exactly this form or an update is offered on every
        /// start.
        /// </summary>
        string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
        /// <summary>
        /// Friendly name of the app domain, used by the update command as the image name to kill
        /// and as the target name for the rename.
        /// </summary>
        string exeName = AppDomain.CurrentDomain.FriendlyName;
        /// <summary>
        /// Full path of the entry executable; the update command deletes it and starts it again
        /// after the rename.
        /// </summary>
        string exePath = Assembly.GetEntryAssembly().Location;
        /// <summary>
        /// Read once when the window is constructed, so Main's sign-out must clear these values
        /// before it creates a new MainWindow.
        /// </summary>
        private readonly string savedLogin = RegistryKey.GetRegistryKey("Login");
        private readonly string savedPassword = RegistryKey.GetRegistryKey("Password");
        Information _information = new Information();
        private readonly PaletteHelper _paletteHelper = new PaletteHelper();
        dbConnection _dbConnection = new dbConnection();
        /// <summary>
        /// Release notes shown on the first launch after an update and from the update-log button;
        /// the heading reuses the assembly version.
        /// </summary>
        string update = $"Обновление до версии {Assembly.GetExecutingAssembly().GetName().Version.ToString(3)}!\n\n" +
            $"[1] Добавлена система переключения между страницами внутри страниц уже подгруженных во фрейм;\n\n" +
            $"[2] Переделан UI у страниц с регистрацией;\n\n" +
            $"[3] Добавлена возможность регистрации приказов (по группам и студентам);\n\n" +
            $"[4] Добавлена система -AutoSize- у системных контролов;\n\n" +
            $"[5] Исправлена ошибка с пустым выводом страницы при первом появлении формы (теперь как и должно было быть раньше прогружается страница регистрации)\n\n" +
            $"[6] Временно убрана возможность расширения главного окна на максимум\n\n" +
            $"[7] Добавлена кнопка информирования об обновлении в контексном меню\n\n" +
            $"[8] Добавлена возможность сохранять данные для автовхода при желании. Чекбокс находится в контексном меню\n\n" +
            $"[9] При вызове исключений информация разработчику передаётся автоматически при наличии интернет соединения\n\n" +
            $"[10] Добавлена защита данных от пользователей с низким уровнем доступа\n\n" +
            $"[11] Добавлена возможность регистрации приказа на группу\n\n" +
            $"[12] Добавлена возможность переключения между элементами управления с помощью стрелочек (На данный момент переключение возможно только между текстбоксами и дата пикерами. С комбобоксами сейчас проблемы). Рекомендуется использовать Enter\n\n" +
            $"[13] Добавлена защита от регистрации повторных приказов\n\n" +
            $"[14] Исправлен конфликт с системой выхода из аккаунта и передвижением окна\n\n" +
            $"[15] ";

        public MainWindow()
        {

            InitializeComponent();
            // Makes the application folder the working directory, so the relative "new.exe"
            // written by the updater lands beside the executable where the shell rename looks for
            // it.
            System.IO.Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        /// <summary>
        /// Runs the line through cmd /c in a hidden window and returns at once without waiting; in
        /// a chain joined by &amp;&amp;, the shell stops at the first step that fails.
        /// </summary>
        void Cmd(string line)
        {
            var psi = new System.Diagnostics.ProcessStartInfo("cmd", "/c " + line);
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            System.Diagnostics.Process.Start(psi);
        }
        /// <summary>
        /// Sends a GET and returns the body text on a success status, or null on any other status;
        /// network exceptions are not caught here and pass to the caller.
        /// </summary>
        async Task<string> HttpResponse(string line)
        {
            using (HttpClient net = new HttpClient())
            {
                HttpResponseMessage responseMessage = await net.GetAsync(line);
                if (responseMessage.IsSuccessStatusCode)
                {
                    return await responseMessage.Content.ReadAsStringAsync();
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Declared async void, so exceptions after the first await cannot reach Window_Loaded; the
        /// try/catch here is what reports them.
        /// </summary>
        async void Updater()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The server is contacted only when InternetChecking.OK() returns true;
                    // otherwise a message says the check cannot be done.
                    if (InternetChecking.OK())
                    {
                        string lastVersion = await HttpResponse("http://updates.example/data.php?entryKey=version");

                        // A null reply skips the offer; any other reply that differs from the
                        // current version, older or newer, triggers it. For example, "1.4.2"
                        // against "1.4.3", or against "1.4.2" with a trailing newline.
                        if (lastVersion != null && this.currentVersion != lastVersion)
                        {
                            var result = MessageBox.Show("Доступно обновление! Желаете обновить прямо сейчас?", $"Обновление (current version: {this.currentVersion})", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            switch (result)
                            {
                                // Only Yes acts; No leaves the switch and the app continues on the
                                // current version.
                                case MessageBoxResult.Yes:
                                    // Clears the saved credentials and last user and sets
                                    // FirstLaunch to "true" before downloading, so the relaunched
                                    // copy shows the release notes and skips auto-login.
                                    RegistryKey.SetRegistryKey("Login", "");
                                    RegistryKey.SetRegistryKey("Password", "");
                                    RegistryKey.SetRegistryKey("FirstLaunch", "true");
                                    RegistryKey.SetRegistryKey("LastUser", "");
                                    // Streams the download into new.exe in the working directory,
                                    // overwriting any earlier copy; both streams are disposed
                                    // before the shell command runs, so the file is not held open
                                    // during the rename.
                                    using (var stream = await client.GetStreamAsync("https://updates.example/sql_otdelenie.exe"))
                                    using (var file = new FileStream("new.exe", FileMode.Create))
                                        await stream.CopyToAsync(file);

                                    // Force-kills this process by image name, waits a second,
                                    // deletes the old executable, renames new.exe to the old name
                                    // and starts it; the shell goes on after this process dies
                                    // because Cmd does not wait.
                                    Cmd($"taskkill /f /im \"{exeName}\" && timeout /t 1 && del \"{exePath}\" && ren new.exe \"{exeName}\" && \"{exePath}\"");
                                    break;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Интернет соединение не доступно, невозможно проверить наличие обновления.\n", "Упс...", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Не удалось проверить наличие обновления или загрузить его, пожалуйста попробуйте позже.\n", "Упс...", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void exitApp(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        /// <summary>
        /// Lets the borderless window be dragged by pressing the left button anywhere that does not
        /// handle the click itself.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void toggleTheme(object sender, RoutedEventArgs e)
        {
            ITheme theme = _paletteHelper.GetTheme();

            // Assigns and tests in one step: IsDarkTheme first records whether the base theme is
            // dark, then the branch flips to the other theme and stores the choice for
            // Window_Loaded to restore.
            if (IsDarkTheme = theme.GetBaseTheme() == BaseTheme.Dark)
            {
                IsDarkTheme = false;
                theme.SetBaseTheme(Theme.Light);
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

        /// <summary>
        /// Start-up order: release notes, saved theme, update check and connection, then
        /// auto-login.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (RegistryKey.GetRegistryKey("FirstLaunch") == "true")
            {
                MessageBox.Show(update, $"Обновление {currentVersion}", MessageBoxButton.OK, MessageBoxImage.Information);
                RegistryKey.SetRegistryKey("FirstLaunch", "false");
            }
            ITheme theme = _paletteHelper.GetTheme();

            // A missing or unknown value leaves the palette as the XAML defines it.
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
                // Updater returns at its first await, so the connection opens while the version
                // check is still running, and the check's errors are handled inside Updater.
                Updater();
                // If opening fails, the message is shown, but the auto-login below still runs and
                // reports its own failure.
                _dbConnection.OpenConnection();
            }
            catch (Exception)
            {
                MessageBox.Show("Нет соединения с сервером, пожалуйста попробуйте позже.\nЕсли ошибка не исчезла, то сообщите администратору.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Auto-login needs both saved values to be non-empty; after a sign-out or an accepted
            // update both are empty, so the form waits for input.
            if (savedLogin != "" && savedPassword != "")
            {
                txtUsername.Text = savedLogin;
                txtPassword.Password = savedPassword;
                loginBtn_Click(sender, e);
            }
        }

        /// <summary>
        /// Enter moves focus from the user name to the password field.
        /// </summary>
        private void txtUsername_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtPassword.Focus();
            }
        }
        /// <summary>
        /// Enter in the password field submits the form just as the login button does.
        /// </summary>
        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                loginBtn_Click(sender, e);
            }
        }
        /// <summary>
        /// Compares the trimmed login and the MD5Hash result of the trimmed password with the login
        /// table, and accepts only when exactly one row matches.
        /// </summary>
        private void loginBtn_Click(object sender, RoutedEventArgs e)
        {
            string login = txtUsername.Text.Trim();
            string password = txtPassword.Password.Trim();
            MD5Hash _md5 = new MD5Hash();
            ActionLogging _logger = new ActionLogging();

            try
            {

                // Empty input after trimming, including input that was only whitespace, stops here
                // with a message.
                if (login == string.Empty || password == string.Empty)
                {
                    MessageBox.Show("Пожалуйста проверьте корректность введённых данных", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                SqlDataAdapter adapter = new SqlDataAdapter("SELECT * FROM login WHERE username = @username and password = @password", _dbConnection.GetConnection());
                adapter.SelectCommand.Parameters.AddWithValue("@username", login);
                adapter.SelectCommand.Parameters.AddWithValue("@password", _md5.GetHash(password));
                DataTable table = new DataTable();
                adapter.Fill(table);

                // Zero rows and duplicate rows both end at the not-found message.
                if (table.Rows.Count == 1)
                {
                    SqlCommand levelCommand = new SqlCommand("SELECT user_level FROM login WHERE username = @username", _dbConnection.GetConnection());
                    levelCommand.Parameters.AddWithValue("@username", login);
                    double check = Convert.ToDouble(levelCommand.ExecuteScalar());
                    if (check <= 0)
                    {
                        MessageBox.Show("Аккаунт не активирован, пожалуйста свяжитесь с администратором", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    // Stores the plain password, not its hash, because auto-login feeds it back
                    // through this same method, which hashes it again.
                    if (chkBoxSave.IsChecked == true)
                    {
                        RegistryKey.SetRegistryKey("Login", login);
                        RegistryKey.SetRegistryKey("Password", password);
                    }

                    // LastUser is written on every successful sign-in, whether or not the box is
                    // checked; Main shows it as the user name.
                    RegistryKey.SetRegistryKey("LastUser", login);

                    _logger.loggingType = "Login";
                    _logger.LoggingActivation();
                    _dbConnection.CloseConnection();
                    // Hides rather than closes, because closing runs Window_Closing, which shuts
                    // the whole application down.
                    this.Hide();
                    sql_otdelenie.Windows.Main home = new sql_otdelenie.Windows.Main();
                    home.Show();

                }
                else
                {
                    MessageBox.Show("Аккаунт не найден или данные введены не верно.\nПожалуйста проверьте корректность введённых данных", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception)
            {
                // Database, conversion and logging failures in the steps above all end at this one
                // generic message.
                MessageBox.Show("Вход невозможен, произошла ошибка", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        private void signupBtn_Click(object sender, RoutedEventArgs e)
        {
            RegistrationWindow _registrationWindow = new RegistrationWindow();
            _registrationWindow.Show();
            // Hidden rather than closed, for the same reason as after sign-in.
            this.Hide();
        }

        private void forgotPasswordBtn_Click(object sender, RoutedEventArgs e)
        {
            RestorePasswordWindow _restorePasswordWindow = new RestorePasswordWindow();
            _restorePasswordWindow.Show();
            this.Hide();
        }

        /// <summary>
        /// Closing this window ends the whole application, even while other windows are open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Application.Current.Shutdown();
        }
        private void btnInformation_Click(object sender, RoutedEventArgs e)
        {
            _information.ShowInformation();
        }

        private void btnUpdateLog_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(update, $"Обновление {currentVersion}", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
