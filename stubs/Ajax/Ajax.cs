// Stand-in for Ajax.NET (Ajax.dll), which no package registry serves.
// Serves ~/ajax/common.ashx (client invoke script) and ~/ajax/<Type.FullName>,<Assembly>.ashx
// (proxy script for a registered type); a POST to the latter with ?_method=Name and a JSON array of
// arguments as body invokes that [AjaxMethod] (or static [WebMethod]) and answers
// {"value":...,"error":null} or {"value":null,"error":{"Message":"...","Type":"..."}}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.UI;

namespace Ajax
{
    public enum HttpSessionStateRequirement { None, Read, ReadWrite }

    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute
    {
        public HttpSessionStateRequirement Requirement { get; private set; }
        public AjaxMethodAttribute() : this(HttpSessionStateRequirement.None) { }
        public AjaxMethodAttribute(HttpSessionStateRequirement requirement) { Requirement = requirement; }
    }

    public static class Utility
    {
        public static void RegisterTypeForAjax(Type t)
        {
            Page page = HttpContext.Current.Handler as Page;
            if (page == null) return;
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), "common", VirtualPathUtility.ToAbsolute("~/ajax/common.ashx"));
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), t.FullName, VirtualPathUtility.ToAbsolute(AjaxHandlerFactory.ProxyPath(t)));
        }
    }

    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        internal static string ProxyPath(Type t) { return "~/ajax/" + t.FullName + "," + t.Assembly.GetName().Name + ".ashx"; }

        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            string file = VirtualPathUtility.GetFileName(context.Request.FilePath);
            if (file.Equals("common.ashx", StringComparison.OrdinalIgnoreCase)) return new ScriptHandler(null);
            Type t = FindType(file.Substring(0, file.Length - ".ashx".Length));
            if (t == null) throw new HttpException(404, "Not found: " + file);
            string name = context.Request.QueryString["_method"];
            if (name == null) return new ScriptHandler(t);
            MethodInfo m = Methods(t).FirstOrDefault(x => x.Name == name);
            HttpSessionStateRequirement req = m == null ? HttpSessionStateRequirement.None : Requirement(m);
            if (req == HttpSessionStateRequirement.ReadWrite) return new ReadWriteMethodHandler(t, name);
            if (req == HttpSessionStateRequirement.Read) return new ReadMethodHandler(t, name);
            return new MethodHandler(t, name);
        }

        public void ReleaseHandler(IHttpHandler handler) { }

        static Type FindType(string name)
        {
            int c = name.LastIndexOf(',');
            string full = c < 0 ? name : name.Substring(0, c);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (c < 0 || a.GetName().Name == name.Substring(c + 1))
                {
                    Type t = a.GetType(full);
                    if (t != null) return t;
                }
            return c < 0 ? null : Type.GetType(full + ", " + name.Substring(c + 1));
        }

        // Public methods marked [AjaxMethod], and public static methods marked [WebMethod].
        internal static IEnumerable<MethodInfo> Methods(Type t)
        {
            return t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(m => m.IsDefined(typeof(AjaxMethodAttribute), true) || (m.IsStatic && m.IsDefined(typeof(WebMethodAttribute), true)));
        }

        internal static bool IsWebMethod(MethodInfo m) { return !m.IsDefined(typeof(AjaxMethodAttribute), true); }

        static HttpSessionStateRequirement Requirement(MethodInfo m)
        {
            var a = (AjaxMethodAttribute)Attribute.GetCustomAttribute(m, typeof(AjaxMethodAttribute), true);
            if (a != null) return a.Requirement;
            var w = (WebMethodAttribute)Attribute.GetCustomAttribute(m, typeof(WebMethodAttribute), true);
            return w.EnableSession ? HttpSessionStateRequirement.ReadWrite : HttpSessionStateRequirement.None;
        }
    }

    class ScriptHandler : IHttpHandler
    {
        readonly Type type;
        public ScriptHandler(Type t) { type = t; }
        public bool IsReusable { get { return false; } }
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/javascript";
            context.Response.Write(type == null ? ClientScript.Common : ClientScript.Proxy(type, VirtualPathUtility.ToAbsolute(AjaxHandlerFactory.ProxyPath(type))));
        }
    }

    class MethodHandler : IHttpHandler
    {
        readonly Type type;
        readonly string name;
        public MethodHandler(Type t, string methodName) { type = t; name = methodName; }
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            var json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            object value = null, error = null;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                IList args = (IList)json.DeserializeObject(body.Trim().Length == 0 ? "[]" : body);
                MethodInfo m = AjaxHandlerFactory.Methods(type).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Count);
                if (m == null) throw new MissingMethodException(type.FullName, name + " (" + args.Count + " arguments)");
                ParameterInfo[] ps = m.GetParameters();
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) values[i] = Arg(args[i], ps[i].ParameterType);
                value = Result(m.Invoke(m.IsStatic ? null : Activator.CreateInstance(type), values));
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                value = null;
                error = new Dictionary<string, object> { { "Message", ex.Message }, { "Type", ex.GetType().FullName } };
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(json.Serialize(new Dictionary<string, object> { { "value", value }, { "error", error } }));
        }

        static object Arg(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsArray)
            {
                IList src = (IList)v;
                Array a = Array.CreateInstance(t.GetElementType(), src.Count);
                for (int i = 0; i < src.Count; i++) a.SetValue(Arg(src[i], t.GetElementType()), i);
                return a;
            }
            if (t == typeof(object)) return v;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            if (u.IsEnum) return Enum.Parse(u, v.ToString());
            return Convert.ChangeType(v, u, CultureInfo.InvariantCulture);
        }

        static object Result(object v)
        {
            if (v == null || v is DBNull) return null;
            // Dates come back as plain text in this stub, whereas ASP.NET page methods send a
            // DateTime as a \/Date(...)\/ value, which their client script turns into a JavaScript
            // Date.
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (v is DataSet)
                return new Dictionary<string, object> { { "Tables", ((DataSet)v).Tables.Cast<DataTable>().Select(Result).ToList() } };
            if (v is DataTable)
            {
                DataTable dt = (DataTable)v;
                var rows = new List<object>();
                foreach (DataRow r in dt.Rows)
                {
                    var row = new Dictionary<string, object>();
                    foreach (DataColumn c in dt.Columns) row[c.ColumnName] = Result(r[c]);
                    rows.Add(row);
                }
                return new Dictionary<string, object> { { "Columns", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList() }, { "Rows", rows } };
            }
            if (v is string || v is IDictionary) return v;
            if (v is IEnumerable) return ((IEnumerable)v).Cast<object>().Select(Result).ToList();
            return v;
        }
    }

    class ReadMethodHandler : MethodHandler, IReadOnlySessionState
    {
        public ReadMethodHandler(Type t, string methodName) : base(t, methodName) { }
    }

    class ReadWriteMethodHandler : MethodHandler, IRequiresSessionState
    {
        public ReadWriteMethodHandler(Type t, string methodName) : base(t, methodName) { }
    }
}
