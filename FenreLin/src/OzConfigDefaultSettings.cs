/*
 * Keeps a name-keyed registry of configuration objects: the first request for a name stores and
 * returns the supplied default, and later requests get that stored object back.
 */
using System.Collections.Generic;

namespace FenreLin
{
    public class OzConfigDefaultSettings
    {
        private object _syncObj;

        public Dictionary<string, @object> Configs { get; private set; }

        public OzConfigDefaultSettings()
        {
            _syncObj = new object();
            Configs = new Dictionary<string, @object>();
        }

        public @object Config(string configName, @object defaultConfigIfUnregistered)
        {
            lock (_syncObj)
            {
                if (Configs.ContainsKey(configName))
                {
                    return Configs[configName];
                }

                // The first caller's default wins, so a later call with a different default for
                // the same name still returns this object.
                Configs.Add(configName, defaultConfigIfUnregistered);
                return defaultConfigIfUnregistered;
            }
        }
    }
}
