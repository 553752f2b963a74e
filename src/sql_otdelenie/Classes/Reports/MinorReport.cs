/*
 * Builds a report of minor students the same way as the adult report, with two differences. Word
 * is started and the template opened before the connection is, and the rows go into the template's
 * first table. Students below 18 on the fixed reference date are numbered and saved to a
 * time-stamped copy of the template.
 */
using System;
using System.Collections.Generic;
using sql_otdelenie.Pages;
using System.Data.SqlClient;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Word;

namespace sql_otdelenie.Classes.Reports
{
    class MinorReport
    {
        DocumentsPage _page = new DocumentsPage();
        dbConnection _dbConnection = new dbConnection();

        public void GetMinor()
        {
            // Created outside the try, so Quit in the finally needs no null check; if this
            // constructor throws, nothing has been opened yet.
            Microsoft.Office.Interop.Word.Application WordApp = new Microsoft.Office.Interop.Word.Application();

            object path = @"d:\test.docx";
            object readOnly = false;

            try
            {
                Microsoft.Office.Interop.Word.Document WordDocs = WordApp.Documents.Open(ref path, ref missingValue, ref readOnly, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue);

                _dbConnection.OpenConnection();
                // This is the complement of the adult query: a year difference below 18, or
                // exactly 18 with a later birth month, or the same month and a later birth day.
                SqlCommand _getMinorByDate = new SqlCommand("SELECT FIO_stud, DR_stud, N_gr FROM Stud, Gruppi WHERE (Gruppi.Id_gr=Stud.Id_gr) and ((DATEDIFF(year, DR_stud, '2022/09/19') < 18) or ((DATEDIFF(year, DR_stud, '2022/09/19') = 18) and (MONTH(DR_stud)>MONTH('2022/09/19'))) or ((DATEDIFF(year, DR_stud, '2022/09/19') = 18)and (MONTH(DR_stud)=MONTH('2022/09/19')))and (DAY(DR_stud)>DAY('2022/09/19')))", _dbConnection.GetConnection());
                SqlDataReader sqlDataReader = _getMinorByDate.ExecuteReader();
                List<minorList> listResult = new List<minorList>();
                while (sqlDataReader.Read())
                {
                    listResult.Add(new minorList { fio = sqlDataReader[0].ToString(), dr = Convert.ToDateTime(sqlDataReader[1].ToString()).ToString("d"), gr = sqlDataReader[2].ToString() });
                }
                sqlDataReader.Close();
                Microsoft.Office.Interop.Word.Table my_table = WordApp.ActiveDocument.Tables[1];
                // As in the adult report, each appended row is filled at index i+1, so the first
                // student lands in row 3 with number 1.
                for (int i = 2; i <= listResult.Count+1; i++)
                {
                    my_table.Rows.Add(ref missingValue);
                    my_table.Rows[i + 1].Cells[1].Range.Text = (i - 1).ToString();
                    my_table.Rows[i + 1].Cells[2].Range.Text = listResult[i-2].fio;
                    my_table.Rows[i + 1].Cells[3].Range.Text = listResult[i-2].gr;
                    my_table.Rows[i + 1].Cells[4].Range.Text = listResult[i-2].dr;
                }
                WordDocs.SaveAs(FileName: @"d:\" + DateTime.Now.ToString("HH-mm-ss dd MMMM yyyy ") + "test.docx");
                WordDocs.Close(ref missingValue, ref missingValue, ref missingValue);
            }
            finally
            {
                object saveChanges = false;
                WordApp.Quit(ref saveChanges, ref missingValue, ref missingValue);
                // CloseConnection checks the state, so it is harmless when opening the template
                // failed before the connection was opened.
                _dbConnection.CloseConnection();
            }
        }
        object missingValue = Type.Missing;
    }
}
