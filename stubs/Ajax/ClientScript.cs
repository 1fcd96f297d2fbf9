// Stand-in for Ajax.NET (Ajax.dll), which no package registry serves: the client scripts.
// Cls.Method(a, b) posts synchronously and returns {value, error}; Cls.Method(a, b, callback) is
// asynchronous and calls callback({value, error}). A [WebMethod] called as (a, b, onSuccess, onFailure)
// calls onSuccess(value) or onFailure(err), err.get_message() giving the message.
using System;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace Ajax
{
    static class ClientScript
    {
        /// <summary>
        /// A [WebMethod] callback here gets only the value or an error with get_message, whereas
        /// ASP.NET page methods also pass the user context and method name, and their error also
        /// has get_exceptionType, get_stackTrace and get_statusCode.
        /// </summary>
        internal const string Common = @"var AjaxNet = {
  invoke: function (url, method, args, webMethod) {
    var a = Array.prototype.slice.call(args), fns = [];
    while (a.length && typeof a[a.length - 1] == 'function') fns.unshift(a.pop());
    var async = fns.length > 0, xhr = new XMLHttpRequest();
    xhr.open('POST', url + '?_method=' + encodeURIComponent(method), async);
    xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    function done() {
      var res;
      try { res = JSON.parse(xhr.responseText); }
      catch (e) { res = { value: null, error: { Message: 'HTTP ' + xhr.status + ' ' + xhr.statusText, Type: 'HttpError' } }; }
      if (!async) return res;
      if (!webMethod) fns[0](res);
      else if (res.error == null) fns[0](res.value);
      else if (fns.length > 1) fns[1]({ get_message: function () { return res.error.Message; } });
    }
    if (async) xhr.onreadystatechange = function () { if (xhr.readyState == 4) done(); };
    xhr.send(JSON.stringify(a));
    return async ? undefined : done();
  }
};
";

        internal static string Proxy(Type t, string url)
        {
            var json = new JavaScriptSerializer();
            string name = t.FullName.Replace('+', '.');
            string[] parts = name.Split('.');
            string head = "var ";
            if (parts.Length > 1)
            {
                head = "var " + parts[0] + " = window." + parts[0] + " || {};\n";
                for (int i = 2; i < parts.Length; i++)
                {
                    string p = string.Join(".", parts, 0, i);
                    head += p + " = " + p + " || {};\n";
                }
            }
            var methods = AjaxHandlerFactory.Methods(t).GroupBy(m => m.Name).Select(g =>
                "  " + g.Key + ": function () { return AjaxNet.invoke(" + json.Serialize(url) + ", " + json.Serialize(g.Key) +
                ", arguments, " + (AjaxHandlerFactory.IsWebMethod(g.First()) ? "true" : "false") + "); }");
            return head + name + " = {\n" + string.Join(",\n", methods) + "\n};\n";
        }
    }
}
