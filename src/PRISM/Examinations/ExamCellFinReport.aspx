<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" Theme="DefaultTheme"
    AutoEventWireup="true" CodeBehind="ExamCellFinReport.aspx.cs" Inherits="Examinations_ExamCellFinReport" Title="Untitled Page" %>

<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
    <table align="center">
        <tr>
            <td>
                
                From:
                <input type="text" id="txtFromDate" runat="server" tabindex="-1" style="width: 75px;"
                    value="01-01-1990" name="txtFromDate" /></td>
                            <td>
                                &nbsp; <a onclick="if(self.Pop)Pop.PopCalendar(<%=txtFromDate.ClientID%>);return false;"
                    href="#">
                    <img align="middle" alt="" src="../Images/cal.gif" border="0" name="Popcal" width="34"
                        height="22" />
                </a>
            </td>
            <td>
                
                To:
                <input type="text" id="txtToDate" runat="server" tabindex="-1" style="width: 75px;"
                    name="txtToDate" /></td>
                            <td style="width: 100px">
                                <a onclick="if(self.Pop)Pop.PopCalendar(<%=txtToDate.ClientID%>);return false;"
                    href="#">
                    <img align="middle" alt="" src="../Images/cal.gif" border="0" name="Popcal1" width="34"
                        height="22" />
                </a>
            </td>
            <td>
                <asp:Button ID="btnShow" Text="Show" runat="server" />
            </td>
        </tr>
        <tr>
            <td colspan="5" align="center">
                <asp:GridView ID="gvResults" runat="server" DataSourceID="sds" CellPadding="4" ForeColor="#333333"
                    GridLines="None" ShowFooter="True" OnRowDataBound="gvResults_RowDataBound">
                    <RowStyle BackColor="#EFF3FB" Font-Names="Verdana" Font-Size="12px" />
                    <FooterStyle BackColor="#7C9FD7" Font-Bold="True" Font-Names="verdana" Font-Size="12px"
                        ForeColor="White" />
                    <PagerStyle BackColor="#2461BF" ForeColor="White" HorizontalAlign="Center" />
                    <SelectedRowStyle BackColor="#D1DDF1" Font-Bold="True" ForeColor="#333333" />
                    <HeaderStyle BackColor="#7C9FD7" Font-Bold="True" Font-Names="Verdana" Font-Size="12px"
                        ForeColor="White" />
                    <EditRowStyle BackColor="#2461BF" />
                    <AlternatingRowStyle BackColor="White" Font-Names="Verdana" Font-Size="12px" />
                </asp:GridView> 
            </td> 
        </tr> 
       <tr>
            <td colspan="5">
                &nbsp;</td>
       </tr> 
       
       <tr>
            <td>&nbsp;</td><td colspan="4" style="font-family:Verdana; font-size:12px;"> Difference : Rs.<%=(grantTotal - expTotal).ToString("##,##,###.00")%></td>
       </tr>
       
    </table>
    <asp:SqlDataSource ID="sds" runat="server" ConnectionString="<%$ ConnectionStrings:CAPCon %>" ProviderName="<%$ ConnectionStrings:CAPCon.ProviderName %>"
        SelectCommand="uspGetExamCellFinReport" SelectCommandType="StoredProcedure">
        <SelectParameters>
            <asp:ControlParameter ControlID="txtFromDate" Name="FromDate" PropertyName="Value" />
            <asp:ControlParameter ControlID="txtToDate" Name="ToDate" PropertyName="Value" />
        </SelectParameters>
    </asp:SqlDataSource>
</asp:Content>
