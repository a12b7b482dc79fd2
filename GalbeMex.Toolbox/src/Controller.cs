/*
 * A static client-side gateway to a controller object that the Toolbox service exposes over .NET
 * remoting on a local TCP port. Each public call makes up to three attempts, and each attempt
 * refreshes the proxy through Create before calling the remote method. A success stamps
 * lastConnection. A failure records the exception in lastError, logs a warning and lets
 * CheckService try to restart the service before the next attempt. If all attempts fail, getters
 * return a fixed fallback and setters return quietly, so callers learn of the failure only through
 * WasError and LastError.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using GalbeMex.Toolbox.Installer;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Diagnostics;
using static GalbeMex.Toolbox.Database;
using Microsoft.Win32;

namespace GalbeMex.Toolbox
{
    public static class Controller
    {
        /// <summary>
        /// Port the current proxy was built for; Create compares it with the registry value to
        /// decide whether a new proxy is needed.
        /// </summary>
        private static int port;
        private static TcpChannel channel = new TcpChannel();
        /// <summary>
        /// Remoting proxy shared by all calls; null until the first Create.
        /// </summary>
        private static IController controller = null;
        /// <summary>
        /// Exception text from the most recent failed attempt. Every attempt clears it first, so it
        /// is empty again after any success.
        /// </summary>
        private static string lastError = "";
        /// <summary>
        /// Time of the last successful remote call. It starts at the default DateTime value, so
        /// CheckService treats a process that has never connected as overdue.
        /// </summary>
        private static DateTime lastConnection = new DateTime();
        /// <summary>
        /// Time the failure message box was last shown; keeps the box to at most once an hour.
        /// </summary>
        private static DateTime serviceWarningShown = new DateTime();
        /// <summary>
        /// Serializes CheckService so concurrent failing calls do not stop and start the service at
        /// the same time.
        /// </summary>
        private static object checkServiceLock = new object();

        private static void Create()
        {
            int newPort;
            // The port is read from the registry with 1481 as the default. A missing key makes
            // GetValue return null and a non-integer value fails the cast; in both cases the catch
            // falls back to 1481.
            try { newPort = (int)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\GalbeMex\\Toolbox", "ControllerPort", 1481); }
            catch { newPort = 1481; }

            // A proxy is built only when none exists yet or the port has changed.
            // Activator.GetObject does not contact the server, so a stopped service shows up only
            // as an exception on the first remote call.
            if (newPort != port || controller == null)
            {
                port = newPort;
                controller = (IController)Activator.GetObject(typeof(IController), "tcp://localhost:" + port + "/ToolboxController");
            }

            // Clearing here means a failure recorded by an earlier call does not linger once a new
            // call begins.
            lastError = "";
        }
        private static void CheckService()
        {
            lock (checkServiceLock)
            {
                // Acts only when the last success is more than 15 seconds old. A failure 20
                // seconds after the last success triggers a restart attempt; one at 10 seconds
                // does not.
                if ((DateTime.Now - LastConnection).TotalSeconds > 15.0)
                {
                    // Also skipped while the failure message has been shown within the last hour.
                    if ((DateTime.Now - serviceWarningShown).TotalHours > 1)
                    {
                        try
                        {
                            ServiceController serviceController = new ServiceController();
                            serviceController.ServiceName = "Toolbox.Service";
                            // A service that is not already stopped is stopped with a 5-second
                            // wait. If it still has not stopped, processes with the service
                            // executable's name are killed, and errors there are ignored.
                            if (serviceController.Status != ServiceControllerStatus.Stopped)
                            {
                                serviceController.Stop();
                                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 5));

                                if (serviceController.Status != ServiceControllerStatus.Stopped)
                                {
                                    try
                                    {
                                        foreach (Process p in Process.GetProcessesByName("galbemex.toolbox.service"))
                                            p.Kill();
                                    }
                                    catch { }
                                }
                            }
                            serviceController.Start();
                            // A service that does not reach Running in 30 seconds throws a
                            // TimeoutException, handled below.
                            serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
                        }
                        catch (Exception)
                        {
                            // If any step of the restart fails, the warning is withheld while the
                            // system has been up for less than 30 minutes. serviceWarningShown is
                            // not set in that case, so a later failure tries the restart again.
                            using (PerformanceCounter upTime = new PerformanceCounter("System", "System Up Time"))
                            {
                                upTime.NextValue();//Call this an extra time before reading its value; first reading is 0: http://msdn.microsoft.com/en-us/library/system.diagnostics.performancecounter.nextvalue.aspx
                                if (TimeSpan.FromSeconds(upTime.NextValue()).TotalMinutes < 30)
                                    return;
                            }
                            // Setting the time before the box appears starts the one-hour quiet
                            // period, even while the box is still open.
                            serviceWarningShown = DateTime.Now;
                            MessageBox.Show("A GalbeMex Eszköztár szolgáltatást nem sikerült elindítani. Kérem, índítsa el a Szolgáltatások kezelőpulton!", "Figyelem!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
            }
        }

        #region General
        public static DateTime LastConnection { get { return lastConnection; } }

        /// <summary>
        /// Reflects only the final attempt of the most recent call made through this class.
        /// </summary>
        public static bool WasError()
        {
            return (!string.IsNullOrWhiteSpace(lastError));
        }
        public static string LastError()
        {
            return lastError;
        }
        #endregion
        #region ControllerSettings
        public static string GetSetting(string argKey)
        {
            // Each attempt calls Create again, so a port changed in the registry meanwhile is
            // picked up. Between attempts, CheckService may block for roughly 35 seconds while it
            // restarts the service.
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    string result = controller.GetSetting(argKey);
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            // After three failures the caller gets an empty string, which cannot be told apart
            // from an empty setting without WasError.
            return "";
        }
        public static void SetSetting(string argKey, string argValue)
        {
            // Stops at the first success. After three failures it returns without throwing and
            // leaves lastError set.
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    controller.SetSetting(argKey, argValue);
                    lastConnection = DateTime.Now;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
        }

        public static bool GetSettingUpdateAlert()
        {
            // Convert.ToBoolean accepts True or False in any letter case. Any other text,
            // including the empty result of failed attempts, throws and is mapped to false.
            try { return Convert.ToBoolean(GetSetting("UpdateAlert")); }
            catch { return false; }
        }
        public static bool GetSettingAutoStart()
        {
            try { return Convert.ToBoolean(GetSetting("AutoStart")); }
            catch { return false; }
        }
        /// <summary>
        /// Returns the setting as whole minutes, e.g. "30" gives 30, while text that is not an int,
        /// such as "abc", gives 15.
        /// </summary>
        public static int GetSettingUpdateInterval()
        {
            try { return Convert.ToInt32(GetSetting("UpdateInterval")); }
            catch { return 15; }
        }
        #endregion
        #region ControllerData
        public static string GetUpdaterServerUrl()
        {
            // Same retry pattern as GetSetting, with an empty string after three failures.
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    string result = controller.GetUpdaterServerUrl();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return "";
        }
        /// <summary>
        /// Falls back to false when the service cannot be reached in three attempts.
        /// </summary>
        public static bool GetIsAutoUpdateInProgress()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    bool result = controller.GetIsAutoUpdateInProgress();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return false;
        }
        /// <summary>
        /// Stops at the first success; after three failures the flag is left unchanged in the
        /// service and only lastError shows it.
        /// </summary>
        public static void SetIsAutoUpdateInProgress(bool argValue)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    controller.SetIsAutoUpdateInProgress(argValue);
                    lastConnection = DateTime.Now;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
        }
        /// <summary>
        /// Falls back to false, so an unreachable service looks the same as one with no update
        /// available.
        /// </summary>
        public static bool GetIsUpdateAvailable()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    bool result = controller.GetIsUpdateAvailable();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return false;
        }
        /// <summary>
        /// Stops at the first success; three failures leave lastError set and do not throw.
        /// </summary>
        public static void SetIsUpdateAvailable(bool argValue)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    controller.SetIsUpdateAvailable(argValue);
                    lastConnection = DateTime.Now;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
        }

        /// <summary>
        /// After three failures it returns a new empty list, so callers can enumerate the result
        /// without a null check. An empty list alone does not distinguish failure from having no
        /// packages.
        /// </summary>
        public static List<StorePackage> GetInstallablePackages()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    List<StorePackage> result = controller.GetInstallablePackages();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return new List<StorePackage>();
        }
        /// <summary>
        /// Same pattern and empty-list fallback as GetInstallablePackages.
        /// </summary>
        public static List<StorePackage> GetUninstallablePackages()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    List<StorePackage> result = controller.GetUninstallablePackages();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return new List<StorePackage>();
        }
        /// <summary>
        /// argOnlyNewer is passed to the service unchanged; the fallback is again a new empty list.
        /// </summary>
        public static List<StorePackage> GetUpdateablePackages(bool argOnlyNewer)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    List<StorePackage> result = controller.GetUpdateablePackages(argOnlyNewer);
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return new List<StorePackage>();
        }

        /// <summary>
        /// After three failures it returns the default DateTime value (DateTime.MinValue), which
        /// callers can use to detect the failure.
        /// </summary>
        public static DateTime GetNextUpdateDateTime()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    DateTime dateTime = controller.GetNextUpdateDateTime();
                    lastConnection = DateTime.Now;
                    return dateTime;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return new DateTime();
        }
        /// <summary>
        /// Stops at the first success; three failures return quietly with lastError set.
        /// </summary>
        public static void SetNextUpdateDateTime(DateTime argDateTime)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    controller.SetNextUpdateDateTime(argDateTime);
                    lastConnection = DateTime.Now;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
        }
        #endregion
        #region ControllerFunctions
        /// <summary>
        /// Returns the number the service hands back, or -1 after three failed attempts.
        /// </summary>
        public static int StartInstall(StorePackage argPackage)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    int result = controller.StartInstall(argPackage);
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return -1;
        }
        /// <summary>
        /// The id is forwarded unchanged. The loop stops at the first success, and three failures
        /// return quietly with lastError set.
        /// </summary>
        public static void StopInstall(int argUpdateId)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    controller.StopInstall(argUpdateId);
                    lastConnection = DateTime.Now;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
        }
        /// <summary>
        /// Returns the service's number, or -1 after three failed attempts, the same as
        /// StartInstall.
        /// </summary>
        public static int StartUninstall(StorePackage argPackage)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    int result = controller.StartUninstall(argPackage);
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return -1;
        }
        /// <summary>
        /// Same pattern as StopInstall: id forwarded, first success ends the loop.
        /// </summary>
        public static void StopUninstall(int argUpdateId)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    controller.StopUninstall(argUpdateId);
                    lastConnection = DateTime.Now;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
        }
        /// <summary>
        /// Returns the service's number, or -1 after three failed attempts.
        /// </summary>
        public static int StartUpdate(StorePackage argPackage)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    int result = controller.StartUpdate(argPackage);
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return -1;
        }
        /// <summary>
        /// Same pattern as StopInstall: id forwarded, first success ends the loop, three failures
        /// only set lastError.
        /// </summary>
        public static void StopUpdate(int argUpdateId)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    controller.StopUpdate(argUpdateId);
                    lastConnection = DateTime.Now;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
        }

        /// <summary>
        /// Falls back to a new empty list after three failures.
        /// </summary>
        public static List<Report> GetInstallerReports()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    List<Report> result = controller.GetInstallerReports();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return new List<Report>();
        }
        /// <summary>
        /// Passes argIds to the service as given; the fallback is a new empty list.
        /// </summary>
        public static List<Report> GetInstallerReports(List<int> argIds)
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    List<Report> result = controller.GetInstallerReports(argIds);
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return new List<Report>();
        }
        #endregion
        #region InstallerData
        /// <summary>
        /// Falls back to true, unlike the other bool getters here, which fall back to false.
        /// </summary>
        public static bool IsUpdateInProgress()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    bool result = controller.IsUpdateInProgress();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return true;
        }
        #endregion
        #region InstallerFunctions
        /// <summary>
        /// Falls back to a new empty dictionary after three failures, so lookups on the result do
        /// not hit null.
        /// </summary>
        public static Dictionary<string, string> GetVersionInfos()
        {
            for (int i = 0; i < 3; i++)
            {
                Create();
                try
                {
                    lastError = "";
                    Dictionary<string, string> result = controller.GetVersionInfos();
                    lastConnection = DateTime.Now;
                    return result;
                }
                catch (Exception ex)
                {
                    lastError = "Hiba a ToolboxController-hez való kapcsolódás közben:\n" + ex.ToString();
                    GalbeMex.Diag.Log.WriteWarning(0, lastError, false);
                    CheckService();
                }
            }
            return new Dictionary<string, string>();
        }
        #endregion
    }
}
