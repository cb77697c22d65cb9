/*
 * Runs external programs either through the shell without capture or directly with captured
 * output. ExecuteAndLog redirects stdout and stderr, raises OnLogDataReceived for each line with
 * INFO or ERROR level, and blocks until the process exits, raising OnProcessExited from the Exited
 * event. OzExecuteAndLog subscribes to those lines and returns them joined as one string.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;

namespace FenreLin
{
	public class OzProcess
	{
		public void ExecuteAndLog(string inCommand, string inParams, string workingdir = "")
		{
			// An empty working directory defaults to the command's folder; a bare command name
			// yields an empty folder.
			if (string.IsNullOrEmpty(workingdir))
				workingdir = Path.GetDirectoryName(inCommand);

			// Redirection requires UseShellExecute to be false, so the command must be an
			// executable, not a document or URL.
			ProcessStartInfo info = new ProcessStartInfo
			{
				WorkingDirectory = workingdir,
				Arguments = inParams,
				FileName = inCommand,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				CreateNoWindow = true
			};

			Process p = new Process
			{
				StartInfo = info
			};

			p.ErrorDataReceived += new DataReceivedEventHandler((sender, e) =>
			{
				// Null Data marks the end of a stream and is not forwarded.
				if (e.Data != null)
					this.CallOnLogDataReceived(e.Data, LogLevel.ERROR);
			});

			p.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
			{
				if (e.Data != null)
					this.CallOnLogDataReceived(e.Data, LogLevel.INFO);
			});

			p.Exited += new EventHandler(this.Process_Exited);

			// Needed for Exited to be raised, and set before Start.
			p.EnableRaisingEvents = true;
			p.Start();
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();

			// The parameterless WaitForExit also waits for the redirected streams to finish, so
			// all lines are delivered before this returns.
			p.WaitForExit();
		}


		public event EventHandler<LogDataEventArgs> OnLogDataReceived;

		private void Process_Exited(object sender, EventArgs e)
		{
			this.CallOnProcessExited();
		}


		private void CallOnLogDataReceived(string log, LogLevel level)
		{
			if (OnLogDataReceived != null)
				OnLogDataReceived(this, new LogDataEventArgs(log, level));
		}

		public event EventHandler OnProcessExited;

		public void CallOnProcessExited()
		{
			if (OnProcessExited != null)
				OnProcessExited(this, EventArgs.Empty);
		}


		public static  string OzExecuteAndLog(string inCommand, string inParams, string workingdir = "")
		{
			StringBuilder ret = new StringBuilder();
			OzProcess op = new OzProcess();
			op.OnLogDataReceived += new EventHandler<LogDataEventArgs>((sender, e) =>
			{
				// Stdout and stderr handlers can run on different threads, so appends are locked;
				// lines from both streams interleave in arrival order.
				if (e.LogData != null)
					lock (ret)
						ret.AppendLine(e.LogData);
			});

			op.ExecuteAndLog(inCommand, inParams, workingdir);
			lock (ret)
				return ret.ToString();
		}

		public static void OzExecute(string inCommand, string inParams)
		{
			ProcessStartInfo info = new ProcessStartInfo
			{
				UseShellExecute = true,
				Arguments = inParams,
				FileName = inCommand
			};

			// Returns without waiting, and the process object is not kept.
			Process.Start(info);
		}

		public static void OzExecuteAndWait(string inCommand, string inParams)
		{
			ProcessStartInfo info = new ProcessStartInfo
			{
				UseShellExecute = true,
				Arguments = inParams,
				FileName = inCommand
			};

			Process p = Process.Start(info);

			p.WaitForExit();
		}
	}
}
