using System;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace ASP {
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScope]
    public class examinations_transactions_aspx : global::Transactions, IHttpHandler {
        
        private const string AmountFormat = "{0:##,##,###.00}";
        
        private const string CalendarLinkStart = "\r\n                            <a href=\"javascript:void(0)\" onclick=\"if(self.Pop)Pop.PopCalendar(";
        
        private static bool initialized;
        
        private static object stringResource;
        
        private static object fileDependencies;
        
        public examinations_transactions_aspx() {
            this.AppRelativeVirtualPath = "~/Examinations/Transactions.aspx";
            if (!initialized) {
                stringResource = this.ReadStringResource();
                fileDependencies = GetWrappedFileDependencies(new string[] {
                    "~/Examinations/Transactions.aspx",
                    "~/CAPMaster.master",
                    "~/CAPMaster.master.cs",
                    "~/Examinations/Transactions.aspx.cs" });
                initialized = true;
            }
            Server.ScriptTimeout = 30000000;
        }
        
        private HtmlSelect BuildGrantTypeList() {
            HtmlSelect select = new HtmlSelect();
            ddlGrantType = select;
            select.TemplateControl = this;
            select.ID = "ddlGrantType";
            IParserAccessor parser = select;
            parser.AddParsedSubObject(new ListItem("University", "U"));
            parser.AddParsedSubObject(new ListItem("College", "C"));
            return select;
        }
        
        private HtmlInputText BuildDateBox(string id, string name) {
            HtmlInputText box = new HtmlInputText();
            box.TemplateControl = this;
            ((IAttributeAccessor)box).SetAttribute("type", "text");
            box.ID = id;
            box.Name = name;
            ((IAttributeAccessor)box).SetAttribute("tabindex", "-1");
            return box;
        }
        
        private HtmlInputButton BuildGoButton() {
            HtmlInputButton button = new HtmlInputButton();
            btnGo = button;
            button.TemplateControl = this;
            ((IAttributeAccessor)button).SetAttribute("type", "button");
            ((IAttributeAccessor)button).SetAttribute("class", "buttonStyle");
            button.ID = "btnGo";
            button.Value = "Go...";
            button.ServerClick += new EventHandler(btnGo_ServerClick);
            return button;
        }
        
        private Button BuildButton() {
            Button button = new Button();
            btn = button;
            button.TemplateControl = this;
            button.ApplyStyleSheetSkin(this);
            button.ID = "btn";
            button.Text = "Go";
            return button;
        }
        
        private CustomValidator BuildToDateValidator() {
            CustomValidator validator = new CustomValidator();
            cvToDate = validator;
            validator.TemplateControl = this;
            validator.ApplyStyleSheetSkin(this);
            validator.ID = "cvToDate";
            validator.ClientValidationFunction = "VerifyToDate";
            validator.ControlToValidate = "txtToDate";
            validator.ErrorMessage = "*";
            validator.Display = ValidatorDisplay.Dynamic;
            return validator;
        }
        
        private static BoundField CreateField(string name, HorizontalAlign align, string format) {
            BoundField field = new BoundField();
            field.DataField = name;
            if (format != null)
                field.DataFormatString = format;
            field.HeaderText = name;
            field.HeaderStyle.HorizontalAlign = align;
            field.ItemStyle.HorizontalAlign = align;
            return field;
        }
        
        private GridView BuildGrid(string id, string dataSourceId, string emptyText, params DataControlField[] fields) {
            GridView grid = new GridView();
            grid.TemplateControl = this;
            grid.ApplyStyleSheetSkin(this);
            grid.EmptyDataTemplate = new CompiledTemplateBuilder(delegate(Control container) {
                ((IParserAccessor)container).AddParsedSubObject(new LiteralControl(emptyText));
            });
            grid.ID = id;
            grid.AutoGenerateColumns = false;
            grid.DataSourceID = dataSourceId;
            grid.CellPadding = 4;
            grid.ForeColor = Color.FromArgb(51, 51, 51);
            grid.GridLines = GridLines.None;
            foreach (DataControlField field in fields)
                grid.Columns.Add(field);

            grid.RowStyle.CssClass = "reportData1";

            grid.FooterStyle.BackColor = Color.FromArgb(124, 159, 215);
            grid.FooterStyle.Font.Bold = true;
            grid.FooterStyle.ForeColor = Color.White;
            grid.FooterStyle.Font.Names = new string[] { "verdana" };
            grid.FooterStyle.Font.Size = new FontUnit(new Unit(12d, UnitType.Pixel));

            grid.PagerStyle.BackColor = Color.FromArgb(36, 97, 191);
            grid.PagerStyle.ForeColor = Color.White;
            grid.PagerStyle.HorizontalAlign = HorizontalAlign.Center;

            grid.SelectedRowStyle.BackColor = Color.FromArgb(209, 221, 241);
            grid.SelectedRowStyle.Font.Bold = true;
            grid.SelectedRowStyle.ForeColor = Color.FromArgb(51, 51, 51);

            grid.HeaderStyle.CssClass = "reportHeading2";
            grid.EditRowStyle.BackColor = Color.FromArgb(36, 97, 191);
            grid.AlternatingRowStyle.CssClass = "reportData1";
            return grid;
        }
        
        private static ControlParameter CreateParameter(string controlId, string name) {
            ControlParameter parameter = new ControlParameter();
            parameter.ControlID = controlId;
            parameter.PropertyName = "Value";
            parameter.Name = name;
            return parameter;
        }
        
        private SqlDataSource BuildDataSource(string id, string procedure) {
            SqlDataSource source = new SqlDataSource();
            source.TemplateControl = this;
            source.ID = id;
            source.SelectCommand = procedure;
            source.SelectCommandType = SqlDataSourceCommandType.StoredProcedure;
            source.SelectParameters.Add(CreateParameter("txtFromDate", "FDate"));
            source.SelectParameters.Add(CreateParameter("txtToDate", "TDate"));
            source.SelectParameters.Add(CreateParameter("ddlGrantType", "GrantType"));
            source.ConnectionString = Convert.ToString(ConnectionStringsExpressionBuilder.GetConnectionString("CAPCon"), CultureInfo.CurrentCulture);
            source.ProviderName = ConnectionStringsExpressionBuilder.GetConnectionStringProviderName("CAPCon");
            return source;
        }
        
        private void BuildContent(Control container) {
            IParserAccessor parser = container;
            parser.AddParsedSubObject(BuildGrantTypeList());

            txtFromDate = BuildDateBox("txtFromDate", "txtDate");
            parser.AddParsedSubObject(txtFromDate);
            txtToDate = BuildDateBox("txtToDate", "txtToDate");
            parser.AddParsedSubObject(txtToDate);

            parser.AddParsedSubObject(BuildGoButton());
            parser.AddParsedSubObject(BuildButton());
            parser.AddParsedSubObject(BuildToDateValidator());

            gvResults = BuildGrid("gvResults", "sds1",
                "\r\n                                            No transactions in the date range\r\n                                        ",
                CreateField("Date", HorizontalAlign.Center, null),
                CreateField("Description", HorizontalAlign.Left, null),
                CreateField("Credit", HorizontalAlign.Right, AmountFormat),
                CreateField("Debit", HorizontalAlign.Right, AmountFormat));
            parser.AddParsedSubObject(gvResults);

            gvAbsResults = BuildGrid("gvAbsResults", "sds2",
                "\r\n                                            No abstract for the date range\r\n                                        ",
                CreateField("Description", HorizontalAlign.Left, null),
                CreateField("Amount", HorizontalAlign.Right, AmountFormat));
            parser.AddParsedSubObject(gvAbsResults);

            sds1 = BuildDataSource("sds1", "uspGetExamCellTrans1");
            parser.AddParsedSubObject(sds1);
            sds2 = BuildDataSource("sds2", "uspGetExamCellTrans2");
            parser.AddParsedSubObject(sds2);

            container.SetRenderMethodDelegate(new RenderMethod(RenderContent));
        }
        
        private void RenderContent(HtmlTextWriter writer, Control container) {
            writer.Write("\r\n    <script>\r\n       function VerifyToDate(sender,e)\r\n       {\r\n            var flag1=DateCheckVij('");
            writer.Write(txtToDate.ClientID);
            writer.Write("', '', true ); // future date not allowed\r\n            if(flag1==false) { e.IsValid=false; sender.errormessage = sender.innerText = 'To Date cannot be greater than Current Date'; return; }            \r\n            var flag2=CompareDatesVij('");
            writer.Write(txtFromDate.ClientID);
            writer.Write("', '");
            writer.Write(txtToDate.ClientID);
            WriteUTF8ResourceString(writer, 12446, 721, true);
            container.Controls[0].RenderControl(writer);
            WriteUTF8ResourceString(writer, 13167, 477, true);
            container.Controls[1].RenderControl(writer);
            writer.Write(CalendarLinkStart);
            writer.Write(txtFromDate.ClientID);
            WriteUTF8ResourceString(writer, 13644, 420, true);
            container.Controls[2].RenderControl(writer);
            writer.Write(CalendarLinkStart);
            writer.Write(txtToDate.ClientID);
            WriteUTF8ResourceString(writer, 14064, 274, true);
            container.Controls[3].RenderControl(writer);
            writer.Write("\r\n                        </td>\r\n                        <td>\r\n                            &nbsp;</td>\r\n                    </tr>\r\n                </table>\r\n            </td>\r\n        </tr>\r\n        <tr>\r\n            <td colspan='5'>\r\n                <!--");
            container.Controls[4].RenderControl(writer);
            writer.Write(" -->\r\n               ");
            container.Controls[5].RenderControl(writer);
            WriteUTF8ResourceString(writer, 14338, 265, true);
            Response.Write(global::General.ReportHead("Exam Cell Transactions for date range : " + HttpUtility.HtmlEncode(txtFromDate.Value)
                + "   to   " + HttpUtility.HtmlEncode(txtToDate.Value)
                + ". Grant Type :" + ddlGrantType.Items[ddlGrantType.SelectedIndex].Text));
            writer.Write(" \r\n                        </td> \r\n                    </tr>\r\n                    <tr>\r\n                        <td>                         \r\n                                    ");
            container.Controls[6].RenderControl(writer);
            writer.Write("\r\n                                    <br />\r\n                                    ");
            container.Controls[7].RenderControl(writer);
            writer.Write(" \r\n                                    \r\n                                    ");
            container.Controls[8].RenderControl(writer);
            writer.Write("\r\n                                    ");
            container.Controls[9].RenderControl(writer);
            WriteUTF8ResourceString(writer, 14603, 950, true);
            writer.Write(txtFromDate.ClientID);
            WriteUTF8ResourceString(writer, 15553, 398, true);
        }
        
        private void BuildControlTree() {
            MasterPageFile = "~/CAPMaster.master";
            Title = "Transactions";
            InitializeCulture();
            AddContentTemplate("CapPlaceHolder", new CompiledTemplateBuilder(new BuildTemplateMethod(BuildContent)));
            ((IParserAccessor)this).AddParsedSubObject(new LiteralControl("\r\n"));
        }
        
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            SetStringResourcePointer(stringResource, 0);
            BuildControlTree();
            AddWrappedFileDependencies(fileDependencies);
            Request.ValidateInput();
        }
        
        public override int GetTypeHashCode() {
            return -1122663840;
        }
    }
}
