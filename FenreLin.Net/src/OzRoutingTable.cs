using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace FenreLin.Net
{
    /// <summary>
    /// Object for OS routing table.
    /// </summary>
    public class OzRoutingTable
    {
        /// <summary>
        /// List of routing table entries.
        /// </summary>
        public List<OzRoutingEntry> Routes { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OzRoutingTable"/> class.
        /// </summary>
        public OzRoutingTable()
        {
            this.Routes = new List<OzRoutingEntry>();
        }

        /// <summary>
        /// Loads the routing table.
        /// </summary>
        public void LoadRoutingTable()
        {
            try
            {
                Routes.Clear();

                if (OzCommonWindows.IsRunningOnMono())
                {
                    LoadRoutingTableLinux();
                    return;
                }

                // Win32_IP4RouteTable holds IPv4 routes only; each row becomes one entry.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2",
                "SELECT * FROM Win32_IP4RouteTable");

                OzRoutingEntry entry;
                foreach(ManagementObject obj in searcher.Get())
                {
                    entry = new OzRoutingEntry();
                    // A Win32 interface index, matched later against each adapter's IPv4 index.
                    string interfaceIndex = obj["InterfaceIndex"].ToString();

                    entry.NetworkDestination = obj["Destination"].ToString();
                    entry.NetworkNetmask = obj["Mask"].ToString();
                    entry.Gateway = obj["NextHop"].ToString();
                    // Enumerates every adapter once for each route.
                    entry.Interface = GetInterfaceAddress(interfaceIndex);
                    // Metric1 is the primary route metric. A value that fails to parse ends the
                    // load, keeping the routes read so far.
                    entry.Metric = int.Parse(obj["Metric1"].ToString());
                    if (entry.Gateway == "0.0.0.0")
                    {
                        entry.Forwarding = OzRoutingEntry.ForwardType.ToLink;
                    }
                    else
                    {
                        entry.Forwarding = OzRoutingEntry.ForwardType.ToRouter;
                    }
                    this.Routes.Add(entry);
                }   
            }
            catch (Exception e)
            {
                OzLogger.Log(OzNetwork.logSource, LogLevel.Error, "Cannot load routing table. " + e.Message);
            }
        }

        /// <summary>
        /// Mono has no WMI: the kernel's table, /proc/net/route, has the same columns with the
        /// addresses in little-endian hex and the interface by name.
        /// </summary>
        private void LoadRoutingTableLinux()
        {
            foreach (string line in File.ReadAllLines("/proc/net/route").Skip(1))
            {
                string[] col = line.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                OzRoutingEntry entry = new OzRoutingEntry();
                entry.NetworkDestination = new IPAddress(Convert.ToInt64(col[1], 16)).ToString();
                entry.Gateway = new IPAddress(Convert.ToInt64(col[2], 16)).ToString();
                entry.NetworkNetmask = new IPAddress(Convert.ToInt64(col[7], 16)).ToString();
                entry.Interface = GetInterfaceAddress(File.ReadAllText("/sys/class/net/" + col[0] + "/ifindex").Trim());
                entry.Metric = int.Parse(col[6]);
                entry.Forwarding = entry.Gateway == "0.0.0.0" ? OzRoutingEntry.ForwardType.ToLink : OzRoutingEntry.ForwardType.ToRouter;
                this.Routes.Add(entry);
            }
        }

        /// <summary>
        /// Gets the interface address.
        /// </summary>
        /// <param name="interfaceIndex">Index of the interface.</param>
        /// <returns></returns>
        private string GetInterfaceAddress(string interfaceIndex)
        {
            UnicastIPAddressInformation address = null;

            // An adapter whose IPv4 properties throw is logged and skipped, and the search
            // continues.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                try
                {
                    IPInterfaceProperties ipProps = adapter.GetIPProperties();
                    IPv4InterfaceProperties ipv4Props = ipProps.GetIPv4Properties();

                    if (ipv4Props.Index.ToString() == interfaceIndex)
                    {
                        // Only the first IPv4 unicast address of the matching adapter is used.
                        address = ipProps.UnicastAddresses.FirstOrDefault(item => item.Address.AddressFamily == AddressFamily.InterNetwork);
                        break;
                    }
                }
                catch (Exception e)
                {
                    OzLogger.Log(OzNetwork.logSource, LogLevel.Error, "Cannot load interface address: " + adapter.Name +
                        e.Message);
                }
            }

            // Also reached when the matching adapter has no IPv4 address.
            if (address == null)
            {
                // If interface of entry is 0, "Microsoft Loopback Interface 1"
                // does not return network status. In this case set local host address.
                return "127.0.0.1";
            }
            else
            {
                return address.Address.ToString();
            }
        }

        /// <summary>
        /// Get default route entry
        /// </summary>
        /// <returns><c>null</c> when no default route available.</returns>
        public OzRoutingEntry GetDefaltRoute()
        {
            try
            {
                return Routes.Where(s => s.NetworkDestination == "0.0.0.0").OrderBy(x => x.Metric).FirstOrDefault();
            }
            catch (Exception e)
            {
                OzLogger.Log(OzNetwork.logSource, LogLevel.Error, "Cannot get default route. " +
                    e.Message);
            }
            return null;
        }

        /// <summary>
        /// Gets the default IP address.
        /// </summary>
        /// <returns><c>null</c> if there is no default IP address.</returns>
        public string GetDefaultIPAddress()
        {
            var defaultRoute = GetDefaltRoute();
            if (defaultRoute == null)
                return null;

            // This is the local IPv4 address of the route's interface, not the gateway.
            return defaultRoute.Interface;
        }
    }
}
