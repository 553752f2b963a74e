/*
 * Looks up the access level of the user named in the LastUser registry value. The level is stored
 * in _resultUserLevel for the caller to read after GetUserLevel returns.
 */
using System;
using System.Data.SqlClient;

namespace sql_otdelenie.Classes
{
    public class UserLevel
    {
        public double _resultUserLevel;
        public string LoginTemp;

        dbConnection _dbConnection = new dbConnection();

        /// <summary>
        /// Позволяет получить уровень доступа текущего пользователя.
        /// </summary>
        public void GetUserLevel()
        {
            _dbConnection.OpenConnection();
            SqlCommand userLevelCommand = new SqlCommand("SELECT user_level FROM login WHERE username = @username", _dbConnection.GetConnection());
            userLevelCommand.Parameters.AddWithValue("username", RegistryKey.GetRegistryKey("LastUser") ?? string.Empty);
            _resultUserLevel = Convert.ToDouble(userLevelCommand.ExecuteScalar());
            _dbConnection.CloseConnection();
        }
    }
}
