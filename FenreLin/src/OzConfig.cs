using System.Runtime.Serialization;

namespace FenreLin
{
    /// <summary>
    /// Base class representing a system/program/application configuration.
    /// </summary>
    [DataContract]
    public class OzConfig : ManagedItem
    {
        /// <summary>
        /// Returns the name of this configuration.
        /// </summary>
        public string Name { get { return name(); } }

        /// <summary>
        /// The base version reads nothing and returns this same instance. Overrides may return
        /// another object, so callers should keep the returned one.
        /// </summary>
        public virtual OzConfig Load(string fileName)
        {
            return this;
        }
        /// <summary>
        /// The base version writes nothing and always reports success.
        /// </summary>
        public virtual bool Save(string fileName) { return true; }

        /// <summary>
        /// Returns the name of this configuration.
        /// 
        /// Either returns <i>ID</i> or can be overridden.
        /// </summary>
        protected virtual string name() { return this.ID; }

        public OzConfig() { }
        public OzConfig(string configName)
            : base(configName)
        {
            
        }
    }
}
