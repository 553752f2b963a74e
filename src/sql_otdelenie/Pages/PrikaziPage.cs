/*
 * WPF page code-behind that works as a menu, sending the user to a PrikaziGroup or PrikaziStud
 * page.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Navigation;
namespace sql_otdelenie.Pages;

public partial class PrikaziPage
{
    
    public PrikaziPage()
    {
        InitializeComponent();
    }

    private void Label_ImageFailed(object sender, ExceptionRoutedEventArgs e)
    {
        
    }

    private void btnPrikGroup_Click(object sender, RoutedEventArgs e)
    {
        // Each click creates a new page instance, so the target page never keeps state from an
        // earlier visit.
        NavigationService.Navigate(new PrikaziGroup());
    }

    private void btnPrikStud_Click(object sender, RoutedEventArgs e)
    {
        NavigationService.Navigate(new PrikaziStud());
    }
}
