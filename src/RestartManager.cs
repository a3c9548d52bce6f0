/*
 * Drives a Windows Restart Manager session to close and later restart processes that use given
 * files or have given process ids. The constructor opens the session under a fresh GUID key.
 * Register sorts entries into process ids and existing file paths and registers both. Shutdown
 * force-closes them and reports whether a reboot is needed, and Restart acts only after a
 * Shutdown. Every call does nothing if the session failed to open or has ended.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CustomBA
{
    class RestartManager
	{
		#region Restart Manager imports

		// Constants

		private const int ERROR_FAIL_NOACTION_REBOOT = 350;

		// Structures

		[StructLayout(LayoutKind.Sequential)]
		private struct RM_UNIQUE_PROCESS
		{
			/// <summary>
			/// Restart Manager names a process by id plus start time, so a reused id does not match
			/// a different process.
			/// </summary>
			public int dwProcessId;
			public FILETIME ProcessStartTime;
		}

		[Flags]
		private enum RM_SHUTDOWN_TYPE : uint
		{
			RmForceShutdown = 1,
			RmShutdownOnlyRegistered = 16
		}

		// Delegates

		delegate void RM_WRITE_STATUS_CALLBACK(uint nPercentComplete);

		// Functions

		[DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
		private static extern int RmStartSession(out IntPtr pSessionHandle, int dwSessionFlags, string strSessionKey);

		[DllImport("rstrtmgr.dll")]
		private static extern int RmEndSession(IntPtr pSessionHandle);

		[DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
		private static extern int RmRegisterResources(IntPtr pSessionHandle, uint nFiles, string[] rgsFilenames,
			uint nApplications, RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

		[DllImport("rstrtmgr.dll")]
		private static extern int RmShutdown(IntPtr pSessionHandle, RM_SHUTDOWN_TYPE lActionFlags, RM_WRITE_STATUS_CALLBACK fnStatus);

		[DllImport("rstrtmgr.dll")]
		private static extern int RmRestart(IntPtr pSessionHandle, int dwRestartFlags, RM_WRITE_STATUS_CALLBACK fnStatus);

		#endregion

		#region Kernel32 imports

		// Imports

		[DllImport("kernel32.dll")]
		static extern bool GetProcessTimes(IntPtr hProcess, out FILETIME lpCreationTime, out FILETIME lpExitTime, out FILETIME lpKernelTime, out FILETIME lpUserTime);

		#endregion

		string key;
		/// <summary>
		/// True only between a successful RmStartSession and EndSession.
		/// </summary>
		bool connected;
		/// <summary>
		/// Set by Shutdown so that Restart runs only after processes were shut down in this
		/// session.
		/// </summary>
		bool shutdown_called;
		IntPtr handle;
		Models.MainModel Parent;

		private void LogMessage(string msg)
		{
			Parent.LogMessage("{0} : {1}", GetType().Name, msg);
		}
		private void LogMessage(string format, params object[] args)
		{
			LogMessage(string.Format(format, args));
		}

		public RestartManager(Models.MainModel parent)
		{
			Parent = parent;
			key = Guid.NewGuid().ToString();
			// Zero means success; on failure the object stays unconnected and every later call is
			// skipped.
			int error = RmStartSession(out handle, 0, key);
			if (error == 0)
			{
				connected = true;
				LogMessage("Created session {0}, handle = {1}", key, handle);
			}
			else
			{
				LogMessage("RmStartSession failed with error {0}", error);
			}
		}

		~RestartManager()
		{
			EndSession();
		}

		public void EndSession()
		{
			if (connected)
			{
				int error = RmEndSession(handle);
				LogMessage("RmEndSession returned {0}", error);
				// Cleared so a later call, such as the finalizer after an explicit EndSession,
				// does not end the session twice.
				connected = false;
			}
		}

		public void Register(IList<string> entries)
		{
			// ignore if there is no session
			if (connected)
			{
				// what to call RmRegisterResources on
				List<RM_UNIQUE_PROCESS> processes = new List<RM_UNIQUE_PROCESS>();
				List<string> files = new List<string>();

				// split the list into processes and files
				foreach (string line in entries)
				{
					if (!string.IsNullOrWhiteSpace(line))
					{
						try
						{
							int pid;
							// Any entry that parses as an integer is treated as a process id, even
							// if a file with that name exists.
							if (int.TryParse(line, out pid))
							{
								LogMessage("Adding process id {0}", pid);

								// It's a numeric process ID, work out the start time
								Process process = Process.GetProcessById(pid);
								FILETIME creationTime;
								FILETIME exitTime;
								FILETIME kernelTime;
								FILETIME userTime;
								// The creation time is what RM_UNIQUE_PROCESS needs; if it can't
								// be read, the process is logged and left out.
								if (GetProcessTimes(process.Handle, out creationTime, out exitTime, out kernelTime, out userTime))
								{
									// add the pid + start time to the list
									RM_UNIQUE_PROCESS proc = new RM_UNIQUE_PROCESS()
									{
										dwProcessId = pid,
										ProcessStartTime = creationTime
									};
									processes.Add(proc);
								}
								else
								{
									LogMessage("GetProcessTimes failed.");
								}
								process.Dispose();
							}
							else if (File.Exists(line))
							{
								// It's a file that exists
								LogMessage("Adding file \"{0}\"", line);
								files.Add(line);
							}
							else
							{
								// Ignore it
								LogMessage("Ignoring entry \"{0}\"", line);
							}
						}
						catch (Exception ex)
						{
							// Any failure, such as a process that has already exited, skips only
							// that entry.
							LogMessage("An error occurred while processing \"{0}\" : {1}", line, ex.Message);
						}
					}
				}
			
				// lets throw them in the restart manager
				int result = RmRegisterResources(
					handle,
					Convert.ToUInt32(files.Count()),
					files.ToArray(),
					Convert.ToUInt32(processes.Count()),
					processes.ToArray(),
					0,
					null
				);
				// Registration runs even when both lists are empty.
				LogMessage("RmRegisterResources returned {0}", result);
			}
		}

		public void Shutdown(out bool requireReboot)
		{
			if (connected)
			{
				shutdown_called =true;
				// A null status callback means no progress is reported.
				int error = RmShutdown(handle, RM_SHUTDOWN_TYPE.RmForceShutdown, null);
				// Any other nonzero error still leaves requireReboot false.
				requireReboot = (error == ERROR_FAIL_NOACTION_REBOOT);
				LogMessage("RmShutdown returned {0}, requireReboot = {1}", error, requireReboot);
			}
			else
			{
				requireReboot = false;
			}
		}

		public void Restart()
		{
			if (connected && shutdown_called)
			{
				int error = RmRestart(handle, 0, null);
				LogMessage("RmRestart returned {0}", error);
			}
		}
	}
}
