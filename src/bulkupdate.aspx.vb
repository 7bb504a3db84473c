' Lets a user bulk-edit the passwords of one Password List through a CSV file, export them to CSV,
' and optionally email the list's users afterwards. Page_Load copies the list's settings into the
' page's checkboxes and label text boxes. ListColumns then reads those controls to decide which
' columns the grid, the export, the validation in ReadUpload and the UPDATE use, so all four share
' one column order. Every query reads @PasswordListID from Session, so Page_Load must have stored
' it first. Results and faults reach the user as a script alert written into litHead.
Imports System.Collections.Generic
Imports System.Data
Imports System.Globalization
Imports System.IO
Imports System.Linq
Imports System.Net.Mail
Imports System.Web
Imports System.Web.UI.WebControls
Imports System.Web.Configuration
Imports Mono.Data.Sqlite
Imports Telerik.Web.UI

Partial Class passwords_Shared_bulkupdate
    Inherits System.Web.UI.Page

    ' Field|FieldType|Size|Required of each column a Password List can show, in the order of the CSV file.
    Private Shared ReadOnly ColumnRules As String() = ("PasswordID|Integer||True;Title|Text|255|True;UserName|Text|255;Description|Text|255;" &
        String.Join(";", Enumerable.Range(1, 10).Select(Function(number) "GenericField" & number & "|Text|255")) &
        ";AccountType|Text|50;URL|Text|255;Password|Text|255;ExpiryDate|Date (yyyy-MM-dd)|10;Notes|Text|4000").Split(";"c)

    Protected Sub Page_Load(sender As Object, e As EventArgs) Handles Me.Load
        ' The settings are loaded only on the first request; on postbacks the controls keep their
        ' values through ViewState.
        If IsPostBack Then Return
        ' Without the query string, the ID already held in Session is used; Rows(0) below throws
        ' if no list has that ID.
        If Request.QueryString("PasswordListID") IsNot Nothing Then Session("PasswordListID") = CInt(Request.QueryString("PasswordListID"))
        Dim list = GetTable("SELECT * FROM PasswordLists WHERE PasswordListID = @PasswordListID").Rows(0)
        Session("PasswordList") = list("PasswordList")
        ' Each *_Visible checkbox and GenericField label text box of the page is named like its column.
        For Each column As DataColumn In list.Table.Columns
            ' Columns with no control of the same name give Nothing here, which matches neither
            ' TypeOf test and is skipped.
            Dim field = FindControl(column.ColumnName)
            ' A checkbox is ticked only when the stored value's text is exactly "1".
            If TypeOf field Is CheckBox Then CType(field, CheckBox).Checked = list(column).ToString() = "1"
            If TypeOf field Is TextBox Then CType(field, TextBox).Text = list(column).ToString()
        Next
        AccountTypeDiv.Visible = AccountType_Visible.Checked
        ' The account type picker is filled only when the list shows that column.
        If AccountType_Visible.Checked Then
            For Each accountType In Values(GetTable("SELECT AccountType FROM AccountTypes ORDER BY AccountType"), "AccountType")
                ImageComboBox.Items.Add(New RadComboBoxItem(accountType, accountType))
            Next
        End If
    End Sub

    Protected Sub CancelButton_Click(sender As Object, e As EventArgs) Handles CancelButton.Click
        ' The redirect drops the query string, so the reloaded page takes the list from Session.
        Response.Redirect("bulkupdate.aspx")
    End Sub

    Protected Sub RadGrid1_NeedDataSource(sender As Object, e As GridNeedDataSourceEventArgs) Handles RadGrid1.NeedDataSource
        RadGrid1.DataSource = ListColumns()
    End Sub

    Protected Sub ExportButton_Click(sender As Object, e As EventArgs) Handles ExportButton.Click
        Dim columns = ListColumns()
        Response.Clear()
        Response.ContentType = "text/csv"
        Response.AddHeader("Content-Disposition", "attachment; filename=passwords.csv")
        ' The header row uses the same labels and order that ReadUpload demands, so an exported
        ' file can be edited and imported back.
        Response.Write(String.Join(",", Values(columns, "ColumnName")) & vbCrLf)
        ' Selecting the fields in ListColumns order keeps each value under its header.
        For Each password As DataRow In GetTable("SELECT " & String.Join(", ", Values(columns, "Field")) & " FROM Passwords WHERE PasswordListID = @PasswordListID").Rows
            ' Values are joined as they are, and DBNull turns into an empty string.
            Response.Write(String.Join(",", password.ItemArray) & vbCrLf)
        Next
        ' Ending the response keeps the page's HTML out of the downloaded file.
        Response.End()
    End Sub

    Protected Sub TestImportButton_Click(sender As Object, e As EventArgs) Handles TestImportButton.Click
        Dim faults As New List(Of String), records = ReadUpload(faults)
        ' Nothing from ReadUpload means it has already shown its own message.
        If records IsNot Nothing Then ShowMessage(If(faults.Count > 0, String.Join(vbLf, faults), "The file is valid: " & records.Count & " password(s) would be updated."))
    End Sub

    Protected Sub ImportPasswordsButton_Click(sender As Object, e As EventArgs) Handles ImportPasswordsButton.Click
        Dim faults As New List(Of String), records = ReadUpload(faults)
        If records Is Nothing Then Return
        ' One fault anywhere in the file stops the import before anything is written.
        If faults.Count > 0 Then
            ShowMessage(String.Join(vbLf, faults) & vbLf & "No passwords were updated.")
            Return
        End If
        Dim fields = Values(ListColumns(), "Field")
        ' Skip(1) drops the first field, PasswordID, which goes to the WHERE clause instead. With
        ' only Title and Password also shown, this builds "UPDATE Passwords SET Title = @Title,
        ' Password = @Password WHERE ...". Hidden columns stay unchanged.
        Dim sql = "UPDATE Passwords SET " & String.Join(", ", fields.Skip(1).Select(Function(field) field & " = @" & field)) & " WHERE PasswordID = @PasswordID AND PasswordListID = @PasswordListID"
        ' All updates share one transaction; if any of them throws, the transaction is disposed
        ' without Commit and nothing is kept.
        Using connection = OpenConnection(), transaction = connection.BeginTransaction()
            For Each record In records
                Using command As New SqliteCommand(sql, connection, transaction)
                    For index = 0 To fields.Length - 1
                        ' record(index) lines up with fields(index) because ReadUpload checked
                        ' each record's length against the same ListColumns result. An empty value
                        ' is stored as NULL.
                        command.Parameters.AddWithValue("@" & fields(index), If(record(index) = "", DBNull.Value, CObj(record(index))))
                    Next
                    ' The PasswordListID condition keeps the update to rows of this list.
                    command.Parameters.AddWithValue("@PasswordListID", Session("PasswordListID"))
                    command.ExecuteNonQuery()
                End Using
            Next
            transaction.Commit()
        End Using
        If NotifyUsers.SelectedValue = "True" Then
            Dim subject = "Passwords updated in the Password List '" & Session("PasswordList").ToString() & "'"
            ' A SmtpClient built with no arguments takes its host and sender from the
            ' application's mail settings in its configuration.
            Using client As New SmtpClient()
                For Each address In Values(GetTable("SELECT EmailAddress FROM PasswordListPermissions WHERE PasswordListID = @PasswordListID"), "EmailAddress")
                    ' Each address gets its own message listing the second value of each record,
                    ' which is Title when it follows PasswordID.
                    Dim message As New MailMessage() With {.Subject = subject, .Body = subject & ":" & vbCrLf & String.Join(vbCrLf, records.Select(Function(record) record(1)))}
                    message.To.Add(address)
                    client.Send(message)
                Next
            End Using
        End If
        ShowMessage(records.Count & " password(s) updated.")
    End Sub

    ' Shows what RadUpload1 took; reads its CSV file and checks each value by the list's columns. Nothing when no CSV file.
    Private Function ReadUpload(faults As List(Of String)) As List(Of String())
        ' The repeaters show which uploaded files were accepted and which were rejected, before
        ' any checking is done.
        repeaterResults.DataSource = RadUpload1.UploadedFiles
        repeaterResults.DataBind()
        repeaterResults.Visible = RadUpload1.UploadedFiles.Count > 0
        repeaterInvalidResults1.DataSource = RadUpload1.InvalidFiles
        repeaterInvalidResults1.DataBind()
        repeaterInvalidResults1.Visible = RadUpload1.InvalidFiles.Count > 0
        labelNoInvalidResults1.Visible = Not repeaterInvalidResults1.Visible
        If RadUpload1.UploadedFiles.Count = 0 Then
            ShowMessage("Please select a CSV file first.")
            Return Nothing
        End If
        ' The expected header is the visible column labels joined with commas, for example
        ' "PasswordID,Title,Password".
        Dim columns = ListColumns(), header = String.Join(",", Values(columns, "ColumnName"))
        ' The IDs are kept as strings so they can be compared directly with the CSV text.
        Dim passwordIDs = Values(GetTable("SELECT PasswordID FROM Passwords WHERE PasswordListID = @PasswordListID"), "PasswordID")
        Dim accountTypes = Values(GetTable("SELECT AccountType FROM AccountTypes"), "AccountType")
        Dim lines As String()
        Using reader As New StreamReader(RadUpload1.UploadedFiles(0).InputStream)
            ' Splitting on both CRLF and LF accepts either line ending. A trailing newline leaves
            ' a final empty entry, which the loop skips.
            lines = reader.ReadToEnd().Split({vbCrLf, vbLf}, StringSplitOptions.None)
        End Using
        ' A wrong header is recorded as a fault, but the rows are still checked so that every
        ' fault is reported at once.
        If lines(0) <> header Then faults.Add("Line 1: the header must be " & header)
        Dim records As New List(Of String())
        ' number is the 1-based file line used in the messages, which is why the array is indexed
        ' with number - 1.
        For number = 2 To lines.Length
            If lines(number - 1) = "" Then Continue For
            Dim record = lines(number - 1).Split(","c)
            ' Faulty records are kept too, so the count in the test message covers every non-empty
            ' line; any fault still blocks the import.
            records.Add(record)
            If record.Length <> columns.Rows.Count Then
                faults.Add("Line " & number & ": " & record.Length & " values instead of " & columns.Rows.Count & ".")
                Continue For
            End If
            For index = 0 To record.Length - 1
                Dim column = columns.Rows(index), field = column("Field").ToString(), value = record(index), fault = ""
                ' The checks run in order and each one overwrites fault, so only the last failing
                ' check is reported for a value. An empty PasswordID, for example, reports "'' is
                ' not a password of this list" rather than "is required".
                If value = "" AndAlso CBool(column("Required")) Then fault = "is required"
                ' A column with no Size, such as PasswordID, is not length-checked.
                If Not IsDBNull(column("Size")) AndAlso value.Length > CInt(column("Size")) Then fault = "is longer than " & column("Size").ToString() & " characters"
                If field = "PasswordID" AndAlso Not passwordIDs.Contains(value) Then fault = "'" & value & "' is not a password of this list"
                ' An empty ExpiryDate is allowed. Otherwise the value must match the exact format,
                ' so a one-digit month or day is rejected.
                If field = "ExpiryDate" AndAlso value <> "" AndAlso Not Date.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, Nothing) Then fault = "'" & value & "' is not a yyyy-MM-dd date"
                If field = "AccountType" AndAlso value <> "" AndAlso Not accountTypes.Contains(value) Then fault = "'" & value & "' is not an account type"
                If fault <> "" Then faults.Add("Line " & number & ": " & column("ColumnName").ToString() & " " & fault & ".")
            Next
        Next
        Return records
    End Function

    ' The columns that this list shows, from the hidden fields: each GenericField under the list's label for it.
    Private Function ListColumns() As DataTable
        Dim columns As New DataTable()
        columns.Columns.Add("Field")
        columns.Columns.Add("ColumnName")
        columns.Columns.Add("FieldType")
        ' Size is typed as Integer so ReadUpload can compare it with value lengths, and it is
        ' DBNull where a rule gives no size.
        columns.Columns.Add("Size", GetType(Integer))
        columns.Columns.Add("Required", GetType(Boolean))
        For Each rule In ColumnRules
            Dim parts = rule.Split("|"c)
            Dim visible = TryCast(FindControl(parts(0) & "_Visible"), CheckBox)
            ' A column with no _Visible checkbox on the page is always included.
            If visible IsNot Nothing AndAlso Not visible.Checked Then Continue For
            ' A column is headed by its _Label text box when one exists, which is how GenericField
            ' columns get the list's own names.
            Dim label = TryCast(FindControl(parts(0) & "_Label"), TextBox)
            ' A rule is required when it has a fourth part, whatever that part says. For example,
            ' "Title|Text|255|True" gives the row (Title, Title, Text, 255, True).
            columns.Rows.Add(parts(0), If(label Is Nothing, parts(0), label.Text), parts(1), If(parts(2) = "", DBNull.Value, CObj(parts(2))), parts.Length > 3)
        Next
        Return columns
    End Function

    Private Shared Function Values(table As DataTable, column As String) As String()
        ' ToString turns DBNull into an empty string, which is what the empty-value checks rely
        ' on.
        Return (From row As DataRow In table.Rows Select value = row(column).ToString()).ToArray()
    End Function

    Private Function OpenConnection() As SqliteConnection
        Dim connection As New SqliteConnection(WebConfigurationManager.ConnectionStrings("Passwords").ConnectionString)
        connection.Open()
        Return connection
    End Function

    Private Function GetTable(sql As String) As DataTable
        Dim table As New DataTable()
        ' The connection is closed when this block ends, so the rows are fully loaded into the
        ' table before it returns.
        Using connection = OpenConnection(), command As New SqliteCommand(sql, connection)
            command.Parameters.AddWithValue("@PasswordListID", Session("PasswordListID"))
            table.Load(command.ExecuteReader())
        End Using
        Return table
    End Function

    Private Sub ShowMessage(message As String)
        ' The message is escaped for a JavaScript string, so the LF between faults shows as a line
        ' break in the alert. Each call replaces the previous text, so only the last message is
        ' shown.
        litHead.Text = "<script>alert(""" & HttpUtility.JavaScriptStringEncode(message) & """);</script>"
    End Sub
End Class
