/*
 * Hands out per-device log sources, building a two-level tree where each port is a top-level
 * source and each device id is a sub-source under it. Ports are created on first request and kept
 * in a static list for reuse.
 */
using System.Collections.Generic;

namespace FenreLin.Logger
{
    public static class OzLogSourceManager
    {
        private static readonly List<OzLogSource> LogSources;

        static OzLogSourceManager()
        {
            LogSources = new List<OzLogSource>();
        }

        public static OzLogSource GetLogSourceByPortAndId(string port, string id)
        {
            OzLogSource logsource = null;

            // Top-level sources are built with the port as their name, so their NiceName equals
            // the port.
            logsource = LogSources.Find(delegate(OzLogSource logsrc) { return logsrc.NiceName == port; });

            if (logsource == null)
            {
                logsource = new OzLogSource(port);
                LogSources.Add(logsource);
            }

            var sublogsource = logsource.RegisterSubSource(id);
            // Display level 1 makes Name() return just the id, without the port in front.
            sublogsource.DisplayLevel = 1;
            return sublogsource;
        }
    }
}
