using Microsoft.Win32;
using System.IO;

namespace sql_otdelenie.Classes
{
    public class RegistryKey
    {
        static readonly string registryPath = Path.Combine(Microsoft.Win32.Registry.CurrentUser.Name, @"Software", @".appTemporaryConfiguration");
        //Методы, ответственные за запись и получение разного рода информации, необходимой для правильного функционирования приложения.

        /// <summary>
        /// Позволяет динамически получить объект из реестра.
        /// </summary>
        public static string GetRegistryKey(string key)
        {
            return (string)Microsoft.Win32.Registry.GetValue(registryPath, key, string.Empty) ?? string.Empty;
        }

        /// <summary>
        /// Позволяет динамически записать объект в реестр.
        /// </summary>
        public static void SetRegistryKey(string key, string value)
        {
            Microsoft.Win32.Registry.SetValue(registryPath, key, value, RegistryValueKind.String);
        }
    }
}
