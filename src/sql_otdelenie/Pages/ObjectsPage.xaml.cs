using System.Windows.Controls;

namespace sql_otdelenie.Pages
{
    /// <summary>
    /// Логика взаимодействия для ObjectsPage.xaml
    /// </summary>
    public partial class ObjectsPage : Page
    {
        public ObjectsPage()
        {
            InitializeComponent();
        }
    }
}
