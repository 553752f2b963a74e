/*
 * Code-behind for a page with a single button that navigates to a newly created PrikaziPage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace sql_otdelenie.Pages
{
    /// <summary>
    /// Логика взаимодействия для SubjectsPage.xaml
    /// </summary>
    public partial class SubjectsPage : Page
    {
        public SubjectsPage()
        {
            // Loads the XAML-defined controls and event hookups before any click handler can run.
            InitializeComponent();
        }

        private void btnPrikaz_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new PrikaziPage());
        }
    }
}
