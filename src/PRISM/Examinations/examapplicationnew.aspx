<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeBehind="examapplicationnew.aspx.cs" Inherits="Examinations_examapplicationnew" Title="" %>

<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">

<center><font color="red" size="5"><u><b><h4><blink>If any wrongly applied subjects are there, regarding this please go through As per Revised Academic Calendar,APRIL-2018 in College Website.</blink></h4></b></u></font></center><br />
<div>
  <table align="center" border="0">
  <tr><td align="left"> <img align="top" src="../images/bullet.gif"/><font size="6" face="Times New Roman">A</font> </td>
  <td align="left" class="avatar">
    <strong>Nominal Roll</strong></td>
    <td align="left"> <img align="top" src="../images/bullet.gif"/><font size="6" face="Times New Roman">B</font> </td>
  <td> <strong>Candidate Details </strong>
 </td>
 <td align="left"> <img align="top" src="../images/bullet.gif"/><font size="6" face="Times New Roman">C</font> </td>
 <td align="left">
  <strong>Selection of Subjects </strong></td></tr>
  <tr><td align="left"> <img align="top" src="../images/bullet.gif"/><font size="6" face="Times New Roman">D</font> </td>
  <td align="left">
  <strong>Exams Applied </strong></td>
    <td align="left"> <img align="top" src="../images/bullet.gif"/><font size="6" face="Times New Roman">E</font> </td>
   <td align="left">
   <strong>Print Hallticket </strong></td></tr>
<tr> <td align="left">
    </td></tr>
   <tr><td  colspan="2" align="center" class="avatar">      
<iframe name="a" frameborder="0" id="hallticketform" height="1500px" width="1000px" src="examapplicationnewiframe.aspx">

</iframe>


</td></tr></table>
  </div>
 
 
  </asp:Content>
