namespace ASP {
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class examinations_internalmarks_report_aspx : Examinations_internalmarks_report, System.Web.IHttpHandler {
        private static bool @__initialized;
        
        private static object @__stringResource;
        
        private static object @__fileDependencies;

        [System.Diagnostics.DebuggerNonUserCode()]
        public examinations_internalmarks_report_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/Examinations/internalmarks_report.aspx";
            if ((global::ASP.examinations_internalmarks_report_aspx.@__initialized == false)) {
                global::ASP.examinations_internalmarks_report_aspx.@__stringResource = this.ReadStringResource();
                dependencies = new string[6];
                dependencies[0] = "~/Examinations/internalmarks_report.aspx";
                dependencies[1] = "~/CAPMaster.master";
                dependencies[2] = "~/CAPMaster.master.cs";
                dependencies[3] = "~/Examinations/internalmarks_report.aspx.cs";
                dependencies[4] = "~/CourseBranchSemester.ascx";
                dependencies[5] = "~/CourseBranchSemester.ascx.cs";
                global::ASP.examinations_internalmarks_report_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.examinations_internalmarks_report_aspx.@__initialized = true;
            }
            Server.ScriptTimeout = 30000000;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblError() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblError = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblError";
            @__ctrl.CssClass = "style24";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private coursebranchsemester_ascx @__BuildControlCourseBranchSemester1() {
            global::coursebranchsemester_ascx @__ctrl;
            @__ctrl = new global::coursebranchsemester_ascx();
            this.CourseBranchSemester1 = @__ctrl;
            @__ctrl.InitializeAsUserControl(this.Page);
            @__ctrl.ID = "CourseBranchSemester1";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlContent1(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(15951, 11321, true));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControllblError();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                <td colspan=\"2\">\r\n                    "));
            global::coursebranchsemester_ascx @__ctrl2 = this.@__BuildControlCourseBranchSemester1();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(27272, 4306, true));
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(examinations_internalmarks_report_aspx @__ctrl) {
            @__ctrl.MasterPageFile = "~/CAPMaster.master";
            @__ctrl.Title = "Internal Marks Report";
            this.InitializeCulture();
            this.AddContentTemplate("CapPlaceHolder", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.@__BuildControlContent1)));
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.SetStringResourcePointer(global::ASP.examinations_internalmarks_report_aspx.@__stringResource, 0);
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.examinations_internalmarks_report_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return 352620573;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
