/*
 * Code-behind for a page whose two buttons send its hosting navigation service to a new
 * SubjectsPage or ObjectsPage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace sql_otdelenie.Pages
{
    /// <summary>
    /// Логика взаимодействия для RegisterPage.xaml
    /// </summary>
    public partial class RegisterPage : Page
    {
        public RegisterPage()
        {
            InitializeComponent();
        }

        private void btnSubject_Click(object sender, RoutedEventArgs e)
        {
            // Each click builds a fresh page instance, so nothing from an earlier visit carries
            // over.
            NavigationService.Navigate(new SubjectsPage());
        }

        private void btnObject_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new ObjectsPage());
        }
    }
}
