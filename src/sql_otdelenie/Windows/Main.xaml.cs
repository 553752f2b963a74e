/*
 * Main window shown after sign-in: the PagesNavigation frame starts on the registration page, and
 * the side buttons change its content, either by assigning a new page object or by navigating to a
 * XAML path. It shows the last signed-in user and handles sign-out by clearing the saved
 * credentials and opening a fresh login window.
 */
using MaterialDesignThemes.Wpf;
using sql_otdelenie.Classes;
using sql_otdelenie.Pages;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace sql_otdelenie.Windows
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main : Window
    {
        public Main()
        {
            InitializeComponent();
            // Loads the registration page during construction, so the frame has content as soon as
            // the window appears.
            PagesNavigation.Content = new RegisterPage();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void rdHome_Click(object sender, RoutedEventArgs e)
        {
            PagesNavigation.Content = new RegisterPage();
        }

        private void rdSounds_Click(object sender, RoutedEventArgs e)
        {
        }

        private void rdNotes_Click(object sender, RoutedEventArgs e)
        {
            // Loads the page from its XAML path, relative to the application.
            PagesNavigation.Navigate(new Uri("Pages/DocumentsPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void rdPayment_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the LastUser value written at sign-in.
            lblUsername.Content = RegistryKey.GetRegistryKey("LastUser");

        }

        private void rdReciev_Click(object sender, RoutedEventArgs e)
        {
            PagesNavigation.Navigate(new Uri("Pages/RecievWithAdm.xaml", UriKind.RelativeOrAbsolute));
        }

        private void userPicture_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var result = MessageBox.Show("Вы уверены, что хотите выйти из аккаунта?", "Выход", MessageBoxButton.YesNo, MessageBoxImage.Question);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    // The new MainWindow reads the saved login and password when it is
                    // constructed, so both must be empty before it is created, or it would sign in
                    // again at once.
                    RegistryKey.SetRegistryKey("Login", "");
                    RegistryKey.SetRegistryKey("Password", "");
                    this.Close();
                    var MainWindow = new MainWindow();
                    MainWindow.Show();
                    break;
            }


        }

    }
}
