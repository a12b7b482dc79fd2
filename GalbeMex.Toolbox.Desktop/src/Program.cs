/*
 * Runs a tray-only Windows Forms app that opens the install, uninstall and update wizard, the
 * settings window, the main tools form and the about dialog, all from a notify icon. Main picks
 * developer mode from the machine's domain name and the command line, then creates the remoting
 * clients. It stops if another instance already runs in the same session, and otherwise starts the
 * PDF converter, builds the tray icon and opens the first window. A second instance signals the
 * running one by holding a named mutex for a few seconds. A one-second timer polls those mutexes
 * and updates the tooltip and the update balloons. Exit tears all of this down and ends the
 * message loop.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace GalbeMex.Toolbox.Desktop
{
    internal static class Program
    {
        #region Tulajdonságok

        /// <summary>
        /// Created by CreateNotifyIcon and set back to null by Exit, so a null value tells the
        /// timer tick that the app is shutting down.
        /// </summary>
        private static NotifyIcon notifyIcon = null;
        /// <summary>
        /// Main sets this from the domain name first and ProcessCommandLine runs after it, so a
        /// --developer argument can turn it on but never off.
        /// </summary>
        public static bool developerMode = false;
        /// <summary>
        /// Applied to the wizard on every show, not only when the form is first created.
        /// </summary>
        public static FormWindowState updaterFormWindowState = FormWindowState.Normal;

        #endregion

        #region Privát változók

        private static Forms.Main mainForm = null;
        private static Forms.Wizards.AddRemovePrograms installerForm = null;
        private static Forms.Settings settingsForm = null;
        private static System.Windows.Forms.Timer updateTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// The names are machine-wide, so every instance opens the same four mutexes. A holder that
        /// is not this process is read as a request from a second instance.
        /// </summary>
        private static Mutex closeMutex = new Mutex(false, @"GalbeMex.Toolbox.Desktop.Program.closeMutex");
        private static Mutex installMutex = new Mutex(false, @"GalbeMex.Toolbox.Desktop.Program.installMutex");
        private static Mutex uninstallMutex = new Mutex(false, @"GalbeMex.Toolbox.Desktop.Program.uninstallMutex");
        private static Mutex updateMutex = new Mutex(false, @"GalbeMex.Toolbox.Desktop.Program.updateMutex");
        private static Service.RemotingClient serviceRemotingClient = null;
        private static Installer.RemotingClient installerRemotingClient = null;
        /// <summary>
        /// These start at DateTime.MinValue, so the first eligible tick always passes the interval
        /// and 20-second checks.
        /// </summary>
        private static DateTime autoUpdateBalloonLastShowed;
        private static DateTime updateAvailableBalloonLastShowed;
        private static DateTime balloonShown;

        #endregion
        #region Menü

        /// <summary>
        /// The menu must exist before the icon is built, because it is attached as the icon's
        /// ContextMenu. The Tools entry is only added in developer mode.
        /// </summary>
        private static void CreateNotifyIcon()
        {
            //---------------
            // Jobb egérgomb
            //---------------
            ContextMenu contextMenu = new ContextMenu();

            if (developerMode)
            {
                contextMenu.MenuItems.Add("Eszközök", notifyIcon_MenuTools);
                contextMenu.MenuItems.Add("-");
            }
            contextMenu.MenuItems.Add("Program frissítés", notifyIcon_MenuUpdate);
            contextMenu.MenuItems.Add("-");
            contextMenu.MenuItems.Add("Beállítások", notifyIcon_MenuSettings);
            contextMenu.MenuItems.Add("-");
            contextMenu.MenuItems.Add("Névjegy", notifyIcon_MenuAbout);
            contextMenu.MenuItems.Add("-");
            contextMenu.MenuItems.Add("Kilépés", notifyIcon_MenuExit);

            //---------------
            // Notify ikon
            //---------------
            notifyIcon = new NotifyIcon();
            notifyIcon.Icon = Properties.Resources.Toolbox;
            notifyIcon.Visible = true;
            notifyIcon.Text = @"GalbeMex Eszköztár";
            notifyIcon.BalloonTipTitle = @"GalbeMex Program Frissítő szolgáltatás";
            notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            notifyIcon.BalloonTipClicked += notifyIcon_BalloonTipClicked;
            notifyIcon.ContextMenu = contextMenu;
            notifyIcon.MouseClick += notifyIcon_MouseClick;
        }

        private static void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ShowDefaultForm();
            }
        }

        /// <summary>
        /// A left click opens the tools form in developer mode and the update wizard otherwise.
        /// </summary>
        private static void ShowDefaultForm()
        {
            if (developerMode)
            {
                ShowMainForm();
            }
            else
            {
                ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Update);
            }
        }

        /// <summary>
        /// A closed form is disposed, so a new one is built whenever the cached reference is null
        /// or disposed. This keeps one tools window at most.
        /// </summary>
        private static void ShowMainForm()
        {
            // Form inicializálása
            if (mainForm == null || mainForm.IsDisposed)
            {
                mainForm = new Forms.Main();
            }

            // Mutat
            mainForm.Show();
            mainForm.Activate();
        }

        /// <summary>
        /// argMode is only used when a new wizard is built. A wizard that is still open keeps the
        /// mode it was created with and is just shown and activated again.
        /// </summary>
        private static void ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes argMode)
        {
            // Form inicializálása
            if (installerForm == null || installerForm.IsDisposed)
            {
                installerForm = new GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms(argMode);
            }

            // Mutat
            installerForm.WindowState = updaterFormWindowState;
            installerForm.Show();
            installerForm.Activate();
        }

        /// <summary>
        /// When argModal is true, ShowDialog blocks the caller until the settings window closes.
        /// </summary>
        private static void ShowSettingsForm(bool argModal)
        {
            // Form inicializálása
            if (settingsForm == null || settingsForm.IsDisposed)
            {
                settingsForm = new GalbeMex.Toolbox.Desktop.Forms.Settings();
            }

            // Mutat
            settingsForm.BringToFront();
            if (argModal)
                settingsForm.ShowDialog();
            else
                settingsForm.Show();
        }

        private static void notifyIcon_MenuUpdate(object sender, EventArgs e)
        {
            ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Update);
        }

        private static void notifyIcon_MenuTools(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        private static void notifyIcon_MenuSettings(object sender, EventArgs e)
        {
            ShowSettingsForm(false);
        }

        /// <summary>
        /// A new about dialog is made on each click and shown modally, so nothing is cached for it.
        /// </summary>
        private static void notifyIcon_MenuAbout(object sender, EventArgs e)
        {
            GalbeMex.Toolbox.Desktop.Forms.About aboutForm = new GalbeMex.Toolbox.Desktop.Forms.About();
            aboutForm.ShowDialog();
        }

        private static void notifyIcon_MenuExit(object sender, EventArgs e)
        {
            Exit();
        }

        private static void notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // Backdating by exactly 20 seconds makes the tick's "less than 20 seconds" check
            // false. A new balloon is then not held back by this click.
            balloonShown = System.DateTime.Now.AddSeconds(-20);
            ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Update);
        }
        #endregion

        #region Exit

        /// <summary>
        /// Each resource is checked for null and then nulled, so a second call does nothing more to
        /// them. The nulled mutexes also make the Check methods skip their work.
        /// </summary>
        private static void Exit()
        {
            //--------------------
            // Ikon eltüntetése
            //--------------------
            if (updateTimer != null)
            {
                updateTimer.Stop();
                updateTimer = null;
            }

            // Disposing the NotifyIcon takes the icon out of the tray right away rather than
            // leaving it until the process ends.
            if (notifyIcon != null)
            {
                notifyIcon.Dispose();
                notifyIcon = null;
            }

            if (closeMutex != null)
            {
                closeMutex.Dispose();
                closeMutex = null;
            }

            if (installMutex != null)
            {
                installMutex.Dispose();
                installMutex = null;
            }

            if (uninstallMutex != null)
            {
                uninstallMutex.Dispose();
                uninstallMutex = null;
            }

            if (updateMutex != null)
            {
                updateMutex.Dispose();
                updateMutex = null;
            }

            // The converter thread is stopped before Application.Exit ends the message loop that
            // Application.Run started in Main.
            GalbeMex.Toolbox.Desktop.Threads.PDFConverter.Stop();

            Application.Exit();
        }
        #endregion

        /// <summary>
        /// Only other processes with this name in the same logon session count. The current process
        /// is left out by its Id.
        /// </summary>
        private static bool IsRunning()
        {
            Process curr = Process.GetCurrentProcess();

            foreach (Process process in Process.GetProcessesByName("galbemex.toolbox.desktop"))
            {
                if (process.Id != curr.Id && process.SessionId == curr.SessionId)
                {
                    return true;
                }
            }

            return false;
        }

        private static void CreateRemotingClients()
        {
            serviceRemotingClient = new Service.RemotingClient();
            installerRemotingClient = new GalbeMex.Toolbox.Installer.RemotingClient();
        }

        /// <summary>
        /// The switch only acts on --developer. The action is always chosen from the first
        /// argument, whatever the loop index is.
        /// </summary>
        private static void ProcessCommandLine(string[] args)
        {
            for (int i = 0; i < args.Count(); i++)
            {
                switch (args[i])
                {
                    case "--hidden":
                    case "--close":
                    case "--install":
                    case "--install_group":
                    case "--log_viewer":
                        break;
                    case "--developer":
                        developerMode = true;
                        break;
                }

                //--------------------
                // Argumentumok
                //--------------------
                if (args[0] == "--close")
                {
                    // Holding the mutex for 3 seconds spans several one-second ticks of the
                    // running instance, so it sees the mutex as taken at least once. After return,
                    // Main's IsRunning check ends this second instance.
                    closeMutex.WaitOne();
                    System.Threading.Thread.Sleep(3000);
                    closeMutex.ReleaseMutex();
                    closeMutex.Dispose();
                    // As Exit does: the timer's check skips a mutex that is gone.
                    closeMutex = null;
                    return;
                }

                if (args[0] == "--install")
                {
                    // With no other instance running, this process opens the wizard itself and
                    // then carries on starting up as the tray app.
                    if (IsRunning() == true)
                    {
                        installMutex.WaitOne();
                        System.Threading.Thread.Sleep(3000);
                        installMutex.ReleaseMutex();
                        installMutex.Dispose();
                        return;
                    }
                    else
                        ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Install);
                }

                if (args[0] == "--uninstall")
                {
                    if (IsRunning() == true)
                    {
                        uninstallMutex.WaitOne();
                        System.Threading.Thread.Sleep(3000);
                        uninstallMutex.ReleaseMutex();
                        uninstallMutex.Dispose();
                        return;
                    }
                    else
                        ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Uninstall);
                }

                if (args[0] == "--update")
                {
                    if (IsRunning() == true)
                    {
                        updateMutex.WaitOne();
                        System.Threading.Thread.Sleep(3000);
                        updateMutex.ReleaseMutex();
                        updateMutex.Dispose();
                        return;
                    }
                    else
                        ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Update);
                }
            }
        }
        // Belépési pont
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Developer Mode
                string domainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
                // The lowercased domain name is compared, so letter case in the configured domain
                // does not matter.
                if (domainName.ToLower() == "devdomain.example")
                    developerMode = true;
                else
                    developerMode = false;

                // Alap inicializálások
                Application.EnableVisualStyles();
                // Both visual-style calls must come before any form or control is created.
                Application.SetCompatibleTextRenderingDefault(false);

                // Remoting Client
                string command = "CreateRemotingClients";
                // Each startup step is logged before and after it runs, so the log shows which
                // step an exception came from.
                GalbeMex.Diag.Log.WriteInfo(command, false);
                CreateRemotingClients();
                GalbeMex.Diag.Log.WriteInfo(command + " sikeres.", false);

                // Command Line
                command = "ProcessCommandLine";
                GalbeMex.Diag.Log.WriteInfo(command, false);
                ProcessCommandLine(args);
                GalbeMex.Diag.Log.WriteInfo(command + " sikeres.", false);


                // Singleton?
                if (IsRunning() == true)
                {
                    // When the command line signalled a running instance, control also ends here
                    // after ProcessCommandLine returns.
                    GalbeMex.Diag.Log.WriteWarning(0, "Az eszköztár program már fut! Nem indítható több példányban!", true);
                    return;
                    }

                // PDF Convert szál elindítása
                GalbeMex.Diag.Log.WriteInfo("Starting PDF Converter thread", false);
                GalbeMex.Toolbox.Desktop.Threads.PDFConverter.Start();
                GalbeMex.Diag.Log.WriteInfo("PDF Converter thread started", false);
                
                
                // The tray icon is created before any window opens, so its menu is already there
                // while the first dialog is showing.
                CreateNotifyIcon();

                // GUID Ellenőrzés
                if (string.IsNullOrWhiteSpace(GalbeMex.Utils.GetCustomerId()))
                {
                    // With no customer ID the settings dialog opens modally, so the timer below
                    // only starts once that dialog is closed.
                    ShowSettingsForm(true);
                }
                else
                {
                    // If the command line already opened the wizard and developer mode is off,
                    // this reuses that window, so it keeps its install or uninstall mode.
                    ShowDefaultForm();
                }

                // This replaces the timer made in the field initializer. Exit stops and nulls
                // whichever timer the field then holds.
                updateTimer = new System.Windows.Forms.Timer();
                // One second sets how fast mutex signals from other instances are noticed and how
                // often the tooltip countdown refreshes.
                updateTimer.Interval = 1000; // 1 másodperc
                updateTimer.Tick += new EventHandler(updateTimer_Tick);
                updateTimer.Start();

                // Alkalmazás indítása
                Application.Run();
            }
            catch (Exception ex)
            {
                // Any exception from startup, or from the message loop that escapes to here, is
                // logged, and then Main returns and the process ends.
                GalbeMex.Diag.Log.WriteError("Hiba a programban: " + ex.ToString(), true);
            }
        }

        private static void CheckCloseMutex()
        {
            if (closeMutex != null)
            {
                try
                {
                    // WaitOne(0) returns at once. False means another process holds the mutex;
                    // true means this process now owns it and must release it straight away.
                    if (closeMutex.WaitOne(0) == false)
                    {
                        try
                        {
                            // Updater start
                            Process.Start(Environment.ExpandEnvironmentVariables(@"%programfiles%\GalbeMex\Toolbox\GalbeMex.Toolbox.Updater.exe"), "--start");
                        }
                        catch (Exception ex)
                        {
                        }
                        // Updater start failures are ignored, so a missing or failed updater never
                        // stops the shutdown.
                        Exit();
                    }
                    else
                    {
                        // The release is needed because a successful WaitOne(0) took ownership.
                        // Keeping it would make the signalling instance's WaitOne block.
                        closeMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException ex)
                {
                    // An AbandonedMutexException means the last owner exited without releasing,
                    // and this thread now owns the mutex, so it is released here.
                    closeMutex.ReleaseMutex();
                }
            }
        }

        private static void CheckInstallMutex()
        {
            if (installMutex != null)
            {
                try
                {
                    // Works like CheckCloseMutex. While the signalling instance holds the mutex
                    // for about 3 seconds, each tick reopens or reactivates the same wizard.
                    if (installMutex.WaitOne(0) == false)
                    {
                        ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Install);
                    }
                    else
                    {
                        installMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException ex)
                {
                    installMutex.ReleaseMutex();
                }
            }
        }

        private static void CheckUninstallMutex()
        {
            if (uninstallMutex != null)
            {
                try
                {
                    if (uninstallMutex.WaitOne(0) == false)
                    {
                        ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Uninstall);
                    }
                    else
                    {
                        uninstallMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException ex)
                {
                    uninstallMutex.ReleaseMutex();
                }
            }
        }

        private static void CheckUpdateMutex()
        {
            if (updateMutex != null)
            {
                try
                {
                    if (updateMutex.WaitOne(0) == false)
                    {
                        ShowAddRemoveWizard(Forms.Wizards.AddRemovePrograms.Modes.Update);
                    }
                    else
                    {
                        updateMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException ex)
                {
                    updateMutex.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Mutex requests are handled before the notifyIcon null check, so signals are still polled
        /// even when the icon is gone.
        /// </summary>
        private static void updateTimer_Tick(object sender, EventArgs e)
        {
            // Program kilépés?
            CheckCloseMutex();

            // Telepítés?
            CheckInstallMutex();

            // Eltávolítás?
            CheckUninstallMutex();

            // Frissítés?
            CheckUpdateMutex();

            if (notifyIcon == null)
                return;

            // The update interval, in minutes, is used twice: 0 turns update checks and balloons
            // off, and any other value is the least time between two balloons of the same kind.
            int interval = ServiceRemotingClient.GetSetting_UpdateInterval();

            if (interval == 0)
            {
                notifyIcon.Text = @"GalbeMex Eszköztár - Frissítés tiltva";
                return;
            }

            // The countdown shows the time left until the next scheduled update. Zero or a past
            // time shows the "in progress" text instead.
            DateTime nextUpdateDateTime = InstallerRemotingClient.GetNextUpdateDateTime();
            TimeSpan timeSpan = nextUpdateDateTime - DateTime.Now;

            notifyIcon.Text = @"GalbeMex Eszköztár - Frissítés keresés ";

            if (timeSpan.TotalMinutes > 0)
                notifyIcon.Text += timeSpan.ToString("hh\\:mm\\:ss") + "(oo:pp:mm) múlva";
            else
                notifyIcon.Text += " folyamatban";

            // Frissítés info?
            if (ServiceRemotingClient.GetSetting_UpdateAlert() == false)
                return;

            // Ablak nyitva?
            if (installerForm != null && installerForm.Visible == true)
                return;

            // Beállítások ablak nyitva?
            if (settingsForm != null && settingsForm.Visible == true)
                return;

            // Ha nemrégiben nyitva volt valami, akkor késlelessünk az új ablakkal
            TimeSpan balloonTimeSpan = DateTime.Now - balloonShown;
            // Example: if a balloon was shown 12 seconds ago, 12 < 20, so nothing new appears on
            // this tick. This stops a new balloon from covering one that is still on screen.
            if (balloonTimeSpan.TotalSeconds < 20)
                return;

            #region Automatikus telepítés, call home

            // Example: with an interval of 60, a running auto update brings a balloon once, then
            // again no sooner than 60 minutes later.
            TimeSpan autoUpdateTimeSpan = DateTime.Now - autoUpdateBalloonLastShowed;
            // The auto-update notice is checked first and returns. An update-available balloon due
            // on the same tick waits at least 20 seconds because of the guard above.
            if (autoUpdateTimeSpan.TotalMinutes >= interval && InstallerRemotingClient.GetIsAutoUpdateInProgress() == true)
            {
                autoUpdateBalloonLastShowed = DateTime.Now;
                notifyIcon.BalloonTipText = @"Fut az automatikus frissítés. Kattitntson ide a részletekért.";
                notifyIcon.ShowBalloonTip(20000);
                balloonShown = DateTime.Now;
                return;
            }

            #endregion

            #region Van frissítés

            // This timestamp is kept apart from the auto-update one, so each kind of balloon is
            // throttled on its own by the interval.
            TimeSpan updateAvailableTimeSpan = DateTime.Now - updateAvailableBalloonLastShowed;
            if (updateAvailableTimeSpan.TotalMinutes >= interval && InstallerRemotingClient.GetIsUpdateAvailable() == true)
            {
                updateAvailableBalloonLastShowed = DateTime.Now;
                notifyIcon.BalloonTipText = @"Új frissítés érhető el egy vagy több GalbeMex termékhez. Kattitntson ide a részletekért.";
                notifyIcon.ShowBalloonTip(20000);
                balloonShown = DateTime.Now;
                return;
            }

            #endregion
        }
        /// <summary>
        /// Builds a new, unopened client on each call, using a plain-text UTF-8 BasicHttpBinding
        /// with buffered transfer and the system's default proxy.
        /// </summary>
        public static global::DesktopClient GetWebServiceClient()
        {
            // Call Home
            System.ServiceModel.BasicHttpBinding wsBinding = new System.ServiceModel.BasicHttpBinding();
            wsBinding.SendTimeout = TimeSpan.FromMinutes(1);
            wsBinding.OpenTimeout = TimeSpan.FromMinutes(1);
            wsBinding.CloseTimeout = TimeSpan.FromMinutes(1);
            // Sending, opening and closing each have one minute, while receiving may wait up to
            // ten minutes for a slow reply.
            wsBinding.ReceiveTimeout = TimeSpan.FromMinutes(10);
            wsBinding.AllowCookies = false;
            wsBinding.BypassProxyOnLocal = false;
            wsBinding.HostNameComparisonMode = System.ServiceModel.HostNameComparisonMode.StrongWildcard;
            wsBinding.MessageEncoding = System.ServiceModel.WSMessageEncoding.Text;
            wsBinding.TextEncoding = System.Text.Encoding.UTF8;
            wsBinding.TransferMode = System.ServiceModel.TransferMode.Buffered;
            wsBinding.UseDefaultWebProxy = true;
            // 1048576 bytes is 1 MiB, the largest reply accepted. String content inside a reply is
            // capped at 655360 characters (640 × 1024).
            wsBinding.MaxReceivedMessageSize = 1048576;
            wsBinding.ReaderQuotas.MaxStringContentLength = 655360;

            return new global::DesktopClient(wsBinding, new System.ServiceModel.EndpointAddress(Environment.GetEnvironmentVariable("DesktopWebServiceURL") ?? "http://www.vendor.example/toolbox/desktop.svc"));
        }

        /// <summary>
        /// This returns the instance made in CreateRemotingClients, and it is null until Main has
        /// called that.
        /// </summary>
        public static Service.RemotingClient ServiceRemotingClient
        {
            get { return serviceRemotingClient; }
        }

        public static Installer.RemotingClient InstallerRemotingClient
        {
            get { return installerRemotingClient; }
        }
    }
}
