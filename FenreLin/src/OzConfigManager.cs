using System;

namespace FenreLin
{
    public class OzConfigManager
    {
        /// <summary>
        /// Gets config by name and type.
        /// Always returns a new configuration instance.
        /// </summary>
        /// <param name="ConfigName">Config name.</param>
        /// <param name="ConfigClassType">The System.Type config class type.</param>
        public object Get(string ConfigName, Type ConfigClassType)
        {
            return new OzConfig();
        }

        /// <summary>
        /// Gets the config, using the name of the config class type as config name.
        /// </summary>
        /// <param name="ConfigClassType">Config class type.</param>
        public object Get(Type ConfigClassType)
        {
            // Uses the short type name without the namespace, so same-named classes in different
            // namespaces share a config name. A null type throws NullReferenceException.
            return Get(ConfigClassType.Name, ConfigClassType);
        }
    }
}
