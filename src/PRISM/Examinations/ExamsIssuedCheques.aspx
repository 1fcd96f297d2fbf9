<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeBehind="ExamsIssuedCheques.aspx.cs" Inherits="ExamsIssuedCheques" Title="ExamsIssuedCheques" %>

<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="server">
    <table>
        <tr>
            <td>
                <asp:GridView ID="gv" runat="server" AutoGenerateColumns="False" CellPadding="4" DataSourceID="sds" 
                    ForeColor="#333333" GridLines="None" OnRowCommand="gv_RowCommand"
                    OnRowDataBound="gv_RowDataBound" OnRowUpdating="gv_RowUpdating">
                    <Columns>
                        <asp:TemplateField HeaderText="RecId">
                            <ItemTemplate>
                                <asp:Label id="lblrecid" runat="server" Text='<%# Bind("ExpId") %>'></asp:Label>                                    
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="ExpAmount" HeaderText="Amount" ReadOnly="True" />
                        <asp:BoundField DataField="ExpDate" HeaderText="ExpDate" ReadOnly="True" />
                        <asp:BoundField DataField="ChqNo" HeaderText="ChqNo" ReadOnly="True" />
                        <asp:BoundField DataField="ChqDate" HeaderText="ChqDate" ReadOnly="True" />
                        <asp:TemplateField HeaderText="Encashed">
                            <ItemTemplate>
                                <asp:CheckBox ID="cbe" runat="server" Checked='<%# Bind("Encashed") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="EncashedDate">
                            <ItemTemplate>
                            <input type="text" id="txted" runat="server" value='<%# Bind("EncashedDate") %>' name="txted" style="width:75px" tabindex="-1" />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:ButtonField Text="Update" CommandName="Update" ShowHeader="True" ValidationGroup="vg1" HeaderText="Update" />
                    </Columns>
                    <RowStyle BackColor="#EFF3FB" Font-Names="Verdana" Font-Size="12px"/>
                    <FooterStyle BackColor="#507CD1" Font-Bold="True" ForeColor="White" Font-Names="Verdana" Font-Size="12px"/>
                    <PagerStyle BackColor="#2461BF" ForeColor="White" HorizontalAlign="Center" />
                    <SelectedRowStyle BackColor="#D1DDF1" Font-Bold="True" ForeColor="#333333" />
                    <HeaderStyle BackColor="#507CD1" Font-Bold="True" ForeColor="White" Font-Names="Verdana" Font-Size="12px"/>
                    <EditRowStyle BackColor="#2461BF" Font-Names="Verdana" Font-Size="12px"/>
                    <AlternatingRowStyle BackColor="White" Font-Names="Verdana" Font-Size="12px"/>
                </asp:GridView>
            </td>
        </tr>
       <tr>
            <td>
                <asp:SqlDataSource ID="sds" runat="server" SelectCommand="uspGetExamCellIssuedCheques" SelectCommandType="StoredProcedure" ConnectionString="<%$ ConnectionStrings:CAPCon %>" ProviderName="<%$ ConnectionStrings:CAPCon.ProviderName %>" OnUpdating="sds_Updating" UpdateCommand="uspUpdateExamCellIssuedCheques" 
                    UpdateCommandType="StoredProcedure">                    
                </asp:SqlDataSource>
            </td>
       </tr> 
       <tr>
            <td>
                <asp:Button ID="btn" runat="server" OnClick="btn_Click" Text="Go" />
            </td>
       </tr>
    </table>



</asp:Content>
