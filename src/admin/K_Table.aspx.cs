/// <summary>
/// Lists rows from the table named by the Prefix app setting plus "key", 40 per page with the
/// newest id first, optionally filtered by a keyword matched against column u1. The search button
/// only redirects with the keyword in the query string, so all filtering and paging happen in
/// Page_Load on a fresh request.
/// </summary>
public class admin_K_Table : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected admin_yanz Yanz1;
    protected System.Web.UI.WebControls.TextBox TextBox1;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.WebControls.Repeater Repeater1;
    protected System.Web.UI.WebControls.Literal Literal1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    protected void Page_Load(object sender, System.EventArgs e) {
        if (!this.Page.IsPostBack) {
            string search_sql = "id>0";
            string page = "1";
            string kw = "";
            // A missing parameter makes the indexer return null, so ToString throws and the catch
            // keeps the default.
            try {
                page = Request.QueryString["page"].ToString();
            } catch {
            }
            try {
                kw = Request.QueryString["kw"].ToString();
            } catch {
            }
            if (kw != "") {
                // Doubling quotes keeps the keyword inside the literal, e.g. O'Neil gives u1 like
                // '%O''Neil%'.
                search_sql = "u1 like '%" + kw.Replace("'", "''") + "%'";
            }
            try {
                key = Request.QueryString["key"].ToString();
            } catch {
            }
            // The pager link carries kw URL-encoded, with $page$ left in place for page_list.
            my_b.page_list(System.Configuration.ConfigurationSettings.AppSettings["Prefix"].ToString() + "key", search_sql, "*", "order by id desc", 40, int.Parse(page), Repeater1, "K_Table.aspx?kw=" + Server.UrlEncode(kw) + "&page=$page$", Literal1);
        }
    }
    protected void Button1_Click(object sender, System.EventArgs e) {
        // A blank search returns to the unfiltered list.
        if (my_b.c_string(TextBox1.Text) == "") {
            Response.Redirect("K_Table.aspx");
            return;
        }
        Response.Redirect("K_Table.aspx?kw=" + Server.UrlEncode(my_b.c_string(TextBox1.Text)));
    }
    private my_basic my_b = new my_basic();
    private my_conn my_c = new my_conn();
    public string key = "";
}
