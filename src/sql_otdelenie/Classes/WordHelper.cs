/*
 * Fills a Word template by replacing each key of a dictionary with its value throughout the
 * document. It saves the result next to the template under a time-stamped name and offers to open
 * it. The template path is checked for existence once, in the constructor. Process returns true on
 * success, or shows the exception message and returns false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Word = Microsoft.Office.Interop.Word; 

namespace sql_otdelenie.Classes
{
    class WordHelper
    {
        private FileInfo _fileInfo;
        public string name;

        public WordHelper(string fileName)
        {
            if (File.Exists(fileName))
            {
                _fileInfo = new FileInfo(fileName);
            }
            else
            {
                throw new ArgumentException("Файл не найден");
            }
        }
        internal bool Process(Dictionary<string, string> items)
        {
            Word.Application application = null;
            try
            {
                application = new Word.Application();
                object file = _fileInfo.FullName;
                object missing = Type.Missing;
                application.Documents.Open(file);
                foreach (var item in items)
                {
                    Word.Find find = application.Selection.Find;
                    find.Text = item.Key;
                    find.Replacement.Text = item.Value;
                    object replace = Word.WdReplace.wdReplaceAll;
                    object wrap = Word.WdFindWrap.wdFindContinue;
                    // FindText and ReplaceWith are left missing, so the Text and Replacement.Text
                    // set above are used; wdReplaceAll with wdFindContinue replaces every match,
                    // not just those after the cursor.
                    find.Execute(FindText: Type.Missing,
                                MatchCase: false,
                                MatchWholeWord: false,
                                MatchWildcards: false,
                                MatchSoundsLike: missing,
                                MatchAllWordForms: false,
                                Forward: true,
                                Wrap: wrap,
                                Format: false,
                                ReplaceWith: missing,Replace: replace);
                }

                // For a template named act.docx, the copy is named like HH-mm-ss dd MMMM yyyy
                // act.docx, with the month name from the current culture.
                string newFileName = DateTime.Now.ToString("HH-mm-ss dd MMMM yyyy ") + _fileInfo.Name;
                object newFilePath = Path.Combine(_fileInfo.DirectoryName, newFileName);
                application.ActiveDocument.SaveAs(FileName: newFilePath);
                application.ActiveDocument.Close();
                application.Quit();
                // Cleared after Quit, so the catch block does not try to quit an instance that is
                // already closed.
                application = null;

                if (MessageBox.Show("Отчёт успешно сформирован, открыть полученный файл?", "Информация", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Word.Application wordApp = new Word.Application();
                    Word.Document wordDocument;
                    // Documents.Add treats the saved file as a template for a new visible
                    // document, and SaveAs then ties that document back to the same path.
                    wordDocument = wordApp.Documents.Add(newFilePath);
                    wordApp.Visible = true;
                    wordDocument.SaveAs(FileName: newFilePath);
                }
                return true;
            }
            catch (Exception ex)
            {
                object saveChanges = false;
                object missing = Type.Missing;
                // Quits Word without saving only if the failure happened while the first instance
                // was still running.
                application?.Quit(ref saveChanges, ref missing, ref missing);
                MessageBox.Show(ex.Message);
            }
            return false;
        }

    }
}
