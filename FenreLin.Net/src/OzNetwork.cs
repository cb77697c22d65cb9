/*
 * Keeps a snapshot of the machine's interfaces and routing table and turns OS network
 * notifications into its own events. Each notification reloads both tables, computes the internet
 * state or the default address from them, and stores in _connectedInterface the interface that
 * owns the default route's address. Bandwidth sampling reuses that field: a one-second timer reads
 * its IPv4 byte counters and raises OnBandwidthSpeedChanged with the difference. Sampling stops
 * itself when a tick finds no subscriber.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Timers;

namespace FenreLin.Net
{
    /// <summary>
    /// Class for network communication.
    /// </summary>
    public class OzNetwork
    {
        /// <summary>
        /// Default network.
        /// </summary>
        private static OzNetwork _DefaultNetwork = null;

        /// <summary>
        /// OzNetwork namespace-level logSource
        /// </summary>
        public static OzLogSource logSource = new OzLogSource("Net");

        /// <summary>
        /// Default network object.
        /// </summary>
        public static OzNetwork DefaultNetwork
        {
            // Created on first access and reused afterwards; that first access loads interfaces
            // and routes and subscribes to system-wide change events.
            get
            {
                if (_DefaultNetwork == null)
                {
                    _DefaultNetwork = new OzNetwork();
                }

                return _DefaultNetwork;
            }
        }

        #region EVENTS
        public event EventHandler<InternetConnectionEventArgs> OnInternetConnectionStateChanged;
        public event EventHandler<DefaultIPAddressEventArgs> OnDefaultIPAddressChanged;
        public event EventHandler<BandwidthSpeedEventArgs> OnBandwidthSpeedChanged;
        #endregion

        public OzNetworkInterfaceList InterfaceList = new OzNetworkInterfaceList();
        public OzRoutingTable RoutingTable = new OzRoutingTable();

        /// <summary>
        /// Both tables are filled before subscribing, so queries made right after construction
        /// already see current data.
        /// </summary>
        public OzNetwork()
        {
            InterfaceList.LoadInterfaces();
            RoutingTable.LoadRoutingTable();

            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkAvailabilityChanged);
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkAddressChanged);
        }


        #region EVENT_HANDLERS
        /// <summary>
        /// Event handler when network availability changed.
        /// </summary>
        private void NetworkAvailabilityChanged(object sender, EventArgs e)
        {
            // Reload interfaces and routes
            InterfaceList.LoadInterfaces();
            RoutingTable.LoadRoutingTable();

            // False when the OS reports no network or no loaded interface owns the default route's
            // address.
            bool connectedToTheInternet = IsConnectedToTheInternet();

            OnInternetConnectionStateChanged?.Invoke(this, new InternetConnectionEventArgs(connectedToTheInternet));

            SetConnectedInterface();
        }

        /// <summary>
        /// Event handler when network address changed.
        /// </summary>
        private void NetworkAddressChanged(object sender, EventArgs e)
        {
            // Reload interfaces and routes
            InterfaceList.LoadInterfaces();
            RoutingTable.LoadRoutingTable();

            string defaultIPAddress = GetDefaultIPAddress();

            OnDefaultIPAddressChanged?.Invoke(this, new DefaultIPAddressEventArgs(defaultIPAddress));

            // Re-resolves the interface the bandwidth timer samples, since the reloaded routes may
            // have moved the default address.
            SetConnectedInterface();
        }
        #endregion

        #region NETWORK_CHECKINGS
        /// <summary>
        /// Determines whether [is connected to the internet].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is connected to the internet]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsConnectedToTheInternet()
        {
            if (!NetworkInterface.GetIsNetworkAvailable()) return false;

            // Uses the cached tables without reloading them, and as a side effect updates the
            // interface used for bandwidth sampling.
            SetConnectedInterface();
            if (_connectedInterface != null) return true;
            return false;
        }

        /// <summary>
        /// Gets the default IP address.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultIPAddress()
        {
            return RoutingTable.GetDefaultIPAddress();
        }
        #endregion

        #region BANDWITH_SPEED

        /// <summary>
        /// Cumulative counters from the previous tick; they start at zero, so the first tick
        /// reports all bytes counted so far.
        /// </summary>
        double _bytesSent;
        double _bytesReceived;
        NetworkInterface _connectedInterface;
        BandwidthSpeed _currentSpeed;

        /// <summary>
        /// The interface is resolved once here; while it is null, ticks do nothing until a network
        /// event finds one.
        /// </summary>
        public void GetNetworkUtilization()
        {
            SetConnectedInterface();
            InitializeTimer();
        }

        #region TIMER
        private void InitializeTimer()
        {
            this.timer = new System.Timers.Timer();
            // Elapsed fires on a thread-pool thread every 1000 ms, so OnBandwidthSpeedChanged
            // handlers run off the caller's thread.
            timer.Interval = 1000;
            timer.Elapsed += new ElapsedEventHandler(timer_Tick);
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            CalculateBandwidthSpeed(_connectedInterface);
        }

        private Timer timer;
        #endregion

        private void CalculateBandwidthSpeed(NetworkInterface connectedInterface)
        {
            if (connectedInterface == null) return;
            IPv4InterfaceStatistics statistics = connectedInterface.GetIPv4Statistics();
            
            //Calculate the download and upload speeds
            int uploadSpeed = (int)(statistics.BytesSent - _bytesSent) / 1000;
            // The cast applies before the integer division, so the result is the byte delta in
            // whole thousands, truncated: received bytes going from 5,000,000 to 5,250,999 give
            // 250, roughly thousand bytes per second at one tick per second.
            int downloadSpeed = (int)(statistics.BytesReceived - _bytesReceived) / 1000;
            _bytesReceived = statistics.BytesReceived;
            _bytesSent = statistics.BytesSent;

            CurrentSpeed = new BandwidthSpeed
            {
                DownloadSpeed = downloadSpeed,
                UploadSpeed = uploadSpeed
            };
        }

        /// <summary>
        /// Sets the connected interface that is connected to internet.
        /// </summary>
        private void SetConnectedInterface()
        {
            string defaultIP = RoutingTable.GetDefaultIPAddress();
            try
            {
                foreach (NetworkInterface adapter in InterfaceList.InterfacesOriginal)
                {
                    foreach (UnicastIPAddressInformation unicastInfo in adapter.GetIPProperties().UnicastAddresses)
                    {
                        // Plain string comparison; the first adapter and address equal to the
                        // default route's interface address win.
                        if (unicastInfo.Address.ToString() == defaultIP)
                        {
                            _connectedInterface = adapter;
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OzLogger.Log(logSource, LogLevel.Error, "Cannot set interface which connect to internet." +
                    e.Message);
            }
            // Reached when nothing matched, including a null default address, or the scan threw,
            // so any earlier interface is cleared.
            _connectedInterface = null;
        }

        private BandwidthSpeed CurrentSpeed
        {
            get
            {
                return _currentSpeed;
            }
            set
            {
                _currentSpeed = value;
                var handler = OnBandwidthSpeedChanged;
                // With no subscriber the value is kept but not delivered and sampling ends;
                // calling GetNetworkUtilization again starts a new timer.
                if (handler != null)
                {
                    handler(this, new BandwidthSpeedEventArgs(_currentSpeed));
                }
                else  // in the case of event null pointer exception, timer will be disabled. and also unregister timer event.
                {
                    timer.Stop();
                    // A new delegate for the same instance method compares equal, so this removes
                    // the subscription added in InitializeTimer.
                    timer.Elapsed -= new ElapsedEventHandler(timer_Tick);
                }
            }
        }

        #endregion
    }
}
