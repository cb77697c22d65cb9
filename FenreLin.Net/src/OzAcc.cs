namespace FenreLin.Net
{
    /// <summary>
    /// Account of one connection layer. The account of the layer below is linked alongside the
    /// handler stack, so RecursiveName names the whole stack from this layer down.
    /// </summary>
    public class OzAcc : @object
    {
        /// <summary>
        /// Account of the layer below; set by OzConnHandler.AddLayerBellow and AddLayerAbove.
        /// </summary>
        public OzAcc AccLayerBellow { get; set; }

        /// <summary>
        /// Log every line sent and received on this account.
        /// </summary>
        public bool CanLogCommunication;

        public OzAcc(string name)
            : base(name)
        {
        }

        public string RecursiveName()
        {
            if (AccLayerBellow == null)
                return Name;
            return Name + "@" + AccLayerBellow.RecursiveName();
        }

        /// <summary>
        /// True when this layer or one below it has the given name.
        /// </summary>
        public bool PartialName(string name)
        {
            return Name == name || (AccLayerBellow != null && AccLayerBellow.PartialName(name));
        }

        /// <summary>
        /// A copy for a forked handler; it is another key for the account manager.
        /// </summary>
        public OzAcc Fork()
        {
            return (OzAcc)MemberwiseClone();
        }
    }
}
