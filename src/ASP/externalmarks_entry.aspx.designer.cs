namespace ASP {
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class examinations_externalmarks_entry_aspx : Examinations_externalmarks_entry, System.Web.IHttpHandler {
        private static bool @__initialized;
        
        private static object @__stringResource;
        
        private static object @__fileDependencies;

        [System.Diagnostics.DebuggerNonUserCode()]
        public examinations_externalmarks_entry_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/Examinations/externalmarks_entry.aspx";
            if ((global::ASP.examinations_externalmarks_entry_aspx.@__initialized == false)) {
                global::ASP.examinations_externalmarks_entry_aspx.@__stringResource = this.ReadStringResource();
                dependencies = new string[6];
                dependencies[0] = "~/Examinations/externalmarks_entry.aspx";
                dependencies[1] = "~/CAPMaster.master";
                dependencies[2] = "~/CAPMaster.master.cs";
                dependencies[3] = "~/Examinations/externalmarks_entry.aspx.cs";
                dependencies[4] = "~/CourseBatchControl.ascx";
                dependencies[5] = "~/CourseBatchControl.ascx.cs";
                global::ASP.examinations_externalmarks_entry_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.examinations_externalmarks_entry_aspx.@__initialized = true;
            }
            Server.ScriptTimeout = 30000000;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private coursebatchcontrol_ascx @__BuildControlCourseBatchControl1() {
            global::coursebatchcontrol_ascx @__ctrl;
            @__ctrl = new global::coursebatchcontrol_ascx();
            this.CourseBatchControl1 = @__ctrl;
            @__ctrl.InitializeAsUserControl(this.Page);
            @__ctrl.ID = "CourseBatchControl1";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.DropDownList @__BuildControlddlYear() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.ddlYear = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ddlYear";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlInputHidden @__BuildControlhdnType() {
            System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputHidden();
            this.hdnType = @__ctrl;
            @__ctrl.TemplateControl = this;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "hidden");
            @__ctrl.ID = "hdnType";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlContent1(System.Web.UI.Control @__ctrl) {
            global::coursebatchcontrol_ascx @__ctrl1 = this.@__BuildControlCourseBatchControl1();
            System.Web.UI.WebControls.DropDownList @__ctrl2 = this.@__BuildControlddlYear();
            System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl3 = this.@__BuildControlhdnType();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(@__ctrl3);
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__RenderContent1));
        }
        
        private void @__RenderContent1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            this.WriteUTF8ResourceString(@__w, 99800, 478, true);
            @__w.Write(this.ddlYear.ClientID);
            this.WriteUTF8ResourceString(@__w, 100278, 534, true);
            @__w.Write(this.ddlYear.ClientID);
            this.WriteUTF8ResourceString(@__w, 100812, 1403, true);
            @__w.Write(this.ddlYear.ClientID);
            this.WriteUTF8ResourceString(@__w, 102215, 7543, true);
            @__w.Write(this.ddlYear.ClientID);
            this.WriteUTF8ResourceString(@__w, 109758, 5571, true);
            @__w.Write(this.ddlYear.ClientID);
            this.WriteUTF8ResourceString(@__w, 115329, 2787, true);
            @__w.Write(this.ddlYear.ClientID);
            this.WriteUTF8ResourceString(@__w, 118116, 2315, true);
            parameterContainer.Controls[0].RenderControl(@__w);
            this.WriteUTF8ResourceString(@__w, 120431, 2884, true);
            parameterContainer.Controls[1].RenderControl(@__w);
            this.WriteUTF8ResourceString(@__w, 123315, 3116, true);
            parameterContainer.Controls[2].RenderControl(@__w);
            @__w.Write("\r\n    <div id=\"divprocess\"></div>\r\n");
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(examinations_externalmarks_entry_aspx @__ctrl) {
            @__ctrl.MasterPageFile = "~/CAPMaster.master";
            @__ctrl.Title = "Untitled Page";
            this.InitializeCulture();
            this.AddContentTemplate("CapPlaceHolder", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.@__BuildControlContent1)));
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.SetStringResourcePointer(global::ASP.examinations_externalmarks_entry_aspx.@__stringResource, 0);
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.examinations_externalmarks_entry_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return 451531113;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
