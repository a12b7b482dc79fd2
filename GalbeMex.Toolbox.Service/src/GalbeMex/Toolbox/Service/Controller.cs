/*
 * Serves settings, package lists and install, uninstall and update jobs to callers as a
 * MarshalByRefObject implementing IController. Job and report state lives in static dictionaries,
 * so every Controller instance sees the same running work. The package lists compare the local
 * packages.xml, reduced to its newest version per SoftwareId, against the customer-specific and
 * public XML lists downloaded from the updater server. Start methods register a WorkerThread under
 * a lock and then start it. Stop methods stop the thread and drop it from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using GalbeMex.Toolbox.Core;
using GalbeMex.Toolbox.Installer;
using GalbeMex.Toolbox.Service.Installer;
using GalbeMex.Toolbox.Service.Properties;
using System.Text;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace GalbeMex.Toolbox.Service
{
    public class Controller : MarshalByRefObject, IController
    {
        /// <summary>
        /// Running jobs keyed by WorkerThread.ID. The Start and Stop methods and IsUpdateInProgress
        /// take a lock on this dictionary.
        /// </summary>
        public static Dictionary<Int32, WorkerThread> workerThreads = new Dictionary<Int32, WorkerThread>();
        /// <summary>
        /// Installer reports keyed by update ID. GetInstallerReports and GetReport read it under a
        /// lock on the dictionary itself.
        /// </summary>
        public static Dictionary<Int32, GalbeMex.Toolbox.Installer.Report> reports = new Dictionary<Int32, GalbeMex.Toolbox.Installer.Report>();
        private static Boolean isAutoUpdateInProgress = false;
        private static Boolean isUpdateAvailable = false;
        /// <summary>
        /// Evaluated once, when the type is initialized: the current time plus UpdateInterval
        /// minutes. For example, a value of 60 gives one hour after the first use of Controller.
        /// </summary>
        private static DateTime nextUpdateDateTime = DateTime.Now + new TimeSpan(0, Settings.Default.UpdateInterval, 0);
        /// <summary>
        /// Entries are handed out once by GetVersionInfos, which empties the dictionary as it
        /// copies it.
        /// </summary>
        public static Dictionary<String, String> versionInfos = new Dictionary<String, String>();

        /********************** Beállítások kezelése ***********************/
        /// <summary>
        /// Visszaadja a megadott beállítást a beállításjegyzékből.
        /// </summary>
        /// <param name="argKey">
        /// A beállításjegyzéki kulcs neve.
        /// </param>
        /// <returns>
        /// A kért beállítás értéke.
        /// </returns>
        public String GetSetting(String argKey)
        {
            // CustomerId and AutoStart do not come from Settings. CustomerId goes through Utils,
            // and AutoStart is read from the machine-wide Run key. Any other key is looked up in
            // Settings.Default, and a null value comes back as an empty string.
            switch (argKey)
            {
                case "CustomerId":
                    return Utils.GetCustomerId();
                case "AutoStart":
                    RegistryKey hklmRegistry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                    // Only the presence of the value is checked, not the path it points to. The
                    // result is "True" or "False".
                    return (hklmRegistry.GetValue("GalbeMexToolbox") != null).ToString();
                default:
                    Object result = Settings.Default[argKey];
                    return (result != null) ? result.ToString() : "";
            }
        }

        /// <summary>
        /// Megváltoztatjuk a megadott beállítást a beállításjegyzékben.
        /// </summary>
        /// <param name="argKey">
        /// A beállításjegyzéki kulcs neve.
        /// </param>
        /// <param name="argValue">
        /// A beállításjegyzéki kulcs új értéke.
        /// </param>
        public void SetSetting(String argKey, String argValue)
        {
            switch (argKey)
            {
                case "CustomerId":
                    Utils.SetCustomerId(argValue);
                    break;
                case "AutoStart":
                    // Boolean.Parse accepts "true" or "false" in any case and throws
                    // FormatException for anything else, before the registry is touched.
                    Boolean autoStart = Boolean.Parse(argValue);
                    // Opened for writing, which requires write access to HKEY_LOCAL_MACHINE.
                    RegistryKey hklmRegistry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                    if (autoStart)
                        hklmRegistry.SetValue("GalbeMexToolbox", Environment.ExpandEnvironmentVariables("%programfiles%\\GalbeMex\\Toolbox\\GalbeMex.Toolbox.Desktop.exe"));
                    else
                        hklmRegistry.DeleteValue("GalbeMexToolbox", false);
                    break;
                default:
                    // Any other key is passed to Program.SetSetting.
                    Program.SetSetting(argKey, argValue);
                    break;
            }
        }

        /// <summary>
        /// Visszaadja frissítésekhez szükséges szerver címét.
        /// </summary>
        /// <returns>
        /// Szerver címe.
        /// </returns>
        public String GetUpdaterServerUrl()
        {
            return Settings.Default.UpdaterServerURL;
        }

        public Boolean GetIsAutoUpdateInProgress()
        {
            // The stored flag is reported only while jobs are registered. Once the dictionary is
            // empty, the flag is reset to false, so a true left over from finished jobs does not
            // survive.
            if (workerThreads.Count() > 0)
                return isAutoUpdateInProgress;
            isAutoUpdateInProgress = false;
            return false;
        }

        public void SetIsAutoUpdateInProgress(Boolean argValue)
        {
            isAutoUpdateInProgress = argValue;
        }

        public Boolean GetIsUpdateAvailable()
        {
            return isUpdateAvailable;
        }

        public void SetIsUpdateAvailable(Boolean argValue)
        {
            isUpdateAvailable = argValue;
        }

        private List<Database.StorePackage> GetInstalledPackages()
        {
            // The directory setting is joined by plain concatenation, so it has to end with a path
            // separator.
            String fileName = Settings.Default.InstallerDataDirectoryExpanded + "packages.xml";
            List<Database.StorePackage> clientPackages = new List<Database.StorePackage>();
            if (File.Exists(fileName))
            {
                XmlSerializer packagesSerializer = new XmlSerializer(typeof(List<Database.ClientPackage>));
                // When the file is missing, the list stays empty and the method returns an empty
                // result.
                clientPackages.AddRange(Database.ClientXmlToClientPackageXml(fileName));
            }
            List<Database.StorePackage> storePackages = new List<Database.StorePackage>();
            // Keeps one entry per SoftwareId, the one with the highest Version. For example, A
            // 1.0, A 2.0, A 1.5 gives A 1.0 added, then replaced by 2.0, and 1.5 is ignored
            // because it is not greater. With equal versions the earlier entry stays. A replaced
            // entry moves to the end of the list.
            while (clientPackages.Count > 0)
            {
                Database.StorePackage package = clientPackages.First();
                clientPackages.Remove(package);
                Database.StorePackage youngestPackage = storePackages.FirstOrDefault(p => p.SoftwareId == package.SoftwareId);
                if (youngestPackage == null)
                {
                    storePackages.Add(package);
                }
                else if(package.Version > youngestPackage.Version)
                {
                    storePackages.Remove(youngestPackage);
                    storePackages.Add(package);
                }
            }
            return storePackages;
        }

        private List<Database.StorePackage> GetAvailablePackages()
        {
            String customerId = Utils.GetCustomerId();
            String servURL = Settings.Default.UpdaterServerURL;
            List<Database.StorePackage> storePackages = new List<Database.StorePackage>();
            WebClient webClient = new WebClient();
            // Both credential parts are stored encrypted in the settings and decrypted for each
            // call.
            webClient.Credentials = new NetworkCredential(Extensions.Decrypt(GalbeMex.Toolbox.Service.Properties.Settings.Default.ToolboxServerUser), Extensions.Decrypt(GalbeMex.Toolbox.Service.Properties.Settings.Default.ToolboxServerPassword));
            String relativePath;
            // The customer-specific list is fetched only when a CustomerId is set.
            if (!String.IsNullOrWhiteSpace(customerId))
            {
                // The URL is built by concatenation, so UpdaterServerURL is expected to end with a
                // separator.
                relativePath = servURL + customerId + ".xml";
                try
                {
                    Byte[] data = webClient.DownloadData(relativePath);
                    String availableXml = Encoding.UTF8.GetString(data);
                    List<Database.StorePackage> availablePackages = Database.ClientXmlToStorePackageXmlFromString(availableXml);
                    storePackages.AddRange(availablePackages);
                }
                catch (Exception ex)
                {
                    Diag.Log.WriteWarning(0, "Hiba a fájl (" + relativePath + ") letöltése közben: " + ex.ToString(), false);
                    // After a failed customer download the list is empty, and public.xml is still
                    // tried.
                    storePackages = new List<Database.StorePackage>();
                }
            }
            relativePath = servURL + "public.xml";
            try
            {
                Byte[] data = webClient.DownloadData(relativePath);
                String availableXml = Encoding.UTF8.GetString(data);
                List<Database.StorePackage> availablePackages = Database.ClientXmlToStorePackageXmlFromString(availableXml);
                // Customer entries take precedence: a public package is added only if no entry
                // with the same SoftwareId exists. For example, customer A 2.0 plus public A 1.0
                // and B 1.0 gives A 2.0 and B 1.0.
                foreach (Database.StorePackage package in availablePackages)
                {
                    if (storePackages.FirstOrDefault(p => p.SoftwareId == package.SoftwareId) == null)
                        storePackages.Add(package);
                }
            }
            catch (Exception ex)
            {
                Diag.Log.WriteWarning(0, "Hiba a fájl (" + relativePath + ") letöltése közben: " + ex.ToString(), false);
                // A failure here discards everything, including packages already taken from the
                // customer file, so the caller gets an empty list.
                storePackages = new List<Database.StorePackage>();
            }
             
            return storePackages;
        }

        public List<Database.StorePackage> GetInstallablePackages()
        {
            List<Database.StorePackage> result = new List<Database.StorePackage>();
            // Each call downloads both server lists again and rereads packages.xml. Nothing is
            // cached between calls.
            List<Database.StorePackage> availablePackages = this.GetAvailablePackages();
            List<Database.StorePackage> installedPackages = this.GetInstalledPackages();
            // Installable means offered by the server under a SoftwareId that has no installed
            // entry.
            foreach (Database.StorePackage availablePackage in availablePackages)
            {
                if (installedPackages.FirstOrDefault(p => p.SoftwareId == availablePackage.SoftwareId)==null)
                {
                    result.Add(availablePackage);
                }
            }
            return result;
        }

        public List<Database.StorePackage> GetUninstallablePackages()
        {
            return this.GetInstalledPackages();
        }

        public List<Database.StorePackage> GetUpdateablePackages(Boolean argOnlyNewer)
        {
            List<Database.StorePackage> result = new List<Database.StorePackage>();
            List<Database.StorePackage> availablePackages = this.GetAvailablePackages();
            List<Database.StorePackage> installedPackages = this.GetInstalledPackages();
            foreach (Database.StorePackage availablePackage in availablePackages)
            {
                Database.StorePackage installedPackage = installedPackages.FirstOrDefault(p => p.SoftwareId == availablePackage.SoftwareId);
                if (installedPackage != null)
                {
                    if (argOnlyNewer)
                    {
                        if ((installedPackage.Version.Major > 0 || installedPackage.Version.Minor > 0 || installedPackage.Version.Revision > 0) && installedPackage.Version < availablePackage.Version)
                        {
                            result.Add(availablePackage);
                        }
                    }
                    else
                    {
                        // Without argOnlyNewer, every installed package that has a server entry
                        // qualifies, even at the same version.
                        if (installedPackage.Version.Major > 0 || installedPackage.Version.Minor > 0 || installedPackage.Version.Revision > 0)
                        {
                            result.Add(availablePackage);
                        }
                    }
                }
            }
            return result;
        }

        public DateTime GetNextUpdateDateTime()
        {
            return nextUpdateDateTime;
        }

        public void SetNextUpdateDateTime(DateTime argDateTime)
        {
            nextUpdateDateTime = argDateTime;
        }

        public Int32 StartInstall(Database.StorePackage argPackage)
        {
            return StartWorkerThread(WorkerThread.Modes.Install, argPackage);
        }

        public void StopInstall(Int32 argUpdateId)
        {
            // An unknown ID is ignored. Removing the entry right after Stop means the job no
            // longer counts as in progress or blocks new jobs. The three Stop methods behave
            // identically whatever the mode.
            lock (workerThreads)
            {
                if (workerThreads.ContainsKey(argUpdateId))
                {
                    workerThreads[argUpdateId].Stop();
                    workerThreads.Remove(argUpdateId);
                }
            }
        }

        public Int32 StartUninstall(Database.StorePackage argPackage)
        {
            return StartWorkerThread(WorkerThread.Modes.Uninstall, argPackage);
        }

        public void StopUninstall(Int32 argUpdateId)
        {
            lock (workerThreads)
            {
                if (workerThreads.ContainsKey(argUpdateId))
                {
                    workerThreads[argUpdateId].Stop();
                    workerThreads.Remove(argUpdateId);
                }
            }
        }

        public Int32 StartUpdate(Database.StorePackage argPackage)
        {
            return StartWorkerThread(WorkerThread.Modes.Update, argPackage);
        }

        public void StopUpdate(Int32 argUpdateId)
        {
            lock (workerThreads)
            {
                if (workerThreads.ContainsKey(argUpdateId))
                {
                    workerThreads[argUpdateId].Stop();
                    workerThreads.Remove(argUpdateId);
                }
            }
        }

        /// <summary>
        /// Returns -1 when the job is refused, and otherwise the new thread's ID.
        /// </summary>
        private Int32 StartWorkerThread(WorkerThread.Modes argMode, Database.StorePackage argPackage)
        {
            WorkerThread workerThread;
            lock (workerThreads)
            {
                // An exclusive package is refused while any job is registered.
                if (argPackage.Exclusive && workerThreads.Count > 0) return -1;
                // Also refused while any registered job is exclusive or targets the same
                // SoftwareId. For example, with a job for A running, a non-exclusive B is
                // accepted, while a second A gets -1.
                if (workerThreads.Values.Count(t => t.package.Exclusive || t.package.SoftwareId == argPackage.SoftwareId) > 0) return -1;
                workerThread = new WorkerThread(argMode, argPackage);
                // Registered while the lock is still held, so a concurrent caller already sees
                // this job in its checks. Start runs after the lock is released.
                workerThreads.Add(workerThread.ID, workerThread);
            }
            workerThread.Start();
            return workerThread.ID;
        }

        public List<GalbeMex.Toolbox.Installer.Report> GetInstallerReports()
        {
            return GetInstallerReports(null);
        }

        public List<GalbeMex.Toolbox.Installer.Report> GetInstallerReports(List<Int32> argIds)
        {
            List<GalbeMex.Toolbox.Installer.Report> result = new List<GalbeMex.Toolbox.Installer.Report>();
            lock (reports)
            {
                // null means all reports. Requested IDs with no report are skipped silently, so
                // the result can be shorter than the request.
                if (argIds == null)
                {
                    result.AddRange(reports.Values);
                }
                else
                {
                    foreach (Int32 argId in argIds)
                    {
                        if (reports.ContainsKey(argId))
                        {
                            result.Add(reports[argId]);
                        }
                    }
                }
            }
            return result;
        }

        public GalbeMex.Toolbox.Installer.Report GetReport(Int32 argUpdateId)
        {
            lock (reports)
            {
                if (reports.ContainsKey(argUpdateId))
                {
                    return reports[argUpdateId];
                }
            }
            // Returns null for an ID with no report.
            return null;
        }

        public Boolean IsUpdateInProgress()
        {
            lock (workerThreads)
            {
                return (workerThreads.Count > 0);
            }
        }

        public Dictionary<String, String> GetVersionInfos()
        {
            Dictionary<String, String> result = new Dictionary<String, String>();
            lock (versionInfos)
            {
                foreach (String key in versionInfos.Keys)
                {
                    // The copy and the Clear happen under one lock, so an entry added by another
                    // thread is either in this result or kept for the next call, never lost in
                    // between.
                    result.Add(key, versionInfos[key]);
                }
                versionInfos.Clear();
            }
            return result;
        }

        public class Watchdog
        {
            public Statistics GetStatistics()
            {
                Statistics result = new Statistics();
                return result;
            }

            public class Statistics
            {
            }
        }
    }
}
