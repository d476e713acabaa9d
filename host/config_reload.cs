// Host glue for Mono, not the site's own code. IIS lets a request that writes web.config finish
// and serves the next requests with the new settings; install/setup2 and setup3 rely on that.
// Mono's own watcher would unload the application in the middle of such a request, so the server
// runs with MONO_MANAGED_WATCHER=disabled and this module (registered in web.config) drops Mono's
// cached configuration before a request whenever web.config has changed since it was read.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Configuration;

public class config_reload : IHttpModule
{
    static DateTime read = File.GetLastWriteTimeUtc(HttpRuntime.AppDomainAppPath + "web.config");

    public void Init(HttpApplication app)
    {
        app.BeginRequest += delegate
        {
            lock (typeof(config_reload))
            {
                DateTime now = File.GetLastWriteTimeUtc(HttpRuntime.AppDomainAppPath + "web.config");
                if (now != read)
                {
                    Type t = typeof(WebConfigurationManager);
                    ((Hashtable)t.GetField("configurations", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                    object cache = t.GetField("sectionCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    cache.GetType().GetMethod("Clear").Invoke(cache, null);
                    read = now;
                }
            }
        };
    }

    public void Dispose()
    {
    }
}
