<%@ Page Title="Registrations" Language="C#" MasterPageFile="~/CAPMaster.master"
    AutoEventWireup="true" CodeBehind="registrationsbysubject.aspx.cs" Inherits="registrationsbysubject" %>

<%@ Register Src="~/CourseBranchSemester.ascx" TagName="coursebranchsemester" TagPrefix="ucr" %>
<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="server">
    <script type="text/javascript" language="javascript" src="RegistrationsbySubject.js?v=12"></script>
    <div>
        <table width="100%" cellspacing="0" cellpadding="2">
            <tr>
                <td class="pageHead">
                    Centralized Admissions - <span class="subHead">Registrations By Subject </span>
                </td>
            </tr>
        </table>
    </div>
    <div>
        <center><fieldset style="width:85%">
        <div style="width: 80%">
            <ucr:coursebranchsemester ID="CourseBranchSemester1" runat="server" />
        </div>
        <div>
            <table width="90%" cellspacing="0" cellpadding="2" class="menuTable">
                <tr class="menuHead1">
                    <td align="center" class="menuHead1">
                        Selection Criteria
                    </td>
                </tr>
                <tr>
                    <td align="left">
                        <table width="60%" cellspacing="0" cellpadding="2">
                            <tr>
                                <td align="left" class="labelStyle">
                                    Regulation
                                </td>
                                <td align="left">
                                    <span id="spnRegulation"></span>
                                </td>
                                <td align="left" class="labelStyle">
                                    Subject
                                </td>
                                <td align="left">
                                    <span id="spnSubjects"></span>
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr>
                    <td class="menuHead1">
                        Exam Type:
                    </td>
                </tr>
                <tr>
                    <td align="left">
                        <table width="100%" cellspacing="0" cellpadding="2">
                            <tr>
                                <td style="width: 2%">
                                    <input type="radio" name="rbExamType" checked="checked" onclick="ClearResult()" />
                                </td>
                                <td style="width: 10%" align="left" class="labelStyle">
                                    Regular
                                </td>
                                <td style="width: 2%">
                                    <input type="radio" name="rbExamType" onclick="GetOverAllRegistrations()" />
                                </td>
                                <td style="width: 10%" align="left" class="labelStyle">
                                    Special
                                </td>
                                <td style="width: 2%">
                                    <input type="radio" name="rbExamType" onclick="GetOverAllRegistrations()" />
                                </td>
                                <td style="width: 10%" align="left" class="labelStyle">
                                    Supply
                                </td>
                                <td>
                                    &nbsp;
                                </td>
                                <td>
                                    &nbsp;
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr>
                    <td class="menuHead1">
                        Dates:
                    </td>
                </tr>
                <tr>
                    <td align="left">
                        <table width="100%" cellspacing="0" cellpadding="2">
                            <tr>
                                <td style="width: 2%">
                                    <input type="radio" name="rbResultType" checked="checked" onclick="ResultType(1)" />
                                </td>
                                <td style="width: 20%" align="left" class="labelStyle">
                                    Subject Wise
                                </td>
                                <td style="width: 2%">
                                    <input type="radio" name="rbResultType" onclick="ResultType(2)" />
                                </td>
                                <td style="width: 10%" align="left" class="labelStyle">
                                    DayWise
                                </td>
                                <td>
                                    &nbsp;
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr>
                    <td align="left">
                        <table width="60%" cellspacing="0" cellpadding="2">
                            <tr>
                                <td align="left" class="labelStyle">
                                    From Date
                                </td>
                                <td align="left">
                                    <input type="text" id="txtfromdate" class="textbox" />
                                </td>
                                <td class="labelStyle">
                                    To Date
                                </td>
                                <td align="left">
                                    <input type="text" id="txttodate" class="textbox" />
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr>
                    <td>
                        <table width="100%">
                            <tr align="left">
                                <td align="left">
                                    <input type="button" id="btnShow" value="Show Registrations" class="btStyle" onclick="BodyProgress(1)" />
                                    <input type="button" id="btnHallTicket" value="Hall Tickets" class="btStyle" onclick="BodyProgress(2)" />
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
            </table>
            <div id="divRegistrations" style="display: none;">
            </div>
        </div>
    </fieldset>
        </center>
    </div>
    
</asp:Content>
