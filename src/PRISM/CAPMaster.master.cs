using System;
using System.Web.UI;

/// <summary>The master page of the exam cell pages.</summary>
public partial class CAPMaster : MasterPage
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl MasterBody;
    protected global::System.Web.UI.WebControls.ContentPlaceHolder CapPlaceHolder;
}
