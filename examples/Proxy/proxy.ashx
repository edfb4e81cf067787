<%@ WebHandler Language="C#" Class="ProxyHandler" %>
// Forwards a WebSync client's requests to the WebSync server named by the WebSyncServer setting (web.config).
using System.Configuration;
using System.Web;
using VALMEBEX.WebSync.Core;

public class ProxyHandler : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        Proxy.Invoke(new ProxyInvokeArgs { RequestUrl = ConfigurationManager.AppSettings["WebSyncServer"] });
    }

    public bool IsReusable
    {
        get { return true; }
    }
}
