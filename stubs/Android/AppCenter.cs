// Stand-in for Microsoft.AppCenter (analytics and crash reporting): each call writes one line to the device log (stderr).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The secret is ignored and nothing is sent, unlike App Center, which reports to its
        /// service.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) => Console.Error.WriteLine("appcenter: started " + string.Join(", ", services.Select(s => s.Name)));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"appcenter: event {name}" + (properties != null && properties.TryGetValue("Message", out var message) ? ": " + message : ""));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"appcenter: error {exception.GetType().Name}: {exception.Message}");
    }
}
