using System.Data;
using System.Data.SqlClient;
using System.Windows;

namespace sql_otdelenie.Classes
{
    class dbConnection
    {
        //Необходимая переменная (подключение к БД)
        SqlConnection sqlConnection = new SqlConnection("Data Source=.\\SQLEXPRESS;Initial Catalog=Otdelenie;Integrated Security=True");

        /// <summary>
        /// Позволяет открыть подключение к БД
        /// </summary>
        public void OpenConnection()
        {
            if (sqlConnection.State == System.Data.ConnectionState.Closed)
            {
                sqlConnection.Open();
            }
        }
        /// <summary>
        /// Позволяет закрыть подключение к БД
        /// </summary>
        public void CloseConnection()
        {
            if (sqlConnection.State == System.Data.ConnectionState.Open)
            {
                sqlConnection.Close();
            }
        }
        /// <summary>
        /// Позволяет при необходимости получить текущее подключение к БД
        /// </summary>
        public SqlConnection GetConnection()
        {
            return sqlConnection;
        }
    }
}
