<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true"
    CodeBehind="progressreportnew.aspx.cs" Inherits="Examinations_progressreportnew" Title="Untitled Page" %>

<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc4" %>
<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
    <script language="javascript" type="text/javascript">
        function _showReport() {
            if ($("select[id$='ddlMonth']").val() == "0")
            {
                DisplayMessage('CheckBoxListValidation,1,Failure!fa-ban,attention,'+'Please Select Month..!',6500);
            return;
            }
            var code = $("#<%=hdncode.ClientID %>").val();
            var result = Examinations_progressreportnew.GetDetails($("select[id$='ddlMonth']").val(), $("select[id$='ddlYear']").val(), code, OnSucceeded, OnFailed);
            function OnSucceeded(result) {
                if (result != null) {
                    msg = result.split(Constants.Delimiter1);
                    window.open("progressreportview.aspx?mydate=" + msg[0] + "&examsedulId=" + msg[1] + "&collegeCode=" + code);
                }
                else {
                    DisplayMessage('CheckBoxListValidation,1,Failure!fa-ban,attention,'+'No Data Found..!',4500);
                }
            }
            function OnFailed(result) {
                alert(result.get_message());
            }
        }
    </script>
      <%--Used for Displaying Message--%>
      <input type="hidden" id="hdnType" />
      <div style="text-align:center">
       <table cellpadding="5" cellspacing="5"  border="0"  width="100%" style="background-image:url(../images/Mainpage_Screen.jpg); background-repeat:no-repeat;background-size: 100% 100%;-moz-background-size: 100% 100%;">
                <tr>
               <td align="center" valign="top" style="width: 100%" colspan="2">
                <uc4:CourseBranchSemester ID="CourseBranchSemester1" runat="server" />
               </td>
               </tr>
                <tr>
                <td align="right" valign="middle" style="width: 317px">
                    Month:
                </td>
                <td align="left" valign="middle">
                    <asp:DropDownList ID="ddlMonth" runat="server">
                        <asp:ListItem Value="0">Month</asp:ListItem>
                        <asp:ListItem Value="Jan">Jan</asp:ListItem>
                        <asp:ListItem Value="Feb">Feb</asp:ListItem>
                        <asp:ListItem Value="Mar">Mar</asp:ListItem>
                        <asp:ListItem Value="Apr">Apr</asp:ListItem>
                        <asp:ListItem Value="May">May</asp:ListItem>
                        <asp:ListItem Value="Jun">Jun</asp:ListItem>
                        <asp:ListItem Value="Jul">Jul</asp:ListItem>
                        <asp:ListItem Value="Aug">Aug</asp:ListItem>
                        <asp:ListItem Value="Sep">Sep</asp:ListItem>
                        <asp:ListItem Value="Oct">Oct</asp:ListItem>
                        <asp:ListItem Value="Nov">Nov</asp:ListItem>
                        <asp:ListItem Value="Dec">Dec</asp:ListItem>
                    </asp:DropDownList>
                        <asp:DropDownList ID="ddlYear" runat="server">
                        </asp:DropDownList>
                        <input type="button" class="btn btn-primary" value="Show   Report" onclick="_showReport();return false;" />
                </td>
                </tr>
    </table>
    </div>
    <input type="hidden" id="hdncode" runat="server" />
</asp:Content>
