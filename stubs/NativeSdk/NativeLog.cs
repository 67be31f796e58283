// Stands in for the phone's side of the native SDK calls: com.unity3d.player.UnityPlayer (the activity),
// and a record of what the native services (ads, analytics events) received, which the start
// program's `events` command prints. These services are not rebuilt; nothing leaves the machine.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace NativeSdk
{
    public static class NativeLog
    {
        /// <summary>Host side: one line per call received, e.g. "EventManager.logEvent Level_start {...} -1".</summary>
        public static readonly List<string> lines = new List<string>();

        internal static void Add(string service, string method, params object[] args)
        {
            var parts = new List<string> { service + "." + method };
            foreach (var a in args)
            {
                parts.Add(a switch
                {
                    null => "null",
                    "" => "\"\"",
                    bool b => b ? "true" : "false",
                    _ => System.Convert.ToString(a, CultureInfo.InvariantCulture)
                });
            }
            lines.Add(string.Join(" ", parts));
        }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public class Activity
        {
        }

        public static readonly Activity currentActivity = new Activity();
    }
}
