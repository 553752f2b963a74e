/*
 * Shows an information box describing the application together with its assembly version.
 */
using System;
using System.Reflection;
using System.Windows;

namespace sql_otdelenie.Classes
{
    class Information
    {
        public void ShowInformation()
        {
            string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            MessageBox.Show($"Oracle - приложение для взаимодействия с информацией и формирования отчётных ведомостей.\n\nТекущая версия приложения - {currentVersion}", "Информация", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
