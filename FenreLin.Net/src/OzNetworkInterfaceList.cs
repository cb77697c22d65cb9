using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace FenreLin.Net
{
    /// <summary>
    /// NetworkInterfae class of the ZentaRia.
    /// </summary>
    public class OzNetworkInterfaceList
    {
        /// <summary>
        /// List of network interfaces in ZentaRia wrapper.
        /// </summary>
        public List<OzNetworkInterface> Interfaces = new List<OzNetworkInterface>();
        /// <summary>
        /// List of network interfaces in original network class.
        /// </summary>
        internal List<NetworkInterface> InterfacesOriginal = new List<NetworkInterface>();

        /// <summary>
        /// Loads the interfaces.
        /// </summary>
        public void LoadInterfaces()
        {
            // Both lists are cleared first, so after a failure they hold a partial load or
            // nothing, never the previous contents.
            Interfaces.Clear();
            InterfacesOriginal.Clear();
            try
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    try
                    {
                        // The adapter goes into InterfacesOriginal before it is mapped. One that
                        // throws later stays there without a wrapper, so the two lists need not
                        // match by index.
                        InterfacesOriginal.Add(adapter);

                        OzNetworkInterface newInterface = new OzNetworkInterface();
                        newInterface.ID = adapter.Id;
                        newInterface.Name = adapter.Name;
                        newInterface.Description = adapter.Description;
                        newInterface.PhysicalAddress = adapter.GetPhysicalAddress().ToString();
                        newInterface.NetworkInterfaceType = adapter.NetworkInterfaceType;
                        // Speed is reported in bits per second; dividing by 1000 gives kbps. For
                        // example, 100000000 becomes 100000.
                        newInterface.Speed = adapter.Speed / 1000;

                        if (adapter.OperationalStatus == OperationalStatus.Up)
                        {
                            newInterface.ConnectionStatus = OzNetworkInterface.ConnectionState.Connected;
                        }
                        else
                        {
                            newInterface.ConnectionStatus = OzNetworkInterface.ConnectionState.Disconnected;
                        }
                        string gateway;
                        // Only the first gateway is kept. An adapter without one gets an empty
                        // string, not null.
                        if (adapter.GetIPProperties().GatewayAddresses.FirstOrDefault() != null)
                        {
                            gateway = adapter.GetIPProperties().GatewayAddresses.FirstOrDefault().Address.ToString();
                        }
                        else
                        {
                            gateway = string.Empty;
                        }

                        // IPv4 and IPv6 properties exist in IPInterfaceProperties class of NetworkInfterface derived 
                        // classes. Due to the tunnel (6to4 Relay) interface cannot obtain Ipv4 interface properties
                        // IP address acquired method check is skipped if the interface is tunnel.
                        bool dhcpEnabled = false;
                        // Tunnel adapters therefore always end up with a Static address source.
                        if (adapter.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                        {
                            dhcpEnabled = adapter.GetIPProperties().GetIPv4Properties().IsDhcpEnabled;
                        }

                        // Check whether dynamic IP acquire method enabled or not to determine adapter's IP source
                        OzIPSettings.IPType addressSource;
                        if (dhcpEnabled)
                        {
                            addressSource = OzIPSettings.IPType.DHCP;
                        }
                        else
                        {
                            addressSource = OzIPSettings.IPType.Static;
                        }

                        // Obtain DNS addresses
                        // One list per adapter, shared by every OzIPSettings created for it below.
                        List<string> dnsAddresses = new List<string>();
                        foreach (System.Net.IPAddress ip in adapter.GetIPProperties().DnsAddresses)
                        {
                            dnsAddresses.Add(ip.ToString());
                        }

                        // Obtain IP infos
                        foreach (UnicastIPAddressInformation ipInfo in adapter.GetIPProperties().UnicastAddresses)
                        {
                            OzIPSettings ipSettings = new OzIPSettings();
                            ipSettings.IPAddress = ipInfo.Address.ToString();
                            ipSettings.SubnetMask = ipInfo.IPv4Mask.ToString();
                            ipSettings.DefaultGateway = gateway;
                            ipSettings.DNSAddresses = dnsAddresses;
                            ipSettings.AddressSource = addressSource;
                            ipSettings.Interface = newInterface;
                            ipSettings.AddressFamily = ipInfo.Address.AddressFamily;

                            newInterface.BoundIPAddresses.Add(ipSettings);
                        }

                        this.Interfaces.Add(newInterface);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception e)
            {
                OzLogger.Log(OzNetwork.logSource, LogLevel.Error, "Cannot load network interface list. " + e.Message);
            }
        }
    }
}
