using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace FenreLin.Net
{
    /// <summary>
    /// The OzSerialPortList class is the entry point for serial port
    /// infrastructure in ZentaRia.
    /// </summary>
    public static class OzSerialPortList
    {
        /// <summary>
        /// LogSource for this class.
        /// </summary>
        public static OzLogSource logSource = OzNetwork.logSource.RegisterSubSource("SerialResources");

        // Note:
        // The ModemList is *NOT* serial port, It is a virtual serial port
        // provided by several special modem drivers (think of: WinModem,
        // driver-based softmodems on Win32 and Unices)

        /// <summary>
        /// modem stuff
        /// </summary>
        private const string modeminstallist = @"HKEY_LOCAL_MACHINE\SYSTEM\ControlSet001\Enum\Root\MODEM\";
        /// <summary>
        /// modem stuff
        /// </summary>
        private const string modemdrivers = @"SYSTEM\CurrentControlSet\Control\Class\{4D36E96D-E325-11CE-BFC1-08002BE10318}\";

        /// <summary>
        /// List of virtual ports.
        /// </summary>
        public static List<string> virtualPorts = new List<string>();

        /// <summary>
        /// Register port.
        /// </summary>
        /// <param name="portName">Name of the port to be registered.</param>
        public static void RegisterPort(string portName)
        {
            // Duplicate names are logged and ignored, so each name appears at most once.
            if (!virtualPorts.Contains(portName))
                virtualPorts.Add(portName);
            else
                OzLogger.Log(logSource, LogLevel.Error,
                    "Serial port '" + portName + "' was already registered. Registration is not performed again."
                    );
        }

        /// <summary>
        /// Checks if the port is a virtual port.
        /// </summary>
        /// <param name="portName">Name of the virtual port.</param>
        /// <returns>True if the port belongs to virtual port list.</returns>
        public static bool IsVirtualPort(string portName)
        {
            // Exact, case-sensitive match against the registered names.
            if (virtualPorts.Contains(portName)) return true;
            return false;
        }

        /// <summary>
        /// List all available serial ports on the system.
        /// </summary>
        public static string[] getPortList()
        {
            // Mono is treated as Linux; any other runtime takes the Windows path.
            if (OzCommonWindows.IsRunningOnMono())
            {
                return getPortListLinux();
            }
            else
            {
                return getPortListWindows();
            }
        }

        /// <summary>
        /// List linux serial ports.
        /// </summary>
        private static string[] getPortListLinux()
        {
            OzLogger.Log(
                logSource, LogLevel.DEBUG,
                "Getting serial port list in linux."
                );
            // Only ttyUSB and ttyACM device names are listed; entries are prefixed with "/dev/"
            // below.
            List<string> unixDevices = OzFileManager.ListFiles(
                "/dev", new string[] { "ttyUSB*", "ttyACM*" }
                );

            // Result order is device paths first, then registered virtual ports.
            string[] list = new string[unixDevices.Count + virtualPorts.Count];
            
            // Get unix device list.
            for (int i = 0; i < unixDevices.Count; i++)
            {
                list[i] = "/dev/" + unixDevices[i];
                OzLogger.Log(
                    logSource, LogLevel.DEBUG,
                    "Found serial port: " + unixDevices[i]
                    );
            }
            // Append virtual port list.
            for (int i = 0; i < virtualPorts.Count; i++)
            {
                list[unixDevices.Count + i] = virtualPorts[i];
                OzLogger.Log(
                    logSource, LogLevel.DEBUG,
                    "Found serial port: " + virtualPorts[i]
                    );
            }
            return list;
        }

        /// <summary>
        /// List window's serial ports.
        /// </summary>
        private static string[] getPortListWindows()
        {
            OzLogger.Log(
                logSource, LogLevel.DEBUG,
                "Getting serial port list in windows..."
                );
            string[] ports = OzSerialPortPresence.GetPortNames().ToArray();
            string[] modems = getModemList();
            int len = ports.Length + modems.Length + virtualPorts.Count;
            StringBuilder sbPorts = new StringBuilder();

            // Order is modems, then system ports, then virtual ports. For example, 1 modem, 2
            // ports and 1 virtual port give length 4, with the virtual port at index 3.
            string[] list = new string [len];
            int indexDest = 0;
            for (; indexDest < modems.Length; indexDest++)
            {
                list[indexDest] = modems[indexDest];
                if (sbPorts.Length > 0) sbPorts.Append(",");
                sbPorts.Append(list[indexDest]);
            }

            // indexSrc starts after the modems, so ports[0] lands at list[modems.Length].
            for(int indexSrc = indexDest; indexSrc < (ports.Length + indexDest); indexSrc++)
            {
                list[indexSrc] = ports[indexSrc - indexDest];
                if (sbPorts.Length > 0) sbPorts.Append(",");
                sbPorts.Append(list[indexSrc]);
            }
            for (int i = 0; i < virtualPorts.Count; i++)
            {
                string port = virtualPorts[i];
                list[modems.Length + ports.Length + i] = port;
                if (sbPorts.Length > 0) sbPorts.Append(",");
                sbPorts.Append(port);
            }

            OzLogger.Log(
                logSource, LogLevel.DEBUG,
                len.ToString() + " port(s) found. (" + sbPorts.ToString() + ")"
                );
            return list;
        }

        private static string[] getModemList()
        {
            // getModemList only supports XP/2003 which is
            // below Vista.
            string[] modems = new string[0];
            // On major version 6 and above this returns an empty array without reading the
            // registry.
            if (!OzCommonWindows.IsRunningOnMono() && (System.Environment.OSVersion.Version.Major < 6))
            {
                try
                {
                    // OpenSubKey returns null when the class key is absent; the exception that
                    // follows is caught and yields an empty list.
                    RegistryKey modemKey = Registry.LocalMachine.OpenSubKey(modemdrivers);

                    string[] modemKeyNames = modemKey.GetSubKeyNames();
                    modems = new string[modemKeyNames.Length];

                    for (int i = 0; i < modemKeyNames.Length; i++)
                    {
                        RegistryKey currentKey = modemKey.OpenSubKey(modemKeyNames[i]);
                        // A missing value reads as null and concatenates as empty text.
                        string friendlyName = (string)currentKey.GetValue("FriendlyName");
                        string attachedTo = (string)currentKey.GetValue("AttachedTo");
                        // Produces entries shaped like "Name (COM3)", which extractPortName
                        // reduces back to the port name.
                        modems[i] = friendlyName + " (" + attachedTo + ")";
                    }
                }
                catch (Exception e)
                {
                    OzLogger.Log(logSource, LogLevel.Error, "Location: ozSerialPort/getModemList, cannot read port names, " + e.Message);
                    modems = new string[0];
                }
            }
            return modems;
        }

        /// <summary>
        /// Extract real port name from a string containing port and modem names.
        /// Need due to bug in framework 3.0.
        /// </summary>
        /// <param name="port">Full name of the serial port, could be modem name
        /// or physical name of port or name of virtual port.</param>
        /// <returns>Resolved port name.</returns>
        public static string extractPortName(string port)
        {
            // The COM patterns are tested on an upper-cased copy, so "com3" returns "COM3".
            string upperPort = port.ToUpper(CultureInfo.InvariantCulture).Trim();
            // The /dev patterns use the original case, since Unix device names are case-sensitive.
            string trimmed = port.Trim();
            if (Regex.Match(upperPort, @"^COM[0-9]+$").Success)
            {
                return upperPort; // just COM port spec was passed
            }
            else if (Regex.Match(upperPort, @"^.*[(]COM[0-9]+[)]$").Success)
            {
                // For example, "USB Modem (COM7)" gives "COM7". Any text after the closing
                // parenthesis makes the match fail.
                GroupCollection gc = Regex.Match(upperPort, @"^.*[(](COM[0-9]+)[)]$").Groups;
                if (gc.Count > 1)
                {
                    return gc[1].ToString();
                }
                else
                {
                    return port;
                }
            }
            else if (Regex.Match(trimmed, @"^.*[(]/dev/[^)]*[)]$").Success)
            {
                // For example, "Adapter (/dev/ttyUSB0)" gives "/dev/ttyUSB0".
                GroupCollection gc = Regex.Match(trimmed, @"^.*[(](/dev/[^)]*)[)]$").Groups;
                if (gc.Count > 1)
                {
                    return gc[1].ToString();
                }
                else
                {
                    return port;
                }
            }
            else
            {
                // Anything else, such as a registered virtual port name, is returned unchanged and
                // untrimmed.
                return port;
            }
        }
    }
}
