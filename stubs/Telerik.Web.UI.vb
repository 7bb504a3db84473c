' Stands in for Telerik UI for ASP.NET AJAX, a sold library: just the controls and members that bulkupdate.aspx uses,
' in namespace Telerik.Web.UI (the Makefile's -rootnamespace). Markup settings it does not act on (Skin, ...) are kept
' in WebControl's Attributes.
Imports System.Collections.Generic
Imports System.Data
Imports System.IO
Imports System.Linq
Imports System.Web
Imports System.Web.UI
Imports System.Web.UI.WebControls

Namespace Global.Telerik.Web
    Public Class SkinRegistrar
        Public Shared Function GetWebResourceUrl(page As Page, type As Type, name As String) As String
            Return page.ClientScript.GetWebResourceUrl(type, name)
        End Function
    End Class
End Namespace

Public Class Settings
    Inherits WebControl
End Class

Public Class GridSettings
    Inherits Settings
    Public ReadOnly Property Selecting As New Settings()
    Public ReadOnly Property Resizing As New Settings()
    Public ReadOnly Property CollapseAnimation As New Settings()
    Public ReadOnly Property PagerStyle As New Settings()
End Class

Public Class RadCodeBlock
    Inherits Control
End Class

Public Class RadScriptManager
    Inherits Control
    Public Property AsyncPostBackTimeout As Integer
End Class

Public Class RadTab
    Public Property Text As String
End Class

<ParseChildren(True)>
Public Class RadTabStrip
    Inherits WebControl
    Implements IPostBackEventHandler
    Public ReadOnly Property Tabs As New List(Of RadTab)
    Public Property MultiPageID As String

    Public Property SelectedIndex As Integer
        Get
            Return CInt(If(ViewState("SelectedIndex"), 0))
        End Get
        Set(value As Integer)
            ViewState("SelectedIndex") = value
        End Set
    End Property

    Public Sub RaisePostBackEvent(argument As String) Implements IPostBackEventHandler.RaisePostBackEvent
        SelectedIndex = CInt(argument)
        CType(NamingContainer.FindControl(MultiPageID), RadMultiPage).SelectedIndex = SelectedIndex
    End Sub

    Protected Overrides Sub RenderContents(writer As HtmlTextWriter)
        For index = 0 To Tabs.Count - 1
            writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(Me, index.ToString()))
            writer.AddAttribute(HtmlTextWriterAttribute.Class, If(index = SelectedIndex, "rtsLink rtsSelected", "rtsLink"))
            writer.RenderBeginTag(HtmlTextWriterTag.A)
            writer.WriteEncodedText(Tabs(index).Text)
            writer.RenderEndTag()
        Next
    End Sub
End Class

Public Class RadMultiPage
    Inherits MultiView
    Public Property Width As Unit
    Public Property CssClass As String

    Public Property SelectedIndex As Integer
        Get
            Return ActiveViewIndex
        End Get
        Set(value As Integer)
            ActiveViewIndex = value
        End Set
    End Property
End Class

Public Class RadPageView
    Inherits View
End Class

Public Class GridNeedDataSourceEventArgs
    Inherits EventArgs
End Class

Public Class GridDataItem
    Inherits DataGridItem

    Public Sub New(dataItem As Object, index As Integer)
        MyBase.New(index, index, ListItemType.Item)
        Me.DataItem = dataItem
    End Sub
End Class

Public Class GridTemplateColumn
    Inherits Settings
    Public Property HeaderText As String
    Public Property SortExpression As String
    <TemplateContainer(GetType(GridDataItem))>
    Public Property ItemTemplate As ITemplate
End Class

Public Class GridTableView
    Inherits GridSettings
    Public ReadOnly Property Columns As New List(Of GridTemplateColumn)
End Class

<ParseChildren(True)>
Public Class RadGrid
    Inherits WebControl
    Implements IPostBackEventHandler, INamingContainer
    Public Event NeedDataSource As EventHandler(Of GridNeedDataSourceEventArgs)
    Public Property DataSource As Object
    Public Property AllowSorting As Boolean
    Public ReadOnly Property MasterTableView As New GridTableView()
    Public ReadOnly Property PagerStyle As New Settings()
    Public ReadOnly Property GroupingSettings As New Settings()
    Public ReadOnly Property ClientSettings As New GridSettings()
    Public ReadOnly Property FilterMenu As New GridSettings()

    ' A header click sorts by its column, ascending, then descending on the next click.
    Public Sub RaisePostBackEvent(argument As String) Implements IPostBackEventHandler.RaisePostBackEvent
        ViewState("Sort") = If(CStr(ViewState("Sort")) = argument, argument & " DESC", argument)
    End Sub

    Protected Overrides Sub OnPreRender(e As EventArgs)
        MyBase.OnPreRender(e)
        ' This stub raises NeedDataSource and rebuilds the table on every request, unlike
        ' Telerik's RadGrid, which raises it only when the grid has to bind (first load, sorting,
        ' Rebind).
        RaiseEvent NeedDataSource(Me, New GridNeedDataSourceEventArgs())
        Dim rows As New DataView(CType(DataSource, DataTable))
        If AllowSorting Then rows.Sort = CStr(ViewState("Sort"))
        Dim table As New Table()
        Controls.Clear()
        Controls.Add(table)
        Dim header As New TableHeaderRow()
        table.Rows.Add(header)
        For Each column In MasterTableView.Columns
            Dim cell As New TableHeaderCell()
            header.Cells.Add(cell)
            Dim link = If(AllowSorting, Page.ClientScript.GetPostBackClientHyperlink(Me, column.SortExpression), Nothing)
            cell.Controls.Add(New HyperLink() With {.Text = HttpUtility.HtmlEncode(column.HeaderText), .NavigateUrl = link})
        Next
        For index = 0 To rows.Count - 1
            Dim item As New GridDataItem(rows(index), index)
            table.Rows.Add(item)
            For Each column In MasterTableView.Columns
                Dim cell As New TableCell()
                item.Cells.Add(cell)
                column.ItemTemplate.InstantiateIn(cell)
            Next
            item.DataBind()
        Next
    End Sub
End Class

Public Class RadComboBoxItem
    Inherits Settings
    Public Property Text As String
    Public Property Value As String

    Public Sub New()
    End Sub

    Public Sub New(text As String, value As String)
        Me.Text = text
        Me.Value = value
    End Sub
End Class

<ParseChildren(True)>
Public Class RadComboBox
    Inherits WebControl
    Public ReadOnly Property Items As New List(Of RadComboBoxItem)

    Public Sub New()
        MyBase.New(HtmlTextWriterTag.Select)
    End Sub

    ' Items added in code stay over postbacks.
    Protected Overrides Function SaveViewState() As Object
        ViewState("Items") = Items.SelectMany(Function(item) {item.Text, item.Value}).ToArray()
        Return MyBase.SaveViewState()
    End Function

    Protected Overrides Sub LoadViewState(savedState As Object)
        MyBase.LoadViewState(savedState)
        Dim saved = CType(ViewState("Items"), String())
        Items.Clear()
        For index = 0 To saved.Length - 1 Step 2
            Items.Add(New RadComboBoxItem(saved(index), saved(index + 1)))
        Next
    End Sub

    Protected Overrides Sub RenderContents(writer As HtmlTextWriter)
        For Each item In Items
            writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Value)
            writer.RenderBeginTag(HtmlTextWriterTag.Option)
            writer.WriteEncodedText(item.Text)
            writer.RenderEndTag()
        Next
    End Sub
End Class

Public Class UploadedFile
    Public ReadOnly Property FileName As String
    Public ReadOnly Property ContentLength As Integer
    Public ReadOnly Property ContentType As String
    Public ReadOnly Property InputStream As Stream

    Public Sub New(posted As HttpPostedFile)
        FileName = posted.FileName
        ContentLength = posted.ContentLength
        ContentType = posted.ContentType
        InputStream = posted.InputStream
    End Sub

    Public Function GetName() As String
        Return Path.GetFileName(FileName)
    End Function
End Class

Public Class RadUpload
    Inherits WebControl
    Public Property TargetFolder As String
    Public Property AllowedFileExtensions As String
    Public Property OverwriteExistingFiles As Boolean
    Public ReadOnly Property UploadedFiles As New List(Of UploadedFile)
    Public ReadOnly Property InvalidFiles As New List(Of UploadedFile)

    ' Saves each chosen file with an allowed extension into TargetFolder.
    Protected Overrides Sub OnLoad(e As EventArgs)
        MyBase.OnLoad(e)
        ' This stub reads the single file input it renders, unlike Telerik's RadUpload, which can
        ' render and accept several file inputs.
        Dim posted = Page.Request.Files(UniqueID)
        If posted Is Nothing OrElse posted.FileName = "" Then Return
        Dim file As New UploadedFile(posted)
        If Array.IndexOf(AllowedFileExtensions.Split(","c), Path.GetExtension(file.GetName()).ToLowerInvariant()) < 0 Then
            InvalidFiles.Add(file)
            Return
        End If
        Dim folder = Page.MapPath(TargetFolder)
        Directory.CreateDirectory(folder)
        Dim target = Path.Combine(folder, file.GetName())
        If OverwriteExistingFiles OrElse Not IO.File.Exists(target) Then posted.SaveAs(target)
        UploadedFiles.Add(file)
    End Sub

    Protected Overrides Sub OnPreRender(e As EventArgs)
        MyBase.OnPreRender(e)
        Page.Form.Enctype = "multipart/form-data"
    End Sub

    Protected Overrides Sub Render(writer As HtmlTextWriter)
        writer.Write("<input type=""file"" id=""" & ClientID & """ name=""" & UniqueID & """ />")
    End Sub
End Class
