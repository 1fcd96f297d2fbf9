<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeBehind="examduedate.aspx.cs" Inherits="Examinations_examduedate" Title="Untitled Page" %>

<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">



  <script type="text/javascript" language="javascript" src="../default/DataControls/calendarDateInput.js"></script>

<div align="center"><marquee><h4 style="color:blue;"></h4></marquee></div>

<table align="center" width="100%" border="1" cellpadding="2" cellspacing="0">
<tr>
<td align="center">
<table align="center" width="80%"  border="0" cellpadding="0" cellspacing="0">
<tr>
<td>
<table align="center" width="100%"  border="0" cellpadding="3" cellspacing="0">
<tr><th colspan="14" class="tableHeaderStyle" align="center" style="font-family:Times New Roman;font-size:20px;"> Enter Exam Due Dates</th></tr>


</table>
<table align="center" width="100%"  border="0" cellpadding="3" cellspacing="0">
<tr>
<td colspan="2"  class="oddTableRowStyle" align="left"  style="font-family:Times New Roman; font-size:18px;">
    Scheme*:
 </td>
 <td colspan="3"  class="oddTableRowStyle" align="left"   style="font-family:Times New Roman; font-size:18px;">
    <asp:DropDownList ID="ddlCourse" runat="server">
    </asp:DropDownList>
 </td>   
  </tr>

 	<tr>
		<td width="20%" align="center" height="25" class="evenTableRowStyle" nowrap="nowrap"  style="font-family:Times New Roman; font-size:18px;"> 
			Exam Date*
		</td>
		<td width="5%" align="center" height="25" bgcolor="#FFFFFF" class="textstyle" nowrap="nowrap">
		</td>
		<td width="20%"  align="left" id="tdexamdate"  style="font-family:Times New Roman; font-size:18px;">
		    <script type="text/javascript">DateInput('txtEXDate', false, 'YYYY-MM-DD')</script>
		</td>
		    
		<td width="20%" height="25" class="evenTableRowStyle" nowrap="nowrap"  style="font-family:Times New Roman; font-size:18px;">
			Bundle Date*
		</td>
		<td width="5%" align="center" height="25" bgcolor="#FFFFFF" class="textstyle" nowrap="nowrap">
		</td>
		<td width="30%" align="left">
		</td>

	</tr>

 	<tr>
		<td width="20%" height="25" class="evenTableRowStyle" nowrap="nowrap" style="font-family:Times New Roman; font-size:18px;"> 
			Coordinating Date*
		</td>
		<td width="5%" align="center" height="25" bgcolor="#FFFFFF" class="textstyle" nowrap="nowrap">
		</td>
		<td width="20%" align="left" height="25"  style="font-family:Times New Roman; font-size:18px;">
		    </td>
	    <td width="20%" height="25" class="evenTableRowStyle" nowrap="nowrap"  style="font-family:Times New Roman; font-size:18px;">
			Marks Entry Date*
		</td>
		<td width="5%" align="center" height="25" bgcolor="#FFFFFF" class="textstyle" nowrap="nowrap">
		</td>
		<td width="30%" align="left">
		  </td>
		   
	
	</tr>
 
</td>
</tr>
<tr></tr>
<tr><td align="center" class="evenTableRowStyle" height="50" style="font-family:Times New Roman; font-size:18px;" > Check Status</td></tr>
<tr></tr>	
</table>
</td>
<td align="right" valign="middle">
<table align="center" width="100%"  border="0" cellpadding="3" cellspacing="0">
<tr><th colspan="13" class="tableHeaderStyle" style="font-family:Times New Roman;font-size:20px;" align="center">New Exam due Dates Entry</th></tr>
	<tr>
		<td width="3%" class="evenTableRowStyle" align="center" nowrap="nowrap">
           Exam Type*
		</td>
		<td width="10%" class="evenTableRowStyle" nowrap="nowrap" align="center">
			Scheme Name*
		</td>
		<td width="10%" align="left">
		
		</td>
		<td width="10%" class="evenTableRowStyle" nowrap="nowrap" align="center">
		    
			Block Name
		</td>
		<td width="10%"  align="left" colspan="2"> 
		
		</td>
	</tr>

    <tr>
        <td width="20%" class="evenTableRowStyle" nowrap="nowrap" style="font-family:Times New Roman; font-size:18px;" align="center"  id="td1">
			Exam Date
		</td>
		<td width="10%"  align="left" id="td2">
			<script type="text/javascript">DateInput('newExDate', false, 'YYYY-MM-DD')</script>
		</td>
        <td width="10%" class="evenTableRowStyle" nowrap="nowrap" style="font-family:Times New Roman; font-size:18px;" align="center"   id="td3">
			Bundle Date
		</td>
		<td width="10%" align="left" id="td4">
			<script type="text/javascript">DateInput('newMFDate', false, 'YYYY-MM-DD')</script>
		</td>
        <td width="20%" class="evenTableRowStyle" nowrap="nowrap"  style="font-family:Times New Roman; font-size:18px;" align="center" id="td5">
			Marks Entry Date
		</td>
		<td width="10%" align="left" id="td7">
			<script type="text/javascript">DateInput('newMEntryDate', false, 'YYYY-MM-DD')</script>
		</td>
        <tr>	
        <td width="20%" class="evenTableRowStyle" nowrap="nowrap"  style="font-family:Times New Roman; font-size:18px;" align="center" id="td6">
		   Coordinating Date 
		</td>
		<td width="10%" align="left" id="td8">
			<script type="text/javascript">DateInput('newCodingDate', false, 'YYYY-MM-DD')</script>
		</td>
		
            
    </tr>
    <tr>
		<td colspan="10" align="center">
		</td>
		<td colspan="3" align="center"> <input type="reset" name="btnReset2" 
			value="Reset" class="buttonstyle" onclick="ResetControl();" />
		</td>
	</tr>

				
					
</table>
</td>
</tr>
<tr><td align="center">
<table align="center" width="100%"  border="1" cellpadding="3" cellspacing="0">

<tr><th  colspan="12" class="tableHeaderStyle" align="center" style="font-family:Times New Roman;font-size:20px;">Exam Dates List</th></tr>


</table>
</td></tr>
</table>



<script type="text/javascript">
document.forms[0].ctl00$CapPlaceHolder$ddlCourse.onchange=function()
{
document.getElementById('newExDate').value='';
document.getElementById('newCodingDate').value='';
document.getElementById('newMFDate').value='';
document.getElementById('newMEntryDate').value='';
}
</script>

 </asp:Content>
