/*
 * Holds two balance fields and a data layer instance, but both its load and button handlers are
 * empty, so neither changes any state.
 */
using System;
using System.Web.UI;

public partial class Transactions : System.Web.UI.Page
{
    private double openingBalance;
    private double openbal;
    private NsCAPDAL.CAPStoresDAL dal = new NsCAPDAL.CAPStoresDAL();

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void btnGo_ServerClick(object sender, EventArgs e)
    {
    }
}
