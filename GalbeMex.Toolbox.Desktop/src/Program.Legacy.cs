/*
 * Runs a tray application. Main reads a command-line switch, refuses to start a second copy in the
 * same session, starts the local service if it is stopped, builds the tray icon and then runs a
 * message loop with no main window. A second process started with --close, --install, --uninstall
 * or --update signals the running copy by holding one of four named mutexes for three seconds. The
 * running copy's one-second timer notices the held mutex and either closes itself or opens the
 * add/remove wizard. The same tick refreshes the tray tooltip and decides on update balloons, and
 * GetWebServiceClient builds a new web service client for forms such as the software dialog.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using GalbeMex;
using GalbeMex.Diag;
using GalbeMex.Secu;
using GalbeMex.Toolbox.Core;
using GalbeMex.Toolbox.Desktop.Properties;
using GalbeMex.Toolbox.Desktop.Forms;
using GalbeMex.Toolbox.Desktop.Classes;

namespace GalbeMex.Toolbox.Desktop
{
    static class Program
    {
        /// <summary>
        /// Null before CreateNotifyIcon runs and again after Exit; the timer tick checks it before
        /// touching the tray.
        /// </summary>
        private static NotifyIcon notifyIcon = null;

        /// <summary>
        /// Set at startup from the machine's domain name or by the --developer switch. It adds the
        /// tools menu item and makes a left click open the main form instead of the update wizard.
        /// </summary>
        public static bool developerMode = false;

        /// <summary>
        /// Shared by the wizard helper and the timer, which holds back balloons while this form is
        /// visible.
        /// </summary>
        public static GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms updaterForm = null;
        /// <summary>
        /// Applied to the wizard each time it is shown. This code only reads it.
        /// </summary>
        public static FormWindowState updaterFormWindowState = FormWindowState.Normal;

        private static Main mainForm = null;
        private static GalbeMex.Toolbox.Desktop.Forms.Settings settingsForm = null;

        private static System.Windows.Forms.Timer updateTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Each named mutex is created without ownership. A process holds one only briefly: the
        /// signalling process for three seconds, and the timer for a zero-wait probe that it
        /// releases at once. Names without a prefix live in the session's namespace, which matches
        /// the same-session test in IsRunning.
        /// </summary>
        private static Mutex closeMutex = new Mutex(false, "GalbeMex.Toolbox.Desktop.Program.closeMutex");
        private static Mutex installMutex = new Mutex(false, "GalbeMex.Toolbox.Desktop.Program.installMutex");
        private static Mutex uninstallMutex = new Mutex(false, "GalbeMex.Toolbox.Desktop.Program.uninstallMutex");
        private static Mutex updateMutex = new Mutex(false, "GalbeMex.Toolbox.Desktop.Program.updateMutex");

        /// <summary>
        /// These start at DateTime.MinValue, so the first eligible tick passes every interval
        /// check.
        /// </summary>
        private static DateTime autoUpdateBalloonLastShowed;
        private static DateTime updateAvailableBalloonLastShowed;
        /// <summary>
        /// Time the last balloon appeared. The tick waits 20 seconds after it, which equals the
        /// 20000 ms display time passed to ShowBalloonTip.
        /// </summary>
        private static DateTime balloonShown;

        /// <summary>
        /// Creates the notify icon.
        /// </summary>
        private static void CreateNotifyIcon()
        {
            // The developer-only entry is added only if developerMode is already set, so this must
            // run after Main has read the switches. Separators are plain "-" items.
            ContextMenu menu = new ContextMenu();

            if(developerMode)
            {
                menu.MenuItems.Add("Eszközök", notifyIcon_MenuTools);
                menu.MenuItems.Add("-");
            }

            menu.MenuItems.Add("Program frissítés", notifyIcon_MenuUpdate);
            menu.MenuItems.Add("-");
            menu.MenuItems.Add("Beállítások", notifyIcon_MenuSettings);
            menu.MenuItems.Add("-");
            menu.MenuItems.Add("Névjegy", notifyIcon_MenuAbout);
            menu.MenuItems.Add("-");

            menu.MenuItems.Add("Kilépés", notifyIcon_MenuExit);

            notifyIcon = new NotifyIcon();
            notifyIcon.Icon = Resources.Toolbox;
            notifyIcon.Visible = true;
            notifyIcon.Text = "GalbeMex Eszköztár";
            notifyIcon.BalloonTipTitle = "GalbeMex Program Frissítő szolgáltatás";
            notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            // Both balloon kinds share this click handler, so either one opens the wizard in
            // Update mode.
            notifyIcon.BalloonTipClicked += new EventHandler(notifyIcon_BalloonTipClicked);
            notifyIcon.ContextMenu = menu;
            notifyIcon.MouseClick += new MouseEventHandler(notifyIcon_MouseClick);
        }

        private static void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if(developerMode)
                {
                    ShowMainForm();
                }
                else
                {
                    ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Update);
                }
            }
        }

        private static void ShowMainForm()
        {
            // The form is created once and reused until it is disposed, so repeated clicks bring
            // the same window forward.
            if (mainForm == null || mainForm.IsDisposed)
            {
                mainForm = new Main();
            }

            mainForm.Show();
            mainForm.Activate();
        }
        
        private static void ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes argMode)
        {
            // An existing, undisposed wizard is reused as is, so argMode only takes effect when a
            // new wizard is created. For example, a wizard already open in Install mode stays in
            // that mode when Update is requested.
            if (updaterForm == null || updaterForm.IsDisposed)
            {
                updaterForm = new GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms(argMode);
            }

            updaterForm.WindowState = updaterFormWindowState;
            updaterForm.Show();
            updaterForm.Activate();
        }

        private static void ShowSettingsForm(bool argModal)
        {
            if (settingsForm == null || settingsForm.IsDisposed)
            {
                settingsForm = new GalbeMex.Toolbox.Desktop.Forms.Settings();
            }

            settingsForm.BringToFront();

            // With argModal true, ShowDialog blocks the caller until the form closes. Main relies
            // on this before the message loop starts.
            if (argModal)
            {
                settingsForm.ShowDialog();
            }
            else
            {
                settingsForm.Show();
            }
        }

        /// <summary>
        /// Handles the Update event of the notifyIcon_Menu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void notifyIcon_MenuUpdate(object sender, EventArgs e)
        {
            ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Update);
        }

        private static void notifyIcon_MenuTools(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        private static void notifyIcon_MenuSettings(object sender, EventArgs e)
        {
            ShowSettingsForm(false);
        }

        private static void notifyIcon_MenuAbout(object sender, EventArgs e)
        {
            // A new About form is created for each request and shown modally.
            Forms.About form = new Forms.About();
            form.ShowDialog();
        }

        /// <summary>
        /// Handles the Exit event of the notifyIcon_Menu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void notifyIcon_MenuExit(object sender, EventArgs e)
        {
            Exit();
        }

        private static void notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // Backdating by 20 seconds makes the tick's 20-second balloon gate pass at once. The
            // open wizard then holds balloons back through its own Visible check.
            balloonShown = DateTime.Now.AddSeconds(-20);
            ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Update);
        }

        private static void Exit()
        {
            // The timer is stopped first so that no further tick probes the mutexes while they are
            // disposed. Each field is then set to null, and every mutex check skips a null field.
            if (updateTimer != null)
            {
                updateTimer.Stop();
                updateTimer = null;
            }

            if (notifyIcon != null)
            {
                notifyIcon.Dispose();
                notifyIcon = null;
            }

            if(closeMutex != null)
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

            // This ends the Application.Run call in Main.
            Application.Exit();
        }

        /// <summary>
        /// Determines whether the specified program is running.
        /// </summary>
        /// <returns><c>true</c> if the specified program is running; otherwise, <c>false</c>.</returns>
        private static bool IsRunning()
        {
            var current = Process.GetCurrentProcess();
            // Only other processes with this name in the current session count, and the current
            // process is skipped by its Id. For example, a copy running in another user's session
            // gives false.
            foreach (Process process in Process.GetProcessesByName("galbemex.toolbox.desktop"))
            {
                if (process.Id != current.Id && process.SessionId == current.SessionId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // An exception here, for example from the domain lookup, reaches the outer catch,
                // is logged and ends the program.
                developerMode = IPGlobalProperties.GetIPGlobalProperties().DomainName.ToLower() == "galbemex.example";

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                //Paraméterek
                string[] argv = Environment.GetCommandLineArgs();

                // Only argv[1] is examined, because argv[0] is the program path. An unknown switch
                // falls through to normal startup.
                if (argv.Count() > 1)
                {
                    if (argv[1] == "--close")
                    {
                        // This switch has no running-copy check. It holds the mutex for three
                        // seconds so the running copy's one-second timer probes it at least once
                        // while it is held, then returns without creating a tray icon.
                        closeMutex.WaitOne();
                        Thread.Sleep(3000);
                        closeMutex.ReleaseMutex();
                        closeMutex.Dispose();
                        // As Exit does: the timer's check skips a mutex that is gone.
                        closeMutex = null;
                        return;
                    }
                    else if(argv[1] == "--install")
                    {
                        // If a copy is running, it is signalled and this process returns.
                        // Otherwise this process opens the wizard itself and continues into normal
                        // startup below, so the wizard lives in this process's message loop.
                        if(IsRunning())
                        {
                            installMutex.WaitOne();
                            Thread.Sleep(3000);
                            installMutex.ReleaseMutex();
                            installMutex.Dispose();
                            return;
                        }
                        else
                        {
                            ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Install);
                        }
                    }
                    else if (argv[1] == "--uninstall")
                    {
                        // Same pattern as --install, for Uninstall mode.
                        if(IsRunning())
                        {
                            uninstallMutex.WaitOne();
                            Thread.Sleep(3000);
                            uninstallMutex.ReleaseMutex();
                            uninstallMutex.Dispose();
                            return;
                        }
                        else
                        {
                            ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Uninstall);
                        }
                    }
                    else if(argv[1] == "--update")
                    {
                        // Same pattern as --install, for Update mode.
                        if (IsRunning())
                        {
                            updateMutex.WaitOne();
                            Thread.Sleep(3000);
                            updateMutex.ReleaseMutex();
                            updateMutex.Dispose();
                            return;
                        }
                        else
                        {
                            ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Update);
                        }
                    }
                    else if(argv[1] == "--developer")
                    {
                        // This only forces developerMode on; startup then continues as normal.
                        developerMode = true;
                    }

                }

                //Ha a program már fut, akkor bezárja magát
                if (IsRunning())
                {
                    // Only one copy per session runs the tray. A later copy logs a warning and
                    // returns without signalling the running one.
                    GalbeMex.Diag.Log.WriteWarning(0, "Az eszköztár program már fut! Nem indítható több példányban!", true);
                    return;
                }

                //elindítja a "ToolboxServce" szolgáltatást, ha nem fut
                try
                {
                    // The service is started only when it is found and its status is Stopped;
                    // other states are left alone. Start does not wait for the service to run. Any
                    // exception here is logged and ends startup before the tray icon exists.
                    ServiceController[] services = ServiceController.GetServices();
                    ServiceController service = services.FirstOrDefault(s => s.ServiceName == "toolbox.service");
                    if (service != null && service.Status == ServiceControllerStatus.Stopped)
                    {
                        GalbeMex.Diag.Log.WriteInfo("Toolbox.Service szolgáltatás indítása.", false);
                        service.Start();
                    }
                }
                catch (Exception e)
                {
                    GalbeMex.Diag.Log.WriteError("Hiba a szolgáltatás elindítása közben:\n" + e.ToString(), true);
                    return;
                }

                CreateNotifyIcon();

                // Without a customer id, the settings form opens modally before the timer is
                // created, so timer ticks begin only after that form closes.
                if (string.IsNullOrWhiteSpace(Utils.GetCustomerId()))
                {                    
                    ShowSettingsForm(true);
                }

                // A Windows Forms timer raises its ticks on this UI thread once Application.Run
                // pumps messages, so the handler can touch the tray and the forms directly.
                updateTimer = new System.Windows.Forms.Timer();
                updateTimer.Interval = 1000;
                updateTimer.Tick += new EventHandler(updateTimer_Tick);
                updateTimer.Start();

                // Runs the message loop with no main form. It returns only after Exit calls
                // Application.Exit.
                Application.Run();
            }
            catch (Exception ex)
            {
                GalbeMex.Diag.Log.WriteError("Hiba a programban: " + ex.ToString(), true);
            }
        }

        /// <summary>
        /// A failed zero-wait probe means another process holds the mutex, which is the close
        /// signal. The updater is started with --start, any failure to start it is ignored, and
        /// this copy exits. A successful probe takes the mutex, so it is released at once. If the
        /// holder ended without releasing, WaitOne throws AbandonedMutexException but this thread
        /// now owns the mutex, which is why the catch releases it.
        /// </summary>
        private static void CheckCloseMutex()
        {
            if (closeMutex != null)
            {
                try
                {
                    if (!closeMutex.WaitOne(0))
                    {
                        try
                        {
                            Process.Start(Environment.ExpandEnvironmentVariables("%programfiles%\\GalbeMex\\Toolbox\\GalbeMex.Toolbox.Updater.exe"), "--start");
                        }
                        catch (Exception) { }
                        Exit();
                    }
                    else
                    {
                        closeMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException)
                {
                    closeMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Same probe as the close check. While another process holds the mutex, for about three
        /// seconds, each tick calls ShowAddRemoveWizard, which brings back the already open wizard
        /// instead of opening another.
        /// </summary>
        private static void CheckInstallMutex()
        {
            if (installMutex != null)
            {
                try
                {
                    if (!installMutex.WaitOne(0))
                    {
                        ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Install);
                    }
                    else
                    {
                        installMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException)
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
                    if (!uninstallMutex.WaitOne(0))
                    {
                        ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Uninstall);
                    }
                    else
                    {
                        uninstallMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException)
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
                    if (!updateMutex.WaitOne(0))
                    {
                        ShowAddRemoveWizard(GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Update);
                    }
                    else
                    {
                        updateMutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException)
                {
                    updateMutex.ReleaseMutex();
                }
            }
	    }

        /// <summary>
        /// Handles the Tick event of the updateTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void updateTimer_Tick(object sender, EventArgs e)
        {
            // If the close check calls Exit, the later checks find their mutexes null and do
            // nothing, and the null notifyIcon then ends the tick.
            CheckCloseMutex();
            CheckInstallMutex();
            CheckUninstallMutex();
            CheckUpdateMutex();

            if (notifyIcon == null)
                return;

            try
            {
                int minutes = Controller.GetSettingUpdateInterval();

                // An interval of 0 minutes means update checking is off. The tooltip says so, and
                // no balloon is considered.
                if (minutes == 0)
                {
                    notifyIcon.Text = "GalbeMex Eszköztár - Frissítés tiltva";
                    return;
                }
                else
                {
                    DateTime dt = Controller.GetNextUpdateDateTime();
                    // Example: a next check 90 minutes away shows "01:30:00". The format holds
                    // only hours, minutes and seconds, so whole days are not shown. A time already
                    // passed shows the in-progress text instead.
                    TimeSpan ts = dt - DateTime.Now;

                    notifyIcon.Text = "GalbeMex Eszköztár - Frissítés keresés ";
                    if (ts.TotalMinutes > 0)
                    {
                        notifyIcon.Text += ts.ToString(@"hh\:mm\:ss") + "(oo:pp:mm) múlva";
                    }
                    else
                    {
                        notifyIcon.Text += " folyamatban";
                    }
                }

                // A balloon needs the alert setting on and neither the wizard nor the settings
                // form visible.
                if (!Controller.GetSettingUpdateAlert())
                    return;

                if (updaterForm != null && updaterForm.Visible)
                    return;

                if (settingsForm != null && settingsForm.Visible)
                    return;

                TimeSpan ts2 = DateTime.Now - balloonShown;
                if (ts2.TotalSeconds < 20)
                    return;

                TimeSpan ts3 = DateTime.Now - autoUpdateBalloonLastShowed;
                // Each balloon kind repeats at most once per interval. Example: with minutes at
                // 30, an auto-update balloon shown at 10:00 can next appear at 10:30. The
                // auto-update balloon is checked first, so when both apply the update-available
                // balloon waits for a later tick.
                if (ts3.TotalMinutes >= minutes && Controller.GetIsAutoUpdateInProgress())
                {
                    autoUpdateBalloonLastShowed = DateTime.Now;

                    notifyIcon.BalloonTipText = "Fut az automatikus frissítés. Kattitntson ide a részletekért.";
                    notifyIcon.ShowBalloonTip(20000);
                    balloonShown = DateTime.Now;
                }
                else if ((DateTime.Now - updateAvailableBalloonLastShowed).TotalMinutes >= minutes && Controller.GetIsUpdateAvailable())
                {
                    updateAvailableBalloonLastShowed = DateTime.Now;

                    notifyIcon.BalloonTipText = "Új frissítés érhető el egy vagy több GalbeMex termékhez. Kattitntson ide a részletekért.";
                    notifyIcon.ShowBalloonTip(20000);
                    balloonShown = DateTime.Now;
                }
            }
            catch (SocketException)
            {
                // Only SocketException is caught here, and it is reported in the tooltip. The
                // mutex checks above have already run by then.
                notifyIcon.Text = "GalbeMex Eszköztár - Hiba a szolgáltatás kapcsolatában.";
            }
        }

        public static DesktopClient GetWebServiceClient()
        {
            // A new client is built on each call and the caller owns it. The software dialog
            // disposes it with a using block.
            var webBinding = new BasicHttpBinding();
            webBinding.SendTimeout = TimeSpan.FromMinutes(1);
            webBinding.OpenTimeout = TimeSpan.FromMinutes(1);
            webBinding.CloseTimeout = TimeSpan.FromMinutes(1);
            // Receiving may take up to 10 minutes, while sending, opening and closing allow 1
            // minute each. Replies are buffered whole and capped at 1048576 bytes (1 MiB).
            webBinding.ReceiveTimeout = TimeSpan.FromMinutes(10);
            webBinding.AllowCookies = false;
            webBinding.BypassProxyOnLocal = false;
            webBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            webBinding.MessageEncoding = WSMessageEncoding.Text;
            webBinding.TextEncoding = Encoding.UTF8;
            webBinding.TransferMode = TransferMode.Buffered;
            webBinding.UseDefaultWebProxy = true;
            webBinding.MaxReceivedMessageSize = 1048576;

            // The endpoint is fixed in code, so every client built here talks to the same service.
            var webAddress = new EndpointAddress("http://www.galbemex.example/toolbox/desktop.svc");
            DesktopClient webClient = new DesktopClient(webBinding, webAddress);

            return webClient;
        }
    }
}
