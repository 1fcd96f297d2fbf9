using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SiteTests;

/// <summary>A browser session on the running site (cookies kept), and the test database.</summary>
public class Site
{
    public static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };

    public string Get(string path) => client.GetStringAsync(path).Result;

    public byte[] GetBytes(string path) => client.GetByteArrayAsync(path).Result;

    public void SignIn(int userId, int levelId) => Get($"/SignIn.aspx?UserId={userId}&LevelId={levelId}");

    /// <summary>Posts the page's form back with its own hidden and text fields, changed by <paramref name="fields"/>.</summary>
    public string PostBack(string path, string html, IDictionary<string, string> fields)
    {
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
        {
            string name = Attr(m.Value, "name"), type = Attr(m.Value, "type") ?? "text";
            if (name == null || type is "submit" or "button" or "image" || type is "checkbox" or "radio" && !m.Value.Contains("checked"))
                continue;
            form[name] = WebUtility.HtmlDecode(Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var sel = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
            var first = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
            form[m.Groups[1].Value] = sel.Success ? sel.Groups[1].Value + sel.Groups[2].Value : first.Groups[1].Value;
        }
        foreach (var f in fields)
        {
            if (f.Value == null) form.Remove(f.Key); else form[f.Key] = f.Value;
        }
        var response = client.PostAsync(path, new FormUrlEncodedContent(form)).Result;
        return response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>Posts a file as a form's file field (multipart), as a file input does; returns the answer.</summary>
    public string Upload(string path, string fileName, byte[] content)
    {
        var form = new MultipartFormDataContent { { new ByteArrayContent(content), "file", fileName } };
        return client.PostAsync(path, form).Result.Content.ReadAsStringAsync().Result;
    }

    static string Attr(string tag, string name)
    {
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>Calls an Ajax method the way the page's proxy script does; returns the value, or throws with the error.</summary>
    public JsonElement Ajax(string type, string method, params object[] args)
    {
        var body = new StringContent(JsonSerializer.Serialize(args), Encoding.UTF8, "application/json");
        var text = client.PostAsync($"/ajax/{type},PRISM.ashx?_method={method}", body).Result.Content.ReadAsStringAsync().Result;
        var result = JsonDocument.Parse(text).RootElement;
        if (result.GetProperty("error").ValueKind != JsonValueKind.Null)
            throw new Exception(result.GetProperty("error").GetProperty("Message").GetString());
        return result.GetProperty("value").Clone();
    }

    public string AjaxText(string type, string method, params object[] args) => Ajax(type, method, args).ToString();

    /// <summary>Runs SQL on the site's database (as the site's own user).</summary>
    public static void Sql(string sql, params (string, object)[] parameters)
    {
        using var con = new MySqlConnection("Server=127.0.0.1;Database=ECAP;User ID=ecap;Password=ecap;Allow User Variables=true");
        con.Open();
        using var cmd = new MySqlCommand(sql, con);
        foreach (var (name, value) in parameters)
            cmd.Parameters.AddWithValue(name, value);
        cmd.ExecuteNonQuery();
    }

    public static object Scalar(string sql)
    {
        using var con = new MySqlConnection("Server=127.0.0.1;Database=ECAP;User ID=ecap;Password=ecap");
        con.Open();
        using var cmd = new MySqlCommand(sql, con);
        return cmd.ExecuteScalar();
    }

    /// <summary>The page's text without tags and with runs of white space made one space.</summary>
    public static string Text(string html) => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), "\\s+", " ");
}
