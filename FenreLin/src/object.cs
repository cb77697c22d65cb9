namespace FenreLin
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Base for named settings objects. The base Load and Save do no I/O, so subclasses that
    /// persist must override both.
    /// </summary>
    [DataContract]
    public class @object : ManagedItem
    {
        /// <summary>
        /// This method is only here to be overloaded if you'd like to
        /// </summary>
        public virtual @object Load(string fileName)
        {
            return this;
        }

        /// <summary>
        /// This method will be overloaded in "deriving" classes to serialize
        /// the object to a file.
        /// </summary>
        public virtual bool Save(string fileName)
        {
            return true;
        }

        /// <summary>
        /// Name comes from ID unless a subclass overrides this.
        /// </summary>
        protected virtual string name()
        {
            return ID;
        }

        public string Name
        {
            get { return name(); }
        }

        public @object()
        {
        }

        public @object(string configName)
            : base(configName)
        {
        }
    }
}
