/*
 * Declares the enumerations used for data transfer results, configuration, connection and account
 * states, keepalive policy, and network resource scope, type and display type. Only plain
 * declarations appear here, with no behaviour attached.
 */
namespace FenreLin.Net
{
    public enum DataReceivedResultType
    {
        DataSuccessfullyProcessedDoNothing,
        DataSuccessfullyProcessedSendToLayerAbove,
        InvalidDataReceived
    }

    public enum DataSendResultType
    {
        Sent,
        Pending,
        Failed
    }

    public enum ConfigurationStateType
    {
        Configured,
        NotConfigured
    }

    public enum ConnectionStateType
    {
        Connecting,
        Connected,
        Disconnecting,
        Disconnected
    }

    public enum DesiredStateType
    {
        Connected,
        Disconnected
    }

    public enum KeepalivePolicyType
    {
        None,
        Send,
        Receive,
        Both
    }

    public enum AccountStateType
    {
        AccountAssigned,
        AccountNotAssigned
    }

    //http://msdn.microsoft.com/en-us/library/cc243063(v=PROT.13).aspx
    public enum ResourceScope
    {
        /// <summary>
        /// Numbering starts at 1, so GlobalNetwork through Context take the values 2 to 5.
        /// </summary>
        Connected = 1,
        GlobalNetwork,
        Remembered,
        Recent,
        Context
    }

    public enum ResourceType
    {
        /// <summary>
        /// The values are explicit and not contiguous, so 3 through 7 have no name.
        /// </summary>
        Any = 0,
        Disk = 1,
        Print = 2,
        Reserved = 8
    }

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/cc243063(v=PROT.13).aspx
    /// </summary>
    public enum ResourceDisplaytype
    {
        Generic,
        Domain,
        Server,
        Share,
        File,
        Group,
        Network,
        Root,
        Shareadmin,
        Directory,
        Tree,
        Ndscontainer
    }
}
