public partial class registrationsbysubject
{
    protected global::coursebranchsemester_ascx CourseBranchSemester1;
}
