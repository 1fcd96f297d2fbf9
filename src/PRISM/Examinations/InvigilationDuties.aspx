<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true"
    CodeBehind="InvigilationDuties.aspx.cs" Inherits="Examinations_InvigilationDuties"
    Title="Untitled Page" %>

    <asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
<script language="javascript" type="text/javascript">
function _showReport()
{
    var result = Examinations_InvigilationDuties.getInvDuties($("#<%=ddlMonth.ClientID %>").val(), $("#<%=ddlYear.ClientID %>").val());
    var html = '';
    if (result.error != null)
        html = result.error.Message;
    else if (result.value.Tables.length == 0 || result.value.Tables[0].Rows.length == 0)
        html = 'No invigilation duties in ' + $("#<%=ddlMonth.ClientID %>").val() + ' ' + $("#<%=ddlYear.ClientID %>").val();
    else
    {
        var table = result.value.Tables[0];
        html = "<table id='tblDuties' class='reportTable' border='1' cellpadding='3' cellspacing='0'><tr class='reportHeading2'>";
        for (var c = 0; c < table.Columns.length; c++)
            html += '<th>' + table.Columns[c] + '</th>';
        html += '</tr>';
        for (var r = 0; r < table.Rows.length; r++)
        {
            html += '<tr>';
            for (var c = 0; c < table.Columns.length; c++)
                html += '<td>' + (table.Rows[r][table.Columns[c]] == null ? '' : table.Rows[r][table.Columns[c]]) + '</td>';
            html += '</tr>';
        }
        html += '</table>';
    }
    $('#divDuties').html(html);
}
</script>
    <div style="text-align:center">
    <table cellpadding="5" cellspacing="5" align="left" border="0" width="100%" style="background-image:url(../images/Mainpage_Screen.jpg); background-repeat:no-repeat;background-size: 100% 100%;-moz-background-size: 100% 100%; height:100%">
        <tr>
            <td align="right">
                Month</td>
            <td  width="10%">
                :</td>
            <td width="90%" align="left">
                <asp:DropDownList ID="ddlMonth" runat="server" Width="125px">
                        </asp:DropDownList></td>
        </tr>
        <tr>
            <td style="width: 40%" align="right">
                Year</td>
            <td style="width: 1%">
                :</td>
            <td align="left">
                <asp:DropDownList ID="ddlYear" runat="server" Width="125px">
                        </asp:DropDownList>
                        <input type="button" class="btn btn-primary" value="Show Report"
                            onclick="_showReport();return false;" />
                 </br>
                </td>
        </tr>
    </table>
    </div>
    <div id="divDuties" style="clear:both"></div>
</asp:Content>
