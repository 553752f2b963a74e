/*
 * Each button wraps its report class's method in a delegate and passes it, with a wording for the
 * message, to CreateReport, which runs it and shows a success box, or an error box if it throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using sql_otdelenie.Classes.Reports;

namespace sql_otdelenie.Pages
{
    /// <summary>
    /// Логика взаимодействия для DocumentsPage.xaml
    /// </summary>
    public partial class DocumentsPage : Page
    {
        public DocumentsPage()
        {
            InitializeComponent();
        }

        private void btnAdult_Click(object sender, RoutedEventArgs e)
        {
            CreateReport(() => new AdultReport().GetAdult(), "совершеннолетним");
        }

        private void btnMinor_Click(object sender, RoutedEventArgs e)
        {
            CreateReport(() => new MinorReport().GetMinor(), "несовершеннолетним");
        }

        /// <summary>
        /// The report runs synchronously on the UI thread, so the window waits until it returns.
        /// </summary>
        private void CreateReport(Action report, string students)
        {
            try
            {
                report();
                MessageBox.Show($"Отчёт по {students} студентам успешно сформирован на диске d:\\ в новом файле по шаблону test.docx, в имени файла указаны время и дата", "Выполнено", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception)
            {
                // Any exception ends up here, and its details are not shown.
                MessageBox.Show("Не удалось сформировать отчёт, пожалуйста проверьте наличие файла d:\\test.docx или сообщите администратору", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
