/*
 * Reads the adult students into a list with the same query as the adult report, then closes the
 * connection. It then starts a visible Word instance with a new blank document holding one bold
 * heading line with today's date. Word is not quit here, so the document stays open for the user.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using sql_otdelenie.Pages;
using Word = Microsoft.Office.Interop.Word;

namespace sql_otdelenie.Classes.Reports
{
    public class testAdultList
    {
        public string fio { get; set; }
        public string dr { get; set; }
        public string gr { get; set; }
    }
    class testAdult
    {
        DocumentsPage _page = new DocumentsPage();
        dbConnection _dbConnection = new dbConnection();

        public void getTestAdult()
        {
            _dbConnection.OpenConnection();
            SqlCommand _getAdultByDate = new SqlCommand("SELECT FIO_stud, DR_stud, N_gr FROM Stud, Gruppi WHERE (Gruppi.Id_gr=Stud.Id_gr) and ((DATEDIFF(year, DR_stud, '2022/09/19') > 18) or ((DATEDIFF(year, DR_stud, '2022/09/19') = 18) and (MONTH(DR_stud)<MONTH('2022/09/19'))) or ((DATEDIFF(year, DR_stud, '2022/09/19') = 18)and (MONTH(DR_stud)=MONTH('2022/09/19')))and (DAY(DR_stud)<=DAY('2022/09/19')))", _dbConnection.GetConnection());
            SqlDataReader sqlDataReader = _getAdultByDate.ExecuteReader();
            List<adultList> listResult = new List<adultList>();
            while (sqlDataReader.Read())
            {
                listResult.Add(new adultList { fio = sqlDataReader[0].ToString(), dr = Convert.ToDateTime(sqlDataReader[1].ToString()).ToString("d"), gr = sqlDataReader[2].ToString() });
            }
            sqlDataReader.Close();
            _dbConnection.CloseConnection();
            // Missing.Value stands in for each optional argument of the COM calls below.
            object missingValue = System.Reflection.Missing.Value;

            Word.Application wordApp = new Word.Application();

            // Made visible so the user sees the new document, since nothing below closes it.
            wordApp.Visible = true;

            Word.Document aDoc = wordApp.Documents.Add(ref missingValue, ref missingValue, ref missingValue, ref missingValue);

            Word.Paragraph wordRange = aDoc.Content.Paragraphs.Add(ref missingValue);

            // The heading ends with today's date in the current culture's short date pattern.
            wordRange.Range.Text = "До 18 лет на " + DateTime.Today.ToShortDateString();
            wordRange.Range.Font.Bold = 1;
            wordRange.Format.SpaceAfter = 24;    //24 pt spacing after paragraph.
            // Ends the heading with a paragraph mark, so the 24 pt spacing set above separates it
            // from what follows.
            wordRange.Range.InsertParagraphAfter();
        }
    }
}
