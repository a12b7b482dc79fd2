/*
 * Runs as a Windows service. On start it migrates an older installer directory and creates the
 * service and installer remoting servers. It then launches a main worker thread and, depending on
 * settings, a local HTTP package server and a watchdog thread. Every 10 seconds the main thread
 * checks whether the installer server is idle; if so, it runs an update check once the configured
 * interval has passed and a cleanup once a day. An update check starts updates for qualifying
 * packages and publishes the result through the installer server's flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using GalbeMex.Diag;
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Service.Installer;
using Utils = GalbeMex.Utils;

namespace GalbeMex.Toolbox.Service
{
	using Thread = System.Threading.Thread;

	internal class Service : ServiceBase
	{
		/// <summary>
		/// The main, local update and watchdog loops each keep running while this is false.
		/// </summary>
		private bool stopSignal = false;
		private Thread mainThread;
		private Thread localUpdateThread;
		private Thread watchdogThread;

		private RemotingServer serviceRemotingServer;
		private Installer.RemotingServer installerRemotingServer;

		/// <summary>
		/// Start time of the most recent update check; MainThread compares the minutes since then
		/// with the UpdateInterval setting.
		/// </summary>
		private DateTime lastCheck;
		private DateTime lastCleanup;
		
		private System.ComponentModel.IContainer components;

		public Service()
		{
			InitializeComponent();
		}

		protected override void OnStart(string[] args)
		{
			Start(args);
		}

		protected override void OnStop()
		{
			StopThreads();
		}

		public void Start(string[] args)
		{
			try
			{
				var oldInstallDir = Environment.ExpandEnvironmentVariables(@"%programfiles%\GalbeMex\Toolbox\updater\");
				var newInstallDir = Environment.ExpandEnvironmentVariables(@"%programfiles%\GalbeMex\Toolbox\Installer\");

				try
				{
					// If only the old directory exists, it is moved whole. If both exist, only a
					// packages.xml missing from the new one is carried over. In either case the
					// old directory is then deleted, and any failure here is swallowed so the
					// service still starts.
					if (Directory.Exists(oldInstallDir) && !Directory.Exists(newInstallDir))
						Directory.Move(oldInstallDir, newInstallDir);
					else if (Directory.Exists(oldInstallDir) && Directory.Exists(newInstallDir) && File.Exists(oldInstallDir + @"packages.xml") && !File.Exists(newInstallDir + @"packages.xml"))
						File.Move(oldInstallDir + @"packages.xml", newInstallDir + @"packages.xml");
					if (Directory.Exists(oldInstallDir))
						Directory.Delete(oldInstallDir, true);
				}
				catch
				{
				}


				Utils.GetComputerGuid();

				// Both servers are created before the main thread starts because MainThread and
				// Update use installerRemotingServer from the first loop pass onward.
				serviceRemotingServer = new RemotingServer();
				installerRemotingServer = new Installer.RemotingServer();

				Log.WriteInfo("Starting main thread");
				mainThread = new Thread(MainThread);
				mainThread.Start();

				// These threads start only when their settings are on; otherwise their fields stay
				// null and StopThreads skips them.
				if (Properties.Settings.Default.LocalUpdateServer)
				{
					Log.WriteInfo("Starting local update server thread");
					localUpdateThread = new Thread(LocalUpdateThread);
					localUpdateThread.Start();
				}

				if (Properties.Settings.Default.WatchdogEnabled)
				{
					Log.WriteInfo("Starting watchdog thread");
					watchdogThread = new Thread(WatchdogThread);
					watchdogThread.Start();
				}
			}
			catch (Exception e)
			{
				Log.WriteError("Hiba a szolgáltatás indítása közben: " + e);
			}
		}

		public void StopThreads()
		{
			if (mainThread != null && mainThread.IsAlive)
			{
				// Gives the main thread up to 3 seconds to end by itself before aborting it; the
				// other two threads are aborted at once.
				mainThread.Join(3000);
				if (mainThread.IsAlive)
					mainThread.Abort();
			}

			if (localUpdateThread != null)
			{
				localUpdateThread.Abort();
				localUpdateThread = null;
			}

			if (watchdogThread != null)
			{
				watchdogThread.Abort();
				watchdogThread = null;
			}
		}

		public void Run()
		{
			// Blocks the caller until the main thread ends; returns at once if the thread was
			// never started or has already finished.
			if (mainThread != null && mainThread.IsAlive)
				mainThread.Join();
		}

		private void Update()
		{
			lastCheck = DateTime.Now;
			// The published next-update time is this check's start plus UpdateInterval minutes, so
			// a check at time t with an interval of 60 publishes t + 60 minutes.
			installerRemotingServer.SetNextUpdateDateTime(lastCheck.AddMinutes(Properties.Settings.Default.UpdateInterval));

			var packages = installerRemotingServer.GetUpdateablePackages(true);
			if (packages.Count > 0)
			{
				// AutoUpdates is a semicolon-separated list of software ids. A package updates
				// automatically when its SoftwareId text matches an entry exactly or its Automatic
				// flag is set. With "12;40", id 40 matches and id 4 does not.
				var autoUpdates = new List<string>(Properties.Settings.Default.AutoUpdates.Split(';'));
				foreach (var package in packages)
				{
					if (!string.IsNullOrWhiteSpace(autoUpdates.FirstOrDefault(a => a == package.SoftwareId.ToString())) || package.Automatic)
					{
						installerRemotingServer.StartUpdate(package);
						installerRemotingServer.SetIsAutoUpdateInProgress(true);
					}
				}

				// The available flag is raised only when no automatic update is running and at
				// least one package is not hidden. If every updateable package is hidden, the flag
				// keeps its previous value.
				if (!installerRemotingServer.GetIsAutoUpdateInProgress())
				{
					if (packages.Where(p => !p.Hidden).Count() > 0)
					{
						installerRemotingServer.SetIsUpdateAvailable(true);
					}
				}
			}
			else
				installerRemotingServer.SetIsUpdateAvailable(false);
		}

		private void Cleanup(string argDirectory)
		{
		}

		private void MainThread()
		{
			Log.WriteInfo("Main thread started");
			lastCheck = DateTime.Now;
			lastCleanup = DateTime.Now;

			while (!stopSignal)
			{
				System.Threading.Thread.Sleep(1000 * 10); //10 mp-enként
				if (!installerRemotingServer.IsWorkInProgress())
				{
					// lastCheck is set when the thread starts, so the first check comes one full
					// interval after start rather than immediately.
					var diff = DateTime.Now - lastCheck;
					if (diff.TotalMinutes >= Properties.Settings.Default.UpdateInterval)
					{
						//Ha a csomagok updateolása lassú, akkor is csak egyszer fusson
						Update();
					}
				}

				if (!installerRemotingServer.IsWorkInProgress())
				{
					if ((DateTime.Now - lastCleanup).TotalDays >= 1)
					{
						Log.WriteInfo("Toolbox csomag könyvtár rendezés");
						Cleanup(Properties.Settings.Default.DataDirectoryExpanded);
						lastCleanup = DateTime.Now;
						Log.WriteInfo("Toolbox csomag könyvtár rendezés befejezve");
					}
				}
			}
		}

		private void LocalUpdateThread()
		{
			Log.WriteInfo("Local update thread started");
			// Gives up after three consecutive failures, each followed by a 3-second wait. retries
			// is reset to 0 once the listener has started, so only failures in a row count.
			for( var retries = 0; retries < 3 && !stopSignal; retries++ )
			{
				try
				{
					HttpListener listener = new HttpListener();
					listener.Prefixes.Add("http://*:1480/");
					listener.Start();
					retries = 0;

					while (!stopSignal)
					{
						HttpListenerContext context = listener.GetContext();
						// Each request is served on its own thread, so a slow download does not
						// hold up GetContext.
						new Thread(ProcessLocalUpdateRequest).Start(context);
					}
				}
				catch (Exception e)
				{
					Log.WriteWarning(0, "LocalUpdateThread hiba:" + e);
					Thread.Sleep(3000);
				}
			}
			Log.WriteInfo("Local update thread stoped");
		}

		private void ProcessLocalUpdateRequest(object argParameter)
		{
			HttpListenerContext context = argParameter as HttpListenerContext;
			// The raw URL is appended to the data directory with slashes turned into backslashes:
			// directory C:\Data and URL /pkg/a.zip give C:\Data\pkg\a.zip.
			string path = Properties.Settings.Default.InstallerDataDirectoryExpanded + context.Request.RawUrl.Replace('/', '\\');

			bool insideRoot;
			try
			{
				// Both paths go through GetFullPath so segments such as .. are resolved before the
				// prefix test. A path that resolves outside the directory, or one GetFullPath
				// rejects, gets a 404.
				string root = Path.GetFullPath(Properties.Settings.Default.InstallerDataDirectoryExpanded);
				insideRoot = Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
			}
			catch
			{
				insideRoot = false;
			}

			try
			{
				if (insideRoot && System.IO.File.Exists(path))
				{
					// Served as it is stored: package zips are binary.
					var buf = System.IO.File.ReadAllBytes(path);

					context.Response.ContentEncoding = Encoding.UTF8;
					context.Response.ContentLength64 = buf.Length;
					context.Response.OutputStream.Write(buf, 0, buf.Length);
					context.Response.OutputStream.Close();
				}
				else
				{
					context.Response.StatusCode = 404;
					context.Response.ContentLength64 = 0;
					context.Response.OutputStream.Close();
				}
			}
			catch (Exception e)
			{
				// A file that can't be read or a client that went away ends this request only.
				Log.WriteWarning(0, "Hiba a helyi frissítési kérés kiszolgálása közben: " + e);
				context.Response.Abort();
			}
		}

		private void WatchdogThread()
		{
			Log.WriteInfo("Watchdog thread started");
			while (!stopSignal)
			{
				Thread.Sleep(100);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ServiceName = "Service";
		}
	}
}
