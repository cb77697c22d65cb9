/*
 * Static Windows helpers: describing the OS and machine, launching programs, finding the
 * application folder, creating or deleting folders and starting a service. OzGetOsVersion maps
 * Environment.OSVersion to a display name and, when asked, adds the text built by SystemInfo. The
 * three Execute methods differ only in whether they wait for the program and whether they capture
 * its output. The folder helpers return false with the exception message instead of throwing, and
 * their one-argument overloads drop that message.
 */
using System;
using System.IO;
using System.Diagnostics;
using ozSupportedHttp;
using System.ServiceProcess;

namespace OzCommon
{
	public class OzCommonWindows
	{
		/////
		/////		Returns Operating System Version
		/////
		public static string OzGetOsVersion(bool extended = false)
		{
			// Any exception inside yields the fixed error text instead of propagating to the
			// caller.
			try {
				string outString = "";

				// get the OperatingSystem object
				OperatingSystem os = Environment.OSVersion;
				// determine the platform name

                switch (os.Platform)
                {
                    case PlatformID.Win32Windows:
                        // member of the Windows9x family
                        switch (os.Version.Minor)
                        {
                            case 0:
                                outString = "Windows 95";
                                break;
                            case 10:
                                outString = os.Version.Revision.ToString() == "2222A" ? "Windows 98 Second Edition" : "Windows 98";
                                break;
                            case 90:
                                outString = "Windows Me";
                                break;
                        }
						break;
                    // Within the NT family the major version picks the name, refined by the minor
                    // version for 5 and 6; any other pair, for example 6.2 or 10.0, leaves
                    // outString empty.
                    case PlatformID.Win32NT:
                        switch (os.Version.Major)
                        {
                            case 3:
                                outString = "Windows NT 3.51";
                                break;
                            case 4:
                                outString = "Windows NT 4.0"; 
                                break;
                            case 5:
                                switch (os.Version.Minor)
                                {
                                    case 0:
                                        outString = "Windows 2000"; 
                                        break;
                                    case 1:
                                        outString = "Windows XP";
                                        break;
                                    case 2:
                                        outString = "Windows Server 2003";
                                        break;
                                }
                                break;
                            case 6:
                                switch (os.Version.Minor)
                                {
                                    case 0:
                                        outString = "Windows Vista";
                                        break;
                                    case 1:
                                        outString = "Windows 7";
                                        break;
                                }
                                break;
                        }

                        break;
                }

				// A matched name gets the service pack added, e.g. "Windows 7 Service Pack 1";
				// otherwise the PlatformID name stands in, so an unmatched 6.2.9200.0 gives
				// "Win32NT (6.2.9200.0)".
				if (outString != "")
				{
					outString += " " + os.ServicePack;
				}
				else
				{
					outString += os.Platform.ToString();
				}

				// append version number to platform name
				outString += " (" + os.Version + ")";

				if (extended)
				{
					// SystemInfo catches its own exceptions, so the extended text adds no new way
					// to fail.
					return outString + Environment.NewLine + SystemInfo;
				}

				return outString;
			}
			catch {
				return "Error getting OS version.";
			}
		}


        /////
        /////		Returns System Information
        /////
        public static string SystemInfo
        {
            get
            {
                System.Text.StringBuilder tmp = new System.Text.StringBuilder();

                // Memory and disk sections sit in separate try blocks, so a failure in one still
                // leaves the other's lines, and a half-written section keeps the lines it already
                // has.
                try
                {
                    Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();

                    tmp.AppendLine("Memory information:");
                    // Dividing by 1024 twice turns bytes into whole megabytes, dropping the
                    // remainder; the value is right-aligned in a 15-character field.
                    tmp.AppendLine(String.Format("  Total Physical Memory:     {0,15} MB", (ci.TotalPhysicalMemory / 1024 / 1024).ToString("0,0")));
                    tmp.AppendLine(String.Format("  Available Physical Memory: {0,15} MB", (ci.AvailablePhysicalMemory / 1024 / 1024).ToString("0,0")));
                    tmp.AppendLine(String.Format("  Total Virtual Memory:      {0,15} MB", (ci.TotalVirtualMemory / 1024 / 1024).ToString("0,0")));
                    tmp.AppendLine(String.Format("  Available Virtual Memory:  {0,15} MB", (ci.AvailableVirtualMemory / 1024 / 1024).ToString("0,0")));
                    tmp.AppendLine();
                }
                catch (Exception) { }

                try
                {
                    tmp.AppendLine("Disk information:");

                    foreach (DriveInfo drv in DriveInfo.GetDrives())
                    {
                        // Only ready fixed drives are listed; reading the label or format of a
                        // drive that is not ready throws, which would end the disk section early.
                        if (drv.IsReady && drv.DriveType == DriveType.Fixed)
                        {
                            tmp.AppendLine(String.Format("Drive {0}", drv.Name));
                            tmp.AppendLine(String.Format("  Volume label: {0}", drv.VolumeLabel));
                            tmp.AppendLine(String.Format("  File system: {0}", drv.DriveFormat));
                            tmp.AppendLine(String.Format("  Total size of drive:            {0, 15} MB ", (drv.TotalSize / 1024 / 1024).ToString("0,0")));
                            tmp.AppendLine(String.Format("  Total available space:          {0, 15} MB", (drv.TotalFreeSpace / 1024 / 1024).ToString("0,0")));
                            tmp.AppendLine(String.Format("  Available space to current user:{0, 15} MB", (drv.AvailableFreeSpace / 1024 / 1024).ToString("0,0")));
                        }
                    }
                }
                catch (Exception) { }

                return tmp.ToString();
            }
        }


        /////
        /////    Executes a program
        /////
        public static void OzExecute(string inCommand, string inParams)
		{
			System.Diagnostics.Process exec = new System.Diagnostics.Process();
			exec.StartInfo = new System.Diagnostics.ProcessStartInfo();
			// Shell execution lets FileName be a document or URL opened by its associated program;
			// the call returns as soon as the program has started.
			exec.StartInfo.UseShellExecute = true;
			exec.StartInfo.Arguments = inParams;
			exec.StartInfo.FileName = inCommand;
			exec.Start();
		}


		/////
		/////    Executes a program and waits for execution to end
		/////
		public static void OzExecuteAndWait(string inCommand, string inParams)
		{
			System.Diagnostics.Process exec = new System.Diagnostics.Process();
			exec.StartInfo = new System.Diagnostics.ProcessStartInfo();
			exec.StartInfo.UseShellExecute = true;
			exec.StartInfo.Arguments = inParams;
			exec.StartInfo.FileName = inCommand;
			exec.Start();
            // Blocks the calling thread until the program exits, however long that takes.
            exec.WaitForExit();
		}


        /////
        /////    Executes a program,
        /////
        public static string OzExecuteAndLog(string inCommand, string inParams)
        {
            // The program runs in its own folder, so relative paths it uses resolve there rather
            // than in this process's folder.
            string wdir = Path.GetDirectoryName(inCommand);
            System.Text.StringBuilder ret = new System.Text.StringBuilder();

            System.Diagnostics.Process exec = new System.Diagnostics.Process();
            exec.StartInfo.WorkingDirectory = wdir;
            exec.StartInfo.Arguments = inParams;
            exec.StartInfo.FileName = inCommand;

            // Redirecting output and error requires shell execution to be off.
            exec.StartInfo.UseShellExecute = false;

            exec.StartInfo.RedirectStandardOutput = true;
            exec.StartInfo.RedirectStandardError = true;
            exec.StartInfo.CreateNoWindow = true;

            // Output and error events arrive on separate pool threads, so both append under a lock
            // on the shared builder; lines land in arrival order, mixed. Null Data marks the end
            // of a stream and is skipped.
            exec.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
            {
                if (e.Data != null)
                    lock (ret) ret.AppendLine(e.Data);
            };

            exec.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
            {
                if (e.Data != null)
                    lock (ret) ret.AppendLine(e.Data);
            };

            exec.EnableRaisingEvents = true;
            exec.Start();

            // Asynchronous reading can only begin after Start; reading both streams at once keeps
            // a full pipe from stalling the child.
            exec.BeginOutputReadLine();
            exec.BeginErrorReadLine();

            // Without a timeout this also waits until both redirected streams reach their end, so
            // every line is in ret before it is read.
            exec.WaitForExit();

            return ret.ToString();
        }


        /////
		/////		Opens URL in a Web Browser
		/////
		public static void OzOpenInBrowser(string targetUrl)
		{
			// The URL goes to Process.Start, which opens it with the program registered for it.
			Process.Start(targetUrl);
		}


		/////
		/////		Returns application path
		/////
		public static string OzExeDir()
		{
			string outString;
			// Element 0 of the command-line arguments is the program's own path.
			string inString = System.Environment.GetCommandLineArgs()[0];

            // Under the Visual Studio host or from a bin\Debug build the result is two levels
            // above the base folder, e.g. "...\bin\Debug\" becomes "...\bin\Debug\..\..\", left
            // unnormalized.
            if (inString.ToLower().EndsWith(".vshost.exe") || inString.Contains("\\bin\\Debug"))
            {
                outString = AppDomain.CurrentDomain.BaseDirectory + ".." + OzCommonStrings.FileSep + ".." + OzCommonStrings.FileSep;
            }
            else
            {
                outString = AppDomain.CurrentDomain.BaseDirectory;
            }

			// A trailing separator is ensured so callers can append a file name directly.
			if ( outString != "" && !outString.EndsWith(OzCommonStrings.FileSep) ) 
				outString = outString + OzCommonStrings.FileSep;

			return outString;
		}


		/// <summary>
		/// Same as the two-argument overload, with the error message discarded.
		/// </summary>
		public static bool OzCreateDirIfNe(string dirname)
		{
			string errormsg;
			return OzCreateDirIfNe(dirname, out errormsg);
		}


        public static bool OzDeleteDirIfE(string dirname)
        {
            string errormsg;
            return OzDeleteDirIfE(dirname, out errormsg);
        }

        public static bool OzDeleteDirIfE(string dirname, out string errormsg)
        {
            errormsg = "";

            try
            {
                // Deletes the whole tree, contents included; a folder that does not exist counts
                // as success.
                if (Directory.Exists(dirname))
                {
                    Directory.Delete(dirname, true);
                }
            }
            catch (Exception ex)
            {
                errormsg = ex.Message;
                return false;
            }

            return true;
        }

		public static bool OzCreateDirIfNe(string dirname, out string errormsg)
		{
			try
			{
				errormsg = "";
				// An existing folder counts as success; CreateDirectory also creates any missing
				// parent folders.
				if (!Directory.Exists(dirname))
				{
					Directory.CreateDirectory(dirname);
				}
			}
			catch (Exception fe)
			{
				errormsg = fe.Message;
				return false;
			}
			return true;
		}

		public static bool OzFileExists(string filename)
		{
			// FileInfo.Exists is true only for a file, so a folder of that name gives false.
			return new FileInfo(filename).Exists;
		}


        /// <summary>
        /// Return codes of OzStartService.
        /// </summary>
        public const int SERVICE_STARTED        = 0;
        public const int SERVICE_ALREADY_RUNNING= 1;
        public const int SERVICE_STOPPED        = 2;
        public const int SERVICE_UNKNOWN        = 3;

        public static int OzStartService(string serviceName)
        {
            // An unknown service name makes reading Status throw, and the exception reaches the
            // caller.
            ServiceController service = new ServiceController(serviceName);

            // Only Running and Stopped are handled; pending or paused states give SERVICE_UNKNOWN.
            if (service.Status.Equals(ServiceControllerStatus.Running))
            {
                return SERVICE_ALREADY_RUNNING;
            }
            else if (service.Status.Equals(ServiceControllerStatus.Stopped))
            {
                // Start only sends the request and does not wait, so SERVICE_STARTED means the
                // request was sent, not that the service is running yet.
                service.Start();
                return SERVICE_STARTED;
            }

            return SERVICE_UNKNOWN;
        }
    }
}
