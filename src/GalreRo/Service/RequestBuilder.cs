/*
 * Holds the process-wide server address and builds request and shortcut URLs from it. Setting
 * Server also recomputes Protocol and Shortcut_Server, so those two follow whichever server was
 * set last, and Get prefixes every resource with the current Server.
 */
using System;
using System.Linq;
using System.Text;

namespace GalreRo.Service
{
    public static class RequestBuilder
    {
        /// <summary>
        /// Null or blank means the default cloud portal is in use.
        /// </summary>
        private static string _Server;
        
        // QUARATIA_CLOUD_URL, when set, points the cloud portal at another host.
        public static readonly string SHARE_QUARATIA_COM = Environment.GetEnvironmentVariable("QUARATIA_CLOUD_URL") ?? "https://portal.prototypes.example";
        public const string AX_SHORTCUT_SERVER = "links.prototypes.example";
        public const string AX_PROTOCOL = "https";

        public static string Server
        {
            get
            {
                return (_Server != null && _Server.Trim() != "") ? _Server : SHARE_QUARATIA_COM;
            }
            set
            {
                _Server = value;
                // Compares through the getter, so setting "" also lands here and restores the
                // default shortcut host; a trailing slash on the default address still matches.
                if (Server.TrimEnd('/') == SHARE_QUARATIA_COM)
                {
                    Shortcut_Server = AX_SHORTCUT_SERVER;
                    Protocol = AX_PROTOCOL;
                }
                else
                {
                    var uri = new Uri(Server);
                    Protocol = uri.Scheme;
                    Shortcut_Server = uri.Authority;
                }
            }
        }

        public static string Shortcut_Server { get; set; }
        public static string Protocol { get; set; }
        public static bool IsEnterprise { get { return Server != SHARE_QUARATIA_COM; } }

        public static string GetShortcutUrl(string shortcut)
        {
            return Protocol + "://" + Shortcut_Server + "/" + shortcut;
        }

        /// <summary>
        /// Values are URL-escaped but names are not, and resource is appended directly, so it
        /// starts with '/'. Get("/x", new QueryParam("a", "b c")) yields Server + "/x?a=b%20c", and
        /// with no args the URL ends in '?'.
        /// </summary>
        public static string Get(string resource, params QueryParam[] args)
        {

            var query = args.Aggregate(new StringBuilder(), (x, y) =>
            {
                if (x.Length > 0)
                    x.Append("&");
                x.AppendFormat("{0}={1}", y.Name, Uri.EscapeDataString(y.Value));
                return x;
            });

            return $"{Server}{resource}?{query}";

        }
    }

    public class QueryParam
    {
        public QueryParam(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
