/*
 * Windows service that sets up local control endpoints and background threads. Start first moves
 * leftover updater files into the Installer directory, then registers a .NET Remoting Controller
 * on the first free port from 1481 to 1486 and records that port in the registry. It then starts
 * the main loop, plus the local update HTTP server and watchdog when enabled. The main loop polls
 * every ten seconds, checks for updates once per UpdateInterval minutes and runs a daily cleanup,
 * always skipping those while an update is in progress. The controller, lastCheck and lastCleanup
 * fields belong to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceProcess;
using System.IO;
using System.Threading;

using GalbeMex.Diag;
using GalbeMex.Toolbox.Service.Properties;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.Net;
using Ionic.Zip;

namespace GalbeMex.Toolbox.Service
{
    class Service : ServiceBase
    {
        private Thread mainThread;
        private Thread localUpdateThread, watchdogThread;
        private Controller controller;
        private DateTime lastCheck, lastCleanup;
        private bool stopSignal;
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

        /// <summary>
        /// Shared by OnStart and console mode; any exception is logged and leaves the service
        /// running without whatever had not started yet.
        /// </summary>
        public void Start(string[] args)
        {
            try
            {
                string tmpProgramFilesDir = Environment.ExpandEnvironmentVariables("%programfiles%\\GalbeMex\\Toolbox\\updater\\");
                string installerDir = Environment.ExpandEnvironmentVariables("%programfiles%\\GalbeMex\\Toolbox\\Installer\\");
                try
                {
                    // Either the whole updater directory becomes the Installer directory, or only
                    // its packages.xml moves when the Installer directory lacks one; the updater
                    // directory is removed afterwards and all failures are ignored.
                    if (Directory.Exists(tmpProgramFilesDir) && !Directory.Exists(installerDir))
                    {
                        Directory.Move(tmpProgramFilesDir, installerDir);
                    }
                    else if (Directory.Exists(tmpProgramFilesDir) && Directory.Exists(installerDir) && File.Exists(tmpProgramFilesDir + "packages.xml") && !File.Exists(installerDir + "packages.xml"))
                    {
                        File.Move(tmpProgramFilesDir + "packages.xml", installerDir + "packages.xml");
                    }

                    if (Directory.Exists(tmpProgramFilesDir))
                    {
                        Directory.Delete(tmpProgramFilesDir, true);
                    }
                }
                catch { }


                // Azonosító létrehozása, ha nem létezik
                Utils.GetComputerGuid();

                // ToolboxController létrehozása remoting-gal, portszám 1481-1486-on a porthoz, vagy ha 1486 is foglalt volt, akkor exception-ből kilépés
                for (int i = 0; i < 6; i++)
                {
                    TcpChannel channel = null;
                    try
                    {
                        int port = 1481 + i;
                        // Bound to the loopback address: only this computer's programs reach it.
                        channel = new TcpChannel(new System.Collections.Hashtable { { "port", port }, { "bindTo", "127.0.0.1" } }, null, null);
                        ChannelServices.RegisterChannel(channel, false);
                        // SingleCall gives each remote call a fresh Controller instance.
                        RemotingConfiguration.RegisterWellKnownServiceType(typeof(Controller), "ToolboxController", WellKnownObjectMode.SingleCall);
                        Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\GalbeMex\\Toolbox", "ControllerPort", port);
                        Log.WriteInfo("ToolboxController létrehozva a TCP " + port + " porton");
                        break;
                    }
                    catch (Exception ex)
                    {
                        // A channel that was created is unregistered before the next port is
                        // tried; after the sixth failure Start returns without starting any
                        // thread.
                        if (channel != null) ChannelServices.UnregisterChannel(channel);
                        if (i == 5)
                        {
                            Log.WriteError("Nem sikerült a ToolboxController számára portot foglalni.");
                            return;
                        }
                        Log.WriteWarning(0, "Hiba a ToolboxController létrehozása közben: " + ex.ToString());
                    }
                }

                // Fő szál futtatása
                Log.WriteInfo("Starting main thread");
                mainThread = new Thread(new ThreadStart(MainThread));
                mainThread.Start();

                // Lokális frissítések szerver szál futtatása
                if (Settings.Default.LocalUpdateServer)
                {
                    Log.WriteInfo("Starting local update server thread");
                    localUpdateThread = new Thread(new ThreadStart(LocalUpdateThread));
                    localUpdateThread.Start();
                }

                // Watchdog szál indítása
                if (Settings.Default.WatchdogEnabled)
                {
                    Log.WriteInfo("Starting watchdog thread");
                    watchdogThread = new Thread(new ThreadStart(WatchdogThread));
                    watchdogThread.Start();
                }

            }
            catch (Exception ex)
            {
                Log.WriteError("Hiba a szolgáltatás indítása közben: " + ex.ToString());
            }
        }

        public void StopThreads()
        {
            if (mainThread != null && mainThread.IsAlive)
            {
                // The main thread gets up to 3 seconds to end on its own before being aborted; the
                // other threads are aborted directly.
                mainThread.Join(3000);
                if (mainThread.IsAlive) mainThread.Abort();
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
            // Blocks until the main thread ends; console mode depends on this to keep the process
            // alive.
            if (mainThread != null && mainThread.IsAlive) mainThread.Join();
        }

        private void Update()
        {
            // Called only when no update is running. The next check time is published as now +
            // UpdateInterval minutes.
            lastCheck = DateTime.Now;
            controller.SetNextUpdateDateTime(lastCheck.AddMinutes(Settings.Default.UpdateInterval));
            List<Database.StorePackage> packages = controller.GetUpdateablePackages(true);
            if (packages.Count > 0)
            {
                List<string> autoUpdates = new List<string>(Settings.Default.AutoUpdates.Split(';'));
                foreach (Database.StorePackage package in packages)
                {
                    // A package updates automatically if its SoftwareId is in the semicolon list,
                    // e.g. AutoUpdates "12;40" matches SoftwareId 40, or if the package itself is
                    // marked Automatic.
                    if (!string.IsNullOrWhiteSpace(autoUpdates.FirstOrDefault(a => a == package.SoftwareId.ToString())) || package.Automatic)
                    {
                        // A result of 0 or more counts as a started update and raises the
                        // auto-update flag.
                        if (controller.StartUpdate(package) >= 0)
                        {
                            controller.SetIsAutoUpdateInProgress(true);
                        }
                    }
                }
                // The update-available flag is raised only when nothing auto-updates and at least
                // one package is not hidden; with no updatable packages it is cleared.
                if (!controller.GetIsAutoUpdateInProgress())
                {
                    if (packages.Where(p => p.Hidden == false).Count() > 0)
                    {
                        controller.SetIsUpdateAvailable(true);
                    }
                }
            }
            else
            {
                controller.SetIsUpdateAvailable(false);
            }
        }

        private void Cleanup(string argDirectory)
        {
        }

        private void MainThread()
        {
            Log.WriteInfo("Main thread started");
            // Created on this thread before the loop, which is the only place Update uses it from.
            controller = new Controller();

            // Both timers start now, so the first update check comes one full UpdateInterval after
            // start and the first cleanup a day later.
            lastCheck = DateTime.Now;
            lastCleanup = DateTime.Now;

            // Főciklus
            while (!stopSignal)
            {
                // 10 másodpercig várakozik
                Thread.Sleep(10000);

                // Each check is skipped while an update runs and retried on a later 10-second
                // tick.
                if (!controller.IsUpdateInProgress())
                {
                    // Frissíthetőség ellenőrzése, ha letelt a frissítés ellenőrzési időköz
                    TimeSpan exTime = DateTime.Now - lastCheck;
                    if (exTime.TotalMinutes >= Settings.Default.UpdateInterval)
                    {
                        Update();
                    }
                }

                if (!controller.IsUpdateInProgress())
                {
                    // Csomag könyvtár rendezése naponta
                    var nowTime = DateTime.Now;
                    if ((nowTime - lastCleanup).TotalDays >= 1)
                    {
                        Log.WriteInfo("Toolbox csomag könyvtár rendezés");
                        Cleanup(Settings.Default.DataDirectoryExpanded);
                        lastCleanup = DateTime.Now;
                        Log.WriteInfo("Toolbox csomag könyvtár rendezés befejezve");
                    }
                }

            }
        }

        private void LocalUpdateThread()
        {
            Log.WriteInfo("Local update thread started");
            // Allows three consecutive failures; a listener that starts resets i to 0, so the
            // count restarts after each successful start.
            for (int i = 0; i < 3 && !stopSignal; i++)
            {
                try
                {
                    HttpListener listener = new HttpListener();
                    // The "*" prefix accepts requests for any host name on port 1480.
                    listener.Prefixes.Add("http://*:1480/");
                    listener.Start();
                    i = 0;
                    while (!stopSignal)
                    {
                        var context = listener.GetContext();
                        // Each request is served on its own thread so a slow download does not
                        // block the accept loop.
                        new Thread(new ParameterizedThreadStart(ProcessLocalUpdateRequest)).Start(context);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteWarning(0, "LocalUpdateThread hiba:" + ex.ToString());
                    Thread.Sleep(3000);
                }
            }
            Log.WriteInfo("Local update thread stoped");
        }

        private void ProcessLocalUpdateRequest(object argParameter)
        {
            var context = argParameter as HttpListenerContext;
            // The raw URL becomes a path under the installer data directory: "/pkg.zip" maps to
            // that directory plus "\pkg.zip".
            var path = Settings.Default.InstallerDataDirectoryExpanded + context.Request.RawUrl.Replace('/', '\\');
            try
            {
                // Paths that resolve outside the data directory, e.g. through "..\" segments, and
                // missing files both get a 404.
                if (IsInsideDirectory(Settings.Default.InstallerDataDirectoryExpanded, path) && File.Exists(path))
                {
                    // Served as it is stored: package zips are binary.
                    var buffer = File.ReadAllBytes(path);
                    context.Response.ContentEncoding = Encoding.UTF8;
                    context.Response.ContentLength64 = buffer.Length;
                    context.Response.OutputStream.Write(buffer, 0, buffer.Length);
                    context.Response.OutputStream.Close();
                }
                else
                {
                    context.Response.StatusCode = 404;
                    context.Response.ContentLength64 = 0;
                    context.Response.OutputStream.Close();
                }
            }
            catch (Exception ex)
            {
                // A file that can't be read or a client that went away ends this request only.
                Log.WriteWarning(0, "Hiba a helyi frissítési kérés kiszolgálása közben: " + ex.ToString());
                context.Response.Abort();
            }
        }

        /// <summary>
        /// Resolves both paths to full form and compares case-insensitively, so "C:\inst\..\other"
        /// resolves to "C:\other" and returns false for "C:\inst". An empty directory means the
        /// root, and any exception, such as invalid path characters, returns false.
        /// </summary>
        private static bool IsInsideDirectory(string argDirectory, string argPath)
        {
            try
            {
                string dir = Path.GetFullPath(string.IsNullOrEmpty(argDirectory) ? "\\" : argDirectory);
                // The trailing separator keeps "C:\inst2\x" from matching "C:\inst".
                if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString())) dir += Path.DirectorySeparatorChar;
                return Path.GetFullPath(argPath).StartsWith(dir, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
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

        /// <summary>
        /// Disposes the designer component container, then the ServiceBase resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service";
        }
    }
}
