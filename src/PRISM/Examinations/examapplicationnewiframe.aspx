<%@ Page Language="C#" MasterPageFile="~/CAPMaster.master" Title="Exam Application" %>
<%@ Register Src="~/CourseBranchSemester.ascx" TagName="CourseBranchSemester" TagPrefix="uc" %>
<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">
<script type="text/javascript">
// The frame of examapplicationnew.aspx: the logo and the subjects come from that page's Ajax methods.
$(function ()
{
    var res = parent.Examinations_examapplicationnew.GetLoGoPath();
    $('#divLogo').html(res.error == null ? res.value : res.error.Message);
});

function _showSubjects()
{
    var res = parent.Examinations_examapplicationnew.LoadSubjects($('#ddlCourse').val(), $('#ddlBranch').val(), $('#ddlSemester').val(), $('#txtRegulation').val());
    $('#divSubjects').html(res.error == null ? res.value : res.error.Message);
}
</script>
<center>
<div id="divLogo"></div>
<uc:CourseBranchSemester ID="CourseBranchSemester1" runat="server" IsShowSection="false" />
Regulation <input type="text" id="txtRegulation" size="6" />
<input type="button" id="btnShow" value="Show Subjects" class="buttonStyle" onclick="_showSubjects()" />
<br />
<div id="divSubjects"></div>
</center>
</asp:Content>
