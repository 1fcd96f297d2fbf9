<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeBehind="examduedate.aspx.cs" Inherits="Examinations_examduedate" Title="Untitled Page" %>

<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">



  <script type="text/javascript" language="javascript" src="../default/DataControls/calendarDateInput.js"></script>
<script type="text/javascript">
var fineCount = 0;
function _onBodyLoad()
{
    ResetControl();
}

function _onCourseChange()
{
    ResetControl();
    var courseId = $('#<%= ddlCourse.ClientID %>').val();
    if (courseId == 0)
    {
        $('#tdYears').html('');
        return;
    }
    var res = Examinations_examduedate.FillYears(courseId);
    $('#tdYears').html(res.error == null ? res.value : res.error.Message);
}

// Shows the stored due date and fines ("date,amount|..."; the first is the due date).
function _onYearChange()
{
    ResetControl();
    var yearId = $('#ddlYear').val();
    if (yearId == -1)
        return;
    var res = Examinations_examduedate.ShowExamFines($('#<%= ddlCourse.ClientID %>').val(), yearId);
    if (res.error != null)
    {
        alert(res.error.Message);
        return;
    }
    var rows = res.value.split('|');
    for (var i = 0; i < rows.length - 1; i++)
    {
        var parts = rows[i].split(',');
        var date = parts[0].split(' ')[0];
        if (i == 0)
            $('#txtDueDate').val(date);
        else
            AddFine(date, parts[1]);
    }
}

function AddFine(date, amount)
{
    fineCount = fineCount + 1;
    $('#tblFines').append("<tr><td>" + DateInputHtml('txtFineDate' + fineCount, false, 'DD-MM-YYYY', date) + "</td><td><input type='text' id='txtFineAmount"
        + fineCount + "' size='6' value='" + amount + "' /></td></tr>");
}

function ResetControl()
{
    $('#txtDueDate').val('');
    $('#tblFines tr:gt(0)').remove();
    fineCount = 0;
}

function _selectedYear()
{
    var courseId = $('#<%= ddlCourse.ClientID %>').val(), yearId = $('#ddlYear').val();
    if (courseId == 0 || yearId == null || yearId == -1)
    {
        alert('Select the scheme and the semester');
        return null;
    }
    return [courseId, yearId];
}

// Fine rows left empty are skipped; the dates and amounts go as "d1,d2," and "a1,a2,".
function _onSaveClick()
{
    var ids = _selectedYear();
    if (ids == null)
        return;
    var dueDate = $('#txtDueDate').val();
    var dates = '', amounts = '';
    for (var i = 1; i <= fineCount; i++)
    {
        var date = $('#txtFineDate' + i).val(), amount = $('#txtFineAmount' + i).val();
        if (date == '' && amount == '')
            continue;
        dates += date + ',';
        amounts += amount + ',';
    }
    var res = Examinations_examduedate.SaveDueDate(ids[0], dueDate, dates, amounts, ids[1]);
    alert(res.error != null ? res.error.Message : res.value == '' ? 'Saved' : res.value);
}

function _onDeleteClick()
{
    var ids = _selectedYear();
    if (ids == null)
        return;
    var res = Examinations_examduedate.DeleteDueDate(ids[0], ids[1]);
    if (res.error == null && res.value == '')
        ResetControl();
    alert(res.error != null ? res.error.Message : res.value == '' ? 'Deleted' : res.value);
}
</script>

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
<td colspan="2"  class="oddTableRowStyle" align="left"  style="font-family:Times New Roman; font-size:18px;">
    Semester*:
 </td>
 <td colspan="3"  class="oddTableRowStyle" align="left" id="tdYears">
 </td>
  </tr>
  <tr>
<td colspan="2"  class="oddTableRowStyle" align="left"  style="font-family:Times New Roman; font-size:18px;">
    Due Date*:
 </td>
 <td colspan="3"  class="oddTableRowStyle" align="left">
    <script type="text/javascript">DateInput('txtDueDate', false, 'DD-MM-YYYY')</script>
 </td>
  </tr>
  <tr>
<td colspan="2"  class="oddTableRowStyle" align="left"  style="font-family:Times New Roman; font-size:18px;">
    Fines:
 </td>
 <td colspan="3"  class="oddTableRowStyle" align="left">
    <table id="tblFines" border="0" cellpadding="2" cellspacing="0"><tr><th>Fine Date</th><th>Amount</th></tr></table>
    <input type="button" value="Add Fine" class="buttonstyle" onclick="AddFine('', '');" />
 </td>
  </tr>
  <tr>
 <td colspan="5" align="center">
    <input type="button" id="btnSave" value="Save" class="buttonstyle" onclick="_onSaveClick();" />
    <input type="button" id="btnDelete" value="Delete" class="buttonstyle" onclick="_onDeleteClick();" />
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
_onCourseChange();
}
</script>

 </asp:Content>
