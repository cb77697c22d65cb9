/*
 * Gathers host details for diagnostics and wraps two Windows actions: opening a target through the
 * shell and starting a service. OS descriptions come either from a WMI query of
 * Win32_OperatingSystem or from Environment.OSVersion mapped to product names. The extended
 * variant appends the memory and disk report built by SystemInfo. The OS and system reports catch
 * their exceptions and return placeholder text or a partial report instead of throwing. The
 * service helper reports its outcome through the SERVICE_ constants.
 */
namespace FenreLin
{
	using System;
	using System.Linq;
	using System.Text;
	using System.IO;
	using System.Diagnostics;
	using System.ServiceProcess;
	using System.Management;
	using Microsoft.VisualBasic.Devices;

	public static class OzCommonWindows
	{
		// Return values for service-related methods
		public const int SERVICE_STARTED = 0;
		public const int SERVICE_ALREADY_RUNNING = 1;
		public const int SERVICE_STOPPED = 2;
		public const int SERVICE_UNKNOWN = 3;

		private static bool mono;
		private static bool monoChecked;

		#region System info functions

		/// <summary>
		/// Mono defines the type Mono.Runtime, so a non-null lookup identifies that runtime.
		/// </summary>
		public static bool IsRunningOnMono()
		{
			{
				if (!monoChecked)
				{
					mono = Type.GetType("Mono.Runtime") != null;
				}

				return mono;
			}
		}

		/// <summary>
		/// Get's the OS version from WMI
		/// </summary>
		/// <returns></returns>
		public static string OzGetOsVersionFromWmi()
		{
			try
			{
				// Only the first result is used, because both branches return inside the loop; an
				// empty result set or any exception falls through to "Unknown".
				foreach (ManagementBaseObject operatingSystem in new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem").Get())
				{
					if (operatingSystem is ManagementObject)
					{
						var os = new StringBuilder();
						var captionObj = operatingSystem.GetPropertyValue("Caption");
						// CSDVersion holds the service pack text and is null when none is
						// installed; it is appended directly after the caption with no separator.
						var csdVersion = operatingSystem.GetPropertyValue("CSDVersion");
						var architecture = operatingSystem.GetPropertyValue("OSArchitecture");

						os.Append(captionObj);

						if (csdVersion != null)
							os.Append(csdVersion);

						// The result reads as caption, optional service pack, the runtime-reported
						// version in parentheses, then the architecture text.
						os.Append(" (").Append(System.Environment.OSVersion.Version).Append(") ").Append(architecture);

						return os.ToString();
					}
					else
						return System.Environment.OSVersion.ToString();
				}
			}
			catch (System.Exception ex)
			{
			}

			return "Unknown";
		}

		/// <summary>
		/// Maps Environment.OSVersion to a product name by platform, then by major and minor
		/// version; combinations not listed leave the name empty.
		/// </summary>
		public static string OzGetOsVersion(bool extended = false)
		{
			try
			{
				var tmp = "";
				var os = System.Environment.OSVersion;

				// Determine OS version
				switch (os.Platform)
				{
					case PlatformID.Win32Windows:
						switch (os.Version.Minor)
						{
							case 0:
								tmp = "Windows 95";
								break;
							case 10:
								tmp = os.Version.Revision.ToString() == "2222A"
										? "Windows 98 Second Edition"
										: "Windows 98";
								break;
							case 90:
								tmp = "Windows Me";
								break;
						}

						break;

					case PlatformID.Win32NT:
						switch (os.Version.Major)
						{
							case 3:
								tmp = "Windows NT 3.51";
								break;
							case 4:
								tmp = "Windows NT 4.0";
								break;
							case 5:
								switch (os.Version.Minor)
								{
									case 0:
										tmp = "Windows 2000";
										break;
									case 1:
										tmp = "Windows XP";
										break;
									case 2:
										tmp = "Windows Server 2003";
										break;
								}

								break;
							case 6:
								switch (os.Version.Minor)
								{
									case 0:
										tmp = "Windows Vista";
										break;
									case 1:
										tmp = "Windows 7";
										break;
								}

								break;
						}

						break;
				}

				// Append service pack if appropriate
				if (tmp != "")
				{
					// A known name gets a space and the service pack text; otherwise the platform
					// enum name is used, for example Win32NT with major 6 and minor 1 gives
					// "Windows 7 " plus the service pack, while an unlisted version shows only the
					// platform name before the version.
					tmp += " " + os.ServicePack;
				}
				else
				{
					// Unknown -- fall back to PlatformID
					tmp += os.Platform;
				}

				// Include version number
				tmp += " (" + os.Version + ")";

				// With extended set, the memory and disk report follows on a new line.
				return (extended) ? tmp + Environment.NewLine + SystemInfo : tmp;
			}
			catch
			{
				// Doesn't matter; it's just extra information.
				return "Error getting OS version.";
			}
		}

		/// <summary>
		/// Builds a two-section text report; each section has its own try, so a failure in one
		/// still leaves the other, though a section that fails midway keeps the lines it already
		/// appended.
		/// </summary>
		public static string SystemInfo
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				#region Memory information

				try
				{
					ComputerInfo cInfo = new ComputerInfo();
					sb.AppendLine("Memory information:");
					// Bytes are divided by 1024 twice with integer division, so 8589934592 bytes
					// give 8192, printed as 8,192 in a 15-wide right-aligned field with the
					// current culture's group separator.
					sb.AppendLine(string.Format("  Total Physical Memory:     {0,15} MB", (cInfo.TotalPhysicalMemory / 1024 / 1024).ToString("0,0")));
					sb.AppendLine(string.Format("  Available Physical Memory: {0,15} MB", (cInfo.AvailablePhysicalMemory / 1024 / 1024).ToString("0,0")));
					sb.AppendLine(string.Format("  Total Virtual Memory:      {0,15} MB", (cInfo.TotalVirtualMemory / 1024 / 1024).ToString("0,0")));
					sb.AppendLine(string.Format("  Available Virtual Memory:  {0,15} MB", (cInfo.AvailableVirtualMemory / 1024 / 1024).ToString("0,0")));
					sb.AppendLine();
				}
				catch (Exception)
				{
				}
				#endregion

				#region Hard drive information

				try
				{
					sb.AppendLine("Disk information:");
					foreach (DriveInfo drive in DriveInfo.GetDrives())
					{
						// Only drives that are ready and fixed are listed; reading label or size
						// on a drive that is not ready would throw.
						if (drive.IsReady && drive.DriveType == DriveType.Fixed)
						{
							sb.AppendLine(string.Format("Drive {0}", drive.Name));
							sb.AppendLine(string.Format("  Volume label: {0}", drive.VolumeLabel));
							sb.AppendLine(string.Format("  File system: {0}", drive.DriveFormat));
							sb.AppendLine(string.Format("  Total size of drive:            {0, 15} MB ", (drive.TotalSize / 1024 / 1024).ToString("0,0")));
							sb.AppendLine(string.Format("  Total available space:          {0, 15} MB", (drive.TotalFreeSpace / 1024 / 1024).ToString("0,0")));
							sb.AppendLine(string.Format("  Available space to current user:{0, 15} MB", (drive.AvailableFreeSpace / 1024 / 1024).ToString("0,0")));
						}
					}
				}
				catch (Exception)
				{
				}

				#endregion Hard drive information

				return sb.ToString();
			}
		}

		#endregion System info functions

		#region Windows stuff

		/// <summary>
		/// The string is handed to Process.Start, which lets the shell open it with its registered
		/// handler.
		/// </summary>
		public static void OzOpenInBrowser(string targetUrl)
		{
			Process.Start(targetUrl);
		}

		/// <summary>
		/// Starts a service of the Windows service manager. Only checks if the service is running.
		/// </summary>
		/// <param name="serviceName">Name of the service</param>
		/// <returns>Return codes: ServiceStarted, ServiceAlreadyRunning. ServiceStopped. ServiceUnknown</returns>
		public static int OzStartService(string serviceName)
		{
			// Only Running and Stopped are acted on; paused or pending states give
			// SERVICE_UNKNOWN.
			var sc = new ServiceController(serviceName);

			if (sc.Status.Equals(ServiceControllerStatus.Running))
				return SERVICE_ALREADY_RUNNING;
			if (sc.Status.Equals(ServiceControllerStatus.Stopped))
			{
				// Start sends the request and returns without waiting for the service to reach
				// Running.
				sc.Start();
				return SERVICE_STARTED;
			}

			return SERVICE_UNKNOWN;
		}

		#endregion Windows stuff
	}
}
