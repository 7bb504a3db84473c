<%@ Page Language="VB" AutoEventWireup="false" CodeFile="bulkupdate.aspx.vb" Inherits="passwords_Shared_bulkupdate" ViewStateEncryptionMode="Always" %>

<!DOCTYPE html>

<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <link href="~/App_Themes/stylesheet-8000.css" rel="stylesheet" type="text/css" />
    <link href="~/App_Themes/Menu.Metro.css" rel="stylesheet" type="text/css" />
    <title></title>

    <asp:Literal ID="litHead" runat="server" />

    <telerik:RadCodeBlock runat="server">
        <style>
            html .RadUpload .ruFileHover,
            html .RadUpload .ruFileSelected.ruHover,
            html .RadUpload .ruUploadHover
            {
                background-image: url('<%= Telerik.Web.SkinRegistrar.GetWebResourceUrl(Page, GetType(Telerik.Web.UI.RadGrid), "Telerik.Web.UI.Skins.Metro.Common.radActionsSprite.png") %>');
                background-position: 0 -54px;
                position: absolute; /* this is equivalent to setting position="Absolute" at design time */
                left: -2px; /* this is equivalent to setting Position-Left = <value> at design time */
                top: 1px; /* this is equivalent to setting Position-Top = <value> at design time */
            }
        </style>
    </telerik:RadCodeBlock>

    <telerik:RadCodeBlock runat="server" ID="RadCodeBlock2">
<script type="text/javascript" language="javascript">
    //We have to cancel Ajax if the user clicks on the ExportButton, due to the error below (remember to include the ClientEvents for RadAjaxManager, and the AjaxUpdateControl as well):
    //Sys.WebForms.PageRequestManagerParserErrorException: The message received from the server could not be parsed. Common causes for this error are when the response is modified by calls to Response.Write(), response filters, HttpModules, or server trace is enabled.
    function onRequestStart(sender, args) {

        if (args.get_eventTarget().indexOf("GenerateButton") >= 0) {
            args.set_enableAjax(false);
        }
    }

</script>
</telerik:RadCodeBlock>
</head>
<body>
    <form id="form1" runat="server">
<telerik:RadScriptManager ID="RadScriptManager1" runat="server" AsyncPostBackTimeout="3600">
    </telerik:RadScriptManager>
    <!-- Cannot use a RadAjaxManager or have the RadUpload embedded in a AjaxPanel - it requires a full page postback -->
    <div id="outerPageContainer" class="outerPageContainer">
        <div id="innerPageContainer" class="innerPageContainer" style="overflow: visible;">
            <div id="paddingContainer" class="paddingContainer">
         <div class="title"><asp:Image ID="Image2" runat="server" ImageUrl="~/images/black-import-16.png" ImageAlign="Baseline" />&nbsp;Bulk Password Update</div> 
    <div class="line" style="width: 220px;"></div>  
        <br />
        <telerik:RadCodeBlock runat="server" ID="RadCodeBlock1">
            To import multiple passwords into the Password List <strong>'<%= HttpUtility.HtmlEncode(Session("PasswordList"))%>'</strong>, please follow the instructions in the 3 Tabs below. <br />
            <div id="ExpiryDateUpdateLabel" runat="server" visible="false" style="color: #CC0033;"></div>
            <br /><br />
        </telerik:RadCodeBlock>

        <telerik:RadTabStrip runat="server" ID="RadTabStrip1" Orientation="HorizontalTop" Width="877px" SelectedIndex="0" MultiPageID="RadMultiPage1" Skin="Metro" CausesValidation="False">
            <Tabs>
                        <telerik:RadTab Text="Step 1 - Export Passwords"></telerik:RadTab>
                        <telerik:RadTab Text="Step 2 - Update Data"></telerik:RadTab>
                        <telerik:RadTab Text="Step 3 - Import Data"></telerik:RadTab>
            </Tabs>
        </telerik:RadTabStrip>

        <telerik:RadMultiPage runat="server" ID="RadMultiPage1" SelectedIndex="0" Width="875px" CssClass="multiPage">
            <!-- Beginning of Step 1 Tab -->

            <telerik:RadPageView runat="server" ID="Step1PageView">
                
                 <div style="padding: 20px;">
                    To bulk update one or more passwords for this Password List, you must first export all the passwords to a CSV file. To do so, please click on the <strong>'Export Passwords'</strong> button below.
                    <br /><br />
                    Once you have your exported list of Passwords, please continue by clicking on the <strong>'Step 2 - Update Data'</strong> tab.

                    <br /><br /><br />
                    <asp:LinkButton ID="ExportButton" runat="server" 
                                        CssClass="stLink2" Text="Export Passwords"></asp:LinkButton>

                 </div>
            </telerik:RadPageView>

            <!-- End of Step 1 Tab -->


            <!-- Beginning of Step 2 Tab -->

            <telerik:RadPageView runat="server" ID="Step2PageView">

                <div style="padding: 20px;">
                When updating data in the CSV file, there are a few rules to consider:<br /><br />
                1. Consider the Column requirements below<br />
                2. Do not modify the PasswordID values in any way
                <br /><br />
                When ready, please click on the <strong>'Step 3 - Import Data'</strong> tab.
                <br /><br /><br />

                <table cellpadding="0" cellspacing="0">
                    <tr>
                        <td valign="top">
                            <telerik:RadGrid runat="server" ID="RadGrid1" AllowPaging="True" AllowSorting="True" Skin="Metro" AutoGenerateColumns="false" AllowColumnResize="True" 
                                ShowStatusBar="true" EnableLinqExpressions="false" PageSize="20" Width="600px">
                                <PagerStyle Mode="Advanced" />
                                <MasterTableView DataKeyNames="ColumnName,Size,Required" ClientDataKeyNames="ColumnName,Size,Required" AllowFilteringByColumn="false" >
                                    <PagerStyle Mode="NextPrev"></PagerStyle>
                                    <Columns>
                                        <telerik:GridTemplateColumn UniqueName="ColumnName" DataField="ColumnName" SortExpression="ColumnName" HeaderText="Column Name" HeaderStyle-HorizontalAlign="Left" ItemStyle-HorizontalAlign="Left">
                                            <ItemTemplate>
                                     <%# HttpUtility.HtmlEncode(Eval("ColumnName").ToString())%>
			                        </ItemTemplate>
				                        </telerik:GridTemplateColumn>
                                            <telerik:GridTemplateColumn DataField="FieldType" UniqueName="FieldType" SortExpression="FieldType" HeaderText="Field Type" DataType="System.String" HeaderStyle-HorizontalAlign="Center" ItemStyle-HorizontalAlign="Center" HeaderStyle-Width="200px">
                                                <ItemTemplate>
                                    <%# HttpUtility.HtmlEncode(Eval("FieldType").ToString())%>
                                    </ItemTemplate>
				                            </telerik:GridTemplateColumn>
                                            <telerik:GridTemplateColumn DataField="Size" UniqueName="Size" SortExpression="Size" HeaderText="Size (Max)" DataType="System.String" HeaderStyle-HorizontalAlign="Center" ItemStyle-HorizontalAlign="Center" HeaderStyle-Width="80px">
                                                <ItemTemplate>
                                    <%# HttpUtility.HtmlEncode(Eval("Size").ToString())%>
                                    </ItemTemplate>
				                            </telerik:GridTemplateColumn>
                                            <telerik:GridTemplateColumn DataField="Required" UniqueName="Required" SortExpression="Required" HeaderText="Required" DataType="System.String" HeaderStyle-HorizontalAlign="Center" ItemStyle-HorizontalAlign="Center" HeaderStyle-Width="85px">
                                            <ItemTemplate>
                                    <asp:Image ID="RequiredImage" runat="server" ImageUrl='<%# IIf(DataBinder.Eval(Container.DataItem, "Required") = "True", "/images/yes.png", "/images/no.png") %>' Style="vertical-align: middle;" BorderWidth="0px" />
                                    </ItemTemplate>
                                        </telerik:GridTemplateColumn>
                                    </Columns>
                                </MasterTableView>
                                <GroupingSettings CaseSensitive="false" />
                                <ClientSettings AllowColumnsReorder="false" EnableRowHoverStyle="true">
                                    <Selecting AllowRowSelect="false" />
                                    <Resizing AllowResizeToFit="true" AllowColumnResize="true" AllowRowResize="false" ResizeGridOnColumnResize="false" ClipCellContentOnResize="false" EnableRealTimeResize="false" />
                                </ClientSettings>
                                <FilterMenu Skin="Metro" EnableTheming="True">
                                    <CollapseAnimation Type="OutQuint" Duration="200"></CollapseAnimation>
                                </FilterMenu>
                            </telerik:RadGrid>
                        </td>
                        <td valign="top" style="width: 20px;"></td>
                        <td valign="top">
                            <div id="AccountTypeDiv" runat="server" visible="false">
                            <strong>Please note:</strong> As this Password List has a column called 'AccountType', the possible values you can enter for it are displayed in this Listbox.
                            <br /><br />
                             <telerik:RadComboBox ID="ImageComboBox" Width="200px" runat="server" Skin="Metro" AutoPostBack="True" MaxHeight="220px" CausesValidation="False" EmptyMessage="- Available Account Types -" Filter="Contains" AllowCustomText="False" MarkFirstMatch="False">
                                <Items>
                                    <telerik:RadComboBoxItem Text="- Available Account Types -" Font-Italic="true" Value="" />
                                </Items>
                             </telerik:RadComboBox>
                            </div>
                        </td>
                    </tr>
                </table>
                        
                </div>

            </telerik:RadPageView>

            <!-- End of Step 2 Tab -->


            <!-- Beginning of Step 3 Tab -->

            <telerik:RadPageView runat="server" ID="Step3PageView">

             <div style="padding: 20px;">
             Now you are ready to import your updated csv file. To do so, please select your CSV file by clicking the <strong>'Select'</strong> button, then click on the <strong>'Import Passwords'</strong> button.
             <br /><br />
             <strong>Please Note:</strong><br />
             1. Please ensure your data does not contain any commas
             <br />
             2. CSV file must be under 100MB in size.
             <br /><br /><br />

             <strong>Email all users who have access to this Password List informing them of the updated records:</strong>
             <asp:RadioButtonList ID="NotifyUsers" runat="server" RepeatDirection="Horizontal" >
                <asp:ListItem Value="True">Yes</asp:ListItem>
                <asp:ListItem Value="False" Selected="True">No</asp:ListItem>
            </asp:RadioButtonList>
            <br /><br />
              <table cellpadding="10" cellspacing="0" width="650px">
                <tr>
                    <td valign="top" width="220px">
                        <telerik:RadUpload ID="RadUpload1" ControlObjectsVisibility="None" runat="server" OverwriteExistingFiles="True" Skin="Metro" TargetFolder="~/upload" AllowedFileExtensions=".csv" Width="150px" /> 
                    </td>
                    <td valign="top" style="padding-top: 13px;">
                        <asp:LinkButton ID="TestImportButton" runat="server" 
                                        CssClass="stLink2" Text="Test Update" CausesValidation="False"></asp:LinkButton>
                        <asp:LinkButton ID="ImportPasswordsButton" runat="server" 
                                        CssClass="stLink2" Text="Update Passwords" CausesValidation="False"></asp:LinkButton>
                    </td>
                </tr>
              </table>
             </div>

            </telerik:RadPageView>

            <!-- End of Step 3 Tab -->

            </telerik:RadMultiPage>

             <div id="ButtonsDiv" runat="server" style="width: 878px; text-align: right; padding-top: 10px;"> 
                <asp:LinkButton ID="CancelButton" runat="server" CssClass="stLink2" CausesValidation="False">Cancel</asp:LinkButton>
            </div>
        </div>
            </div>
        </div>

    <asp:Repeater ID="repeaterResults" runat="server" Visible="False">
        <HeaderTemplate>
            <div class="title">
                Uploaded files in the target folder:</div>
        </HeaderTemplate>
        <ItemTemplate>
            <%#HttpUtility.HtmlEncode(DataBinder.Eval(Container.DataItem, "FileName"))%>
            <%#DataBinder.Eval(Container.DataItem, "ContentLength").ToString + " bytes"%>
            <br />
        </ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="labelNoInvalidResults1" runat="server" Style="color: green;" Visible="False">No invalid files</asp:Label>
    <asp:Repeater ID="repeaterInvalidResults1" runat="server" Visible="False">
        <HeaderTemplate>
            Invalid files:<br>
        </HeaderTemplate>
        <ItemTemplate>
            File:
            <%#HttpUtility.HtmlEncode(DataBinder.Eval(Container.DataItem, "FileName"))%>
            <br />
            File Size:
            <%#DataBinder.Eval(Container.DataItem, "ContentLength").ToString + " bytes"%>
            <br />
            Mime-type:
            <%#DataBinder.Eval(Container.DataItem, "ContentType").ToString%>
            <br />
            <br />
        </ItemTemplate>
    </asp:Repeater>

    <!-- Beginning Hidden Fields -->

        <asp:CheckBox ID="UserName_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="Description_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField1_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField2_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField3_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField4_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField5_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField6_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField7_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField8_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField9_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="GenericField10_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="AccountType_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="URL_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="Password_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="ExpiryDate_Visible" runat="server" Visible="false" />
        <asp:CheckBox ID="Notes_Visible" runat="server" Visible="false" />
        <asp:TextBox ID="GenericField1_Label" runat="server" Visible="false" Text="GenericField1"></asp:TextBox>
        <asp:TextBox ID="GenericField2_Label" runat="server" Visible="false" Text="GenericField2"></asp:TextBox>
        <asp:TextBox ID="GenericField3_Label" runat="server" Visible="false" Text="GenericField3"></asp:TextBox>
        <asp:TextBox ID="GenericField4_Label" runat="server" Visible="false" Text="GenericField4"></asp:TextBox>
        <asp:TextBox ID="GenericField5_Label" runat="server" Visible="false" Text="GenericField5"></asp:TextBox>
        <asp:TextBox ID="GenericField6_Label" runat="server" Visible="false" Text="GenericField6"></asp:TextBox>
        <asp:TextBox ID="GenericField7_Label" runat="server" Visible="false" Text="GenericField7"></asp:TextBox>
        <asp:TextBox ID="GenericField8_Label" runat="server" Visible="false" Text="GenericField8"></asp:TextBox>
        <asp:TextBox ID="GenericField9_Label" runat="server" Visible="false" Text="GenericField9"></asp:TextBox>
        <asp:TextBox ID="GenericField10_Label" runat="server" Visible="false" Text="GenericField10"></asp:TextBox>

        <!-- End Hidden Fields -->
    </form>
</body>
</html>
