/*
 * Writes one row to the Logs table per call of LoggingActivation. The caller sets loggingType and
 * the description fields first. The row number is the largest existing Id_log plus one, read on
 * the same connection just before the insert. The user name comes from the LastUser registry
 * value. An empty or unknown type shows an error box and writes nothing.
 */
using System;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Windows;

namespace sql_otdelenie.Classes
{
    public class ActionLogging
    {
        //Необходимые переменные (вход, выход, описание первое, описание второе...)
        public string loggingType = String.Empty;
        public string description1 = String.Empty;
        public string description2 = String.Empty;
        public string description3 = String.Empty;
        
        /// <summary>
        /// Holds the Id for the next insert; it is -1 only until getLastNumber has run.
        /// </summary>
        double nextLastNumber = -1;

        dbConnection _dbConnection = new dbConnection();

        /// <summary>
        /// Этот метод используется только как подметод в LoggingActivation() для получения номера последней записи в Logs. Является защитой, чтобы номера записей компоновались строго последовательно
        /// </summary>
        private void getLastNumber()
        {
            //Присвоение последнего найденного по Id значения атрибуту класса
            _dbConnection.OpenConnection();
            SqlCommand lastIdCommand = new SqlCommand("SELECT TOP 1 Id_log From Logs ORDER BY Id_log Desc", _dbConnection.GetConnection());
            nextLastNumber = Convert.ToDouble(lastIdCommand.ExecuteScalar()) + 1;
        }

        /// <summary>
        /// Метод, ответственный за добавление записи в журнал лоигрования.
        /// </summary>
        public void LoggingActivation()
        {
            // Must run first: besides computing the number, it opens the connection that the
            // insert uses and that the default branch or the finally block closes.
            getLastNumber();
            SqlCommand logCommand = new SqlCommand("INSERT INTO [Logs] (Id_log, Date_log, Tip_log, user_name, opisanie) values (@Id_log, @Date_log, @Tip_log, @user_name, @opisanie)", _dbConnection.GetConnection());

            logCommand.Parameters.AddWithValue("Id_log", nextLastNumber);
            // The date is stored as text, with the month name taken from the current culture.
            logCommand.Parameters.AddWithValue("Date_log", DateTime.Now.ToString("dd MMMM yyyy | HH:mm:ss"));
            logCommand.Parameters.AddWithValue("Tip_log", loggingType);
            logCommand.Parameters.AddWithValue("user_name", RegistryKey.GetRegistryKey("LastUser"));

            // Every parameter except opisanie is added before the switch, and only the matched
            // cases add opisanie, so the default branch must return before the command runs.
            switch (loggingType)
            {
                case "":
                default:
                    MessageBox.Show("Не удалось зафиксировать действие", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    // The finally below is not reached on this path, so the connection opened by
                    // getLastNumber is closed here.
                    _dbConnection.CloseConnection();
                    return;
                case "Login":
                    logCommand.Parameters.AddWithValue("opisanie", $"[{loggingType}] Пользователь '{RegistryKey.GetRegistryKey("LastUser")}' вошёл в систему.");
                    break;
                case "Reg":
                    logCommand.Parameters.AddWithValue("opisanie", $"[{loggingType}] Пользователь '{RegistryKey.GetRegistryKey("LastUser")}' зарегистрировался в системе.");
                    break;
                case "Change PW":
                    logCommand.Parameters.AddWithValue("opisanie", $"[{loggingType}] Пользователь '{RegistryKey.GetRegistryKey("LastUser")}' поменял пароль.");
                    break;
                case "REG Order(GROUP)":
                    // Here description1 is the order and description2 the group; the student case
                    // below uses description2 for the student.
                    logCommand.Parameters.AddWithValue("opisanie", $"[{loggingType}] Пользователь '{RegistryKey.GetRegistryKey("LastUser")}' зарегистрировал новый приказ {description1} на группу {description2}");
                    break;
                case "REG Order(STUD)":
                    logCommand.Parameters.AddWithValue("opisanie", $"[{loggingType}] Пользователь '{RegistryKey.GetRegistryKey("LastUser")}' зарегистрировал новый приказ {description1} на студента {description2}");
                    break;
            }
            // The connection is closed even when the insert throws, and the exception still
            // reaches the caller.
            try
            {
                logCommand.ExecuteNonQuery();
            }
            finally
            {
                _dbConnection.CloseConnection();
            }
        }
    }
}
