/*
 * Registers a student order, the per-student counterpart of the group page. On load, the page
 * tests the connection, checks the access level, and fills the student and order-type lists. On a
 * register click it validates the inputs and takes the next order ID and next Prik_po_stud content
 * number from the current maxima. It then finds the selected student's Nom_stud, stops if the
 * order number exists, and writes Prikazi and Prik_po_stud rows in one transaction. Results move
 * between helpers through the _result fields and GUARDreturn, so the call order in
 * btnRegister_Click is required.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;
using sql_otdelenie.Classes;

namespace sql_otdelenie.Pages;

public partial class PrikaziStud
{
    private readonly dbConnection _dbConnection = new();
    
    private readonly ErrorInformation _errorInformation = new();

    private readonly UserLevel _userLevel = new();
    
    private readonly ActionLogging _logging = new();
    /// <summary>
    /// _resultGr holds the student's Nom_stud from getIdStud here, not a group ID; it feeds the
    /// Nom_stud insert parameter.
    /// </summary>
    private double _resultSod;
    private double _resultGr;
    private double _resultPrik;

    /// <summary>
    /// Set by GUARD on a duplicate order number and cleared by btnRegister_Click before it returns.
    /// </summary>
    private bool GUARDreturn;

    private string _errorText = string.Empty;

    public PrikaziStud()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Sends _errorText only when InternetChecking.OK() reports a connection; otherwise the error
    /// goes no further.
    /// </summary>
    private void errorSendToAdmin()
    {
        if (InternetChecking.OK())
        {
            _errorInformation.ErrorText = _errorText;
            _errorInformation.SendErrorToAdmin();
        }
    }

    /// <summary>
    /// Highest ID_prik plus one, e.g. 7 gives 8; an empty table gives a null scalar, converted to
    /// 0, so the first order gets 1.
    /// </summary>
    private void getPrik()
    {
        _dbConnection.OpenConnection();
        var command = new SqlCommand("SELECT TOP 1 ID_prik FROM Prikazi ORDER BY ID_prik Desc", _dbConnection.GetConnection());
        _resultPrik = Convert.ToDouble(command.ExecuteScalar()) + 1;
        _dbConnection.CloseConnection();
    }

    /// <summary>
    /// Numbers rows of Prik_po_stud separately from Prik_po_group, using the same maximum-plus-one
    /// rule.
    /// </summary>
    private void getSoder()
    {
        _dbConnection.OpenConnection();
        var command = new SqlCommand("SELECT TOP 1 Nom_sod_prik FROM Prik_po_stud ORDER BY Nom_sod_prik Desc", _dbConnection.GetConnection());
        _resultSod = Convert.ToDouble(command.ExecuteScalar()) + 1;
        _dbConnection.CloseConnection();
    }

    /// <summary>
    /// Finds the student by matching the combo box text against FIO_stud. TOP 1 with no ORDER BY
    /// means that if several rows share the text, any one of them may be used. No match converts to
    /// 0.
    /// </summary>
    private void getIdStud()
    {
        _dbConnection.OpenConnection();
        var command = new SqlCommand("SELECT TOP 1 Nom_stud FROM Stud WHERE FIO_stud = @FIO_stud", _dbConnection.GetConnection());
        command.Parameters.AddWithValue("FIO_stud", cmbBoxStud.Text);
        _resultGr = Convert.ToDouble(command.ExecuteScalar());
        _dbConnection.CloseConnection();
    }

    /// <summary>
    /// Signals a duplicate through GUARDreturn and a message box rather than an exception, leaving
    /// the caller to stop.
    /// </summary>
    private void GUARD()
    {
        _dbConnection.OpenConnection();
        var command = new SqlCommand("SELECT N_prik FROM Prikazi WHERE N_prik = @N_prik", _dbConnection.GetConnection());
        // Uses the same № prefix as the insert, so stored numbers compare equal.
        command.Parameters.AddWithValue("N_prik", "№" + txtNomerPrik.Text.Trim());
        var adapter = new SqlDataAdapter(command);
        var table = new DataTable();
        adapter.Fill(table);
        if (table.Rows.Count > 0)
        {
            MessageBox.Show("Приказ с идентификатором №" + txtNomerPrik.Text.Trim() + " уже существует", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            _dbConnection.CloseConnection();
            GUARDreturn = true;
        }
        _dbConnection.CloseConnection();
    }

    /// <summary>
    /// Accepts only the exact dd.MM.yyyy layout, so a one-digit day or month without a leading zero
    /// is rejected.
    /// </summary>
    private static bool TextIsDate(string text)
    {
        const string format = "dd.MM.yyyy";
        return DateTime.TryParseExact(text, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out _);
    }

    /// <summary>
    /// Three stages in fixed order: a reachability test, an access check that may disable the form
    /// or shut the application, then loading of the student and order-type lists.
    /// </summary>
    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // The open and close pair only proves the database can be reached before later stages
            // run.
            _dbConnection.OpenConnection();
            _dbConnection.CloseConnection();
        }
        catch (Exception ex)
        {
            _errorText = ex.ToString();
            errorSendToAdmin();
            MessageBox.Show("Не удалось подключиться к базе данных, пожалуйста попробуйте позже или сообщите администратору", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        try
        {
            _dbConnection.OpenConnection();
            _userLevel.GetUserLevel();
            // Users below level 4 see a blurred, disabled form, and returning here skips the list
            // loading.
            if (_userLevel._resultUserLevel < 4)
            {
                var blur = new BlurEffect { Radius = 13 };
                borderPrik.Effect = blur;
                txtNomerPrik.IsEnabled = false;
                dateOfPrik.IsEnabled = false;
                cmbBoxTypeOfPrik.IsEnabled = false;
                cmbBoxStud.IsEnabled = false;
                btnRegister.IsEnabled = false;
                _dbConnection.CloseConnection();
                return;
            }
            _dbConnection.CloseConnection();
        }
        catch (Exception ex)
        {
            _errorText = ex.ToString();
            errorSendToAdmin();
            MessageBox.Show("Произошла ошибка проверки уровня доступа, доступ к данным закрыт, приложение будет закрыто, пожалуйста попробуйте позже", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
            // A failed level check closes the application instead of leaving data reachable with
            // no known level.
            Application.Current.Shutdown();
            return;
        }

        try
        {
            _dbConnection.OpenConnection();
            // Each reader is closed before the next command runs on the same connection.
            var studCommand = new SqlCommand("SELECT FIO_stud FROM Stud", _dbConnection.GetConnection());
            var studReader = studCommand.ExecuteReader();
            while (studReader.Read())
            {
                cmbBoxStud.Items.Add(studReader.GetString(0));
            }
            studReader.Close();

            var typeCommand = new SqlCommand("SELECT Tip_prik FROM PrikaziInput", _dbConnection.GetConnection());
            var typeReader = typeCommand.ExecuteReader();
            while (typeReader.Read())
            {
                cmbBoxTypeOfPrik.Items.Add(typeReader.GetString(0));
            }
            typeReader.Close();
            _dbConnection.CloseConnection();
        }
        catch (Exception ex)
        {
            _dbConnection.CloseConnection();
            _errorText = ex.ToString();
            errorSendToAdmin();
            MessageBox.Show("Возникла ошибка с данными, пожалуйста попробуйте позже", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// The lookups must precede GUARD, and GUARD must precede the inserts, since the insert
    /// parameters come from the fields those helpers set.
    /// </summary>
    private void btnRegister_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Only emptiness is checked; the student name is not checked against the loaded list.
            if (string.IsNullOrEmpty(txtNomerPrik.Text.Trim()) || string.IsNullOrEmpty(dateOfPrik.Text.Trim()) || string.IsNullOrEmpty(cmbBoxTypeOfPrik.Text.Trim()) || string.IsNullOrEmpty(cmbBoxStud.Text.Trim()))
            {
                MessageBox.Show("Пожалуйста проверьте корректность введённых данных", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            getPrik();
            getSoder();
            getIdStud();
            GUARD();
            if (GUARDreturn)
            {
                GUARDreturn = false;
                return;
            }

            // Both inserts use the same N_prik inside one transaction; an exception skips Commit,
            // and disposing the transaction discards both rows.
            _dbConnection.OpenConnection();
            var prikCommand = new SqlCommand("INSERT INTO [Prikazi] (ID_prik, N_prik, Date_prik, Tip_prik) values (@ID_prik, @N_prik, @Date_prik, @Tip_prik)", _dbConnection.GetConnection());
            var studCommand = new SqlCommand("INSERT INTO [Prik_po_stud] (Nom_sod_prik, N_prik, Nom_stud) values (@Nom_sod_prik, @N_prik, @Nom_stud)", _dbConnection.GetConnection());
            prikCommand.Parameters.AddWithValue("ID_prik", _resultPrik.ToString());
            prikCommand.Parameters.AddWithValue("N_prik", "№" + txtNomerPrik.Text.Trim());
            prikCommand.Parameters.AddWithValue("Date_prik", dateOfPrik.Text.Trim());
            prikCommand.Parameters.AddWithValue("Tip_prik", cmbBoxTypeOfPrik.Text.Trim());
            studCommand.Parameters.AddWithValue("Nom_sod_prik", _resultSod.ToString());
            studCommand.Parameters.AddWithValue("N_prik", "№" + txtNomerPrik.Text.Trim());
            // The student number is sent as the double's text, e.g. 15 as "15".
            studCommand.Parameters.AddWithValue("Nom_stud", _resultGr.ToString());
            using (var transaction = _dbConnection.GetConnection().BeginTransaction())
            {
                prikCommand.Transaction = transaction;
                studCommand.Transaction = transaction;
                prikCommand.ExecuteNonQuery();
                studCommand.ExecuteNonQuery();
                transaction.Commit();
            }
            _dbConnection.CloseConnection();

            // Logs only after a successful commit, recording the order number and the selected
            // student's text.
            _logging.loggingType = "REG Order(STUD)";
            _logging.description1 = "№" + txtNomerPrik.Text.Trim();
            _logging.description2 = cmbBoxStud.Text ?? "";
            _logging.LoggingActivation();

            MessageBox.Show("Приказ №" + txtNomerPrik.Text.Trim() + " успешно зарегистрирован!", "Выполнено", MessageBoxButton.OK, MessageBoxImage.Information);
            // Clears the form; SelectedIndex 0 selects the first item loaded into each list.
            txtNomerPrik.Clear();
            dateOfPrik.Text = null;
            cmbBoxTypeOfPrik.SelectedIndex = 0;
            cmbBoxStud.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            // Closes the connection because an exception may leave it open from any earlier step.
            _dbConnection.CloseConnection();
            _errorText = ex.ToString();
            errorSendToAdmin();
            MessageBox.Show("Возникла проблема с регистрацией, пожалуйста попробуйте позже", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Enter or Down goes to the date picker with its calendar open. The handlers cycle number →
    /// date → type → student → number, with Up stepping back.
    /// </summary>
    private void txtNomerPrik_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter || e.Key == Key.Down)
        {
            dateOfPrik.Focus();
            dateOfPrik.IsDropDownOpen = true;
            return;
        }
        // Ctrl+Z is marked handled, so the text box's own undo never runs.
        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.Z)
        {
            e.Handled = true;
        }
    }

    private void dateOfPrik_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter || e.Key == Key.Down)
        {
            cmbBoxTypeOfPrik.Focus();
            // Closes the calendar opened when focus arrived, so it does not cover the next field.
            dateOfPrik.IsDropDownOpen = false;
            return;
        }
        if (e.Key == Key.Up)
        {
            txtNomerPrik.Focus();
            dateOfPrik.IsDropDownOpen = false;
        }
    }

    private void cmbBoxTypeOfPrik_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter || e.Key == Key.Down)
        {
            cmbBoxStud.Focus();
            return;
        }
        if (e.Key == Key.Up)
        {
            dateOfPrik.Focus();
        }
    }

    /// <summary>
    /// Enter or Down wraps back to the order number box for the next entry.
    /// </summary>
    private void cmbBoxStud_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter || e.Key == Key.Down)
        {
            txtNomerPrik.Focus();
            return;
        }
        if (e.Key == Key.Up)
        {
            cmbBoxTypeOfPrik.Focus();
        }
    }
}
