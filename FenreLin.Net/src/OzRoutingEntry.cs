namespace FenreLin.Net
{
    /// <summary>
    /// Object that holds network routing entry information.
    /// </summary>
    public class OzRoutingEntry
    {
        /// <summary>
        /// Destination network address for this route entry. (e.g: 192.168.0.0)
        /// </summary>
        public string NetworkDestination;
        /// <summary>
        /// Subnet mask for this route entry. (e.g: 255.255.255.0)
        /// </summary>
        public string NetworkNetmask;
        /// <summary>
        /// Forwarding gateway of this routing entry. 'On-Link' might be seen
        /// when this route is directly connected to a link.
        /// </summary>
        public string Gateway;
        /// <summary>
        /// Interface that outgoing packet will use to reach the declared 'NetworkDestination'
        /// </summary>
        public string Interface;
        /// <summary>
        /// The number of routers (hops) to reach the declared 'NetworkDestination'
        /// </summary>
        public int Metric;
        /// <summary>
        /// Represents whether the declared destination network is directly connected or reachable via router(s)
        /// </summary>
        public ForwardType Forwarding;

        /// <summary>
        /// Definition of forward type
        /// </summary>
        public enum ForwardType
        {
            /// <summary>
            /// The declared destination network is directly connected. It is reachable without hopping to router(s). (i.e. on-link)
            /// </summary>
            ToLink,
            /// <summary>
            /// The declared destination network is reachable via router(s).
            /// </summary>
            ToRouter
        }

    }
}
