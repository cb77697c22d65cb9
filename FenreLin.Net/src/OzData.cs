using System.Runtime.Serialization;

namespace FenreLin.Net
{
    /// <summary>
    /// Data handed between connection layers.
    /// </summary>
    [DataContract]
    public abstract class OzData
    {
        public abstract byte[] Bytes { get; }

        /// <summary>
        /// The data a layer above submitted, when a layer wrapped it into this one.
        /// </summary>
        public OzData DataOfLayerAbove { get; protected set; }
    }
}
