/*
 * Runs a WCF service that implements IRemotingServerInterface, offering the same package queries
 * and jobs as Controller, plus repair mode, with Guid job IDs and pushed report updates. The first
 * instance created opens a static ServiceHost on net.tcp port 1483 of localhost. The host then
 * creates one instance per client session, and all instances share the static job, report and
 * version dictionaries. A client that subscribes gets its callback channel wired to a static
 * event, and PublishReportChange raises that event so every subscribed session forwards the report
 * to its own client.
 */
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Installer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Timers;
using System.Xml.Serialization;

namespace GalbeMex.Toolbox.Service.Installer
{
    /// <summary>
    /// One instance per client session, so remotingCallback and reportChangeHandler belong to a
    /// single client, while all static fields are shared by every session.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.PerSession)]
    class RemotingServer : GalbeMex.Toolbox.Installer.IRemotingServerInterface
    {
        /// <summary>
        /// Running jobs keyed by Guid, locked by the Start, Stop and Remove methods.
        /// </summary>
        private static Dictionary<Guid, WorkerThread> workerThreads = new Dictionary<Guid, WorkerThread>();
        private static Dictionary<Guid, Report> reports = new Dictionary<Guid, Report>();
        private static bool isAutoUpdateInProgress = false;
        private static bool isUpdateAvailable = false;
        /// <summary>
        /// Evaluated once, when the type is initialized: now plus UpdateInterval minutes.
        /// </summary>
        private static DateTime nextUpdateDateTime = DateTime.Now + new TimeSpan(0, Properties.Settings.Default.UpdateInterval, 0);
        private delegate void ReportChangeEventHandler(object sender, ReportChangeEventArgs e);
        /// <summary>
        /// Static, so one PublishReportChange call reaches the handlers of every subscribed session
        /// instance.
        /// </summary>
        private static event ReportChangeEventHandler ReportChangeEvent;
        private static Dictionary<string, string> versionInfos = new Dictionary<string, string>();
        private IRemotingClientInterface remotingCallback;
        private ReportChangeEventHandler reportChangeHandler;
        /// <summary>
        /// Shared host. It is created by the first RemotingServer built outside WCF. The
        /// per-session instances the host builds later find it already set and skip the setup.
        /// </summary>
        private static ServiceHost remotingServiceHost = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public  RemotingServer() : base()
        {
            // first we check for the service host if is not then we create it
            if (remotingServiceHost == null)
            {
                remotingServiceHost = new ServiceHost(typeof(RemotingServer), new Uri("net.tcp://localhost:1483"));

                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                // Buffer, message and string-length quotas are raised to int.MaxValue, so large
                // package lists and reports are not rejected by the default limits.
                binding.MaxBufferSize = int.MaxValue;
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                remotingServiceHost.AddServiceEndpoint(typeof(GalbeMex.Toolbox.Installer.IRemotingServerInterface), binding, "GalbeMex.Toolbox.Installer");
                // The port starts listening from here until the host is closed.
                remotingServiceHost.Open();
            }
        }

        /// <summary>
        /// A kliens visszahívásának (callback) beállítása.
        /// </summary>
        private void ResetCallback()
        {
            // The previous handler is removed first, so a repeated subscribe does not attach this
            // instance twice and deliver each change twice.
            if (reportChangeHandler != null)
            {
                ReportChangeEvent -= reportChangeHandler;
            }

            // OperationContext.Current is null outside a service call. In that case the old
            // handler stays removed and the instance remains unsubscribed.
            if (OperationContext.Current != null)
            {
                // The callback channel of the session whose call is currently running.
                remotingCallback = OperationContext.Current.GetCallbackChannel<IRemotingClientInterface>();
                reportChangeHandler = new ReportChangeEventHandler(ReportChangeHandler);
                ReportChangeEvent += reportChangeHandler;
            }
        }

        /// <summary>
        /// Feliratkozik a report adatainak változására. A visszahívást (callback) létrehozza.
        /// </summary>
        public void SubscribeReportChange()
        {
            ResetCallback();
        }

        /// <summary>
        /// Leiratkozik a report adatainak változásáról.
        /// </summary>
        public void UnsubscribeReportChange()
        {
            // Removing a null handler from an event is a no-op, so unsubscribing without having
            // subscribed does not throw.
            ReportChangeEvent -= reportChangeHandler;
            reportChangeHandler = null;
            remotingCallback = null;
        }

        /// <summary>
        /// Publikálja a report adatainak változását.
        /// </summary>
        /// <param name="argReport"></param>
        public void PublishReportChange(Report argReport)
        {
            // An event with no subscribers is null, and invoking it would throw
            // NullReferenceException.
            if (ReportChangeEvent != null)
            {
                ReportChangeEventArgs e = new ReportChangeEventArgs();
                e.Report = argReport;
                // Handlers run synchronously on the publisher's thread, one after the other, so a
                // slow client callback delays the publisher and every later subscriber.
                ReportChangeEvent(this, e);
            }
        }

        /// <summary>
        /// A report adatainak változását kezelő object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ReportChangeHandler(object sender, ReportChangeEventArgs  e)
        {
            // An exception escaping one handler would stop the event invocation before the
            // remaining subscribers; catching it here keeps the other clients notified.
            try
            {
                remotingCallback.ReportChange(e.Report);
            }
            catch
            {
                ResetCallback();
            }
        }

        /// <summary>
        /// Visszaadja, hogy van-e telepítés/frissítés/eltávolítás/javítás folyamatban.
        /// </summary>
        /// <returns></returns>
        public bool GetIsAutoUpdateInProgress()
        {
            bool ret= false;

            // The stored flag is reported only while jobs are registered, and it is reset to false
            // once none remain.
            if(workerThreads.Count()>0){
                ret = isAutoUpdateInProgress;
            }
            else {
                isAutoUpdateInProgress = false;
            }

            return ret;
        }

        /// <summary>
        /// Beállítja, hogy van-e telepítés/frissítés/eltávolítás/javítás folyamatban.
        /// </summary>
        /// <param name="argValue"></param>
        public void SetIsAutoUpdateInProgress(bool argValue)
        {
            isAutoUpdateInProgress = argValue;
        }

        /// <summary>
        /// Visszaadja, hogy elérhető-e frissítés.
        /// </summary>
        /// <returns></returns>
        public bool GetIsUpdateAvailable()
        {
            return isUpdateAvailable;
        }

        /// <summary>
        /// Beállítja, hogy elérhető-e frissítés.
        /// </summary>
        /// <param name="argValue"></param>
        public void SetIsUpdateAvailable(bool argValue)
        {
            isUpdateAvailable = argValue;
        }

        /// <summary>
        /// Telepített package-ek lekérdezése (verziófronttal).
        /// </summary>
        /// <returns></returns>
        private List<StorePackage> GetInstalledPackages()
        {
            // The directory setting is joined by plain concatenation, so it has to end with a path
            // separator. A missing file yields an empty list.
            string packagesPath = Properties.Settings.Default.InstallerDataDirectoryExpanded + "packages.xml";
            List<StorePackage> ret = new List<StorePackage>();

            // Telepített kliens oldali packages.xml beolvasása
            if (System.IO.File.Exists(packagesPath))
            {
                ret.AddRange(Database.ClientXmlToClientPackageXml(packagesPath));
            }

            // Telepített packages átalakítása StorePackages-zzá
            List<StorePackage> installedPackagesInStore = new List<StorePackage>();
            // Keeps one entry per SoftwareId, the one with the highest Version. For example, B
            // 3.1, B 3.0 keeps 3.1. With equal versions the earlier entry stays, and a replaced
            // entry moves to the end of the list.
            while (ret.Count > 0)
            {
                StorePackage package = ret.First();
                ret.Remove(package);

                StorePackage p = installedPackagesInStore.FirstOrDefault(p2 => p2.SoftwareId == package.SoftwareId);
                if (p == null)
                {
                    installedPackagesInStore.Add(package);
                }
                else
                {
                    if (package.Version > p.Version)
                    {
                        installedPackagesInStore.Remove(p);
                        installedPackagesInStore.Add(package);
                    }
                }
            }
            return installedPackagesInStore;
        }

        /// <summary>
        /// Elérhető package-ek lekérdezése (verziófronttal).
        /// </summary>
        /// <returns></returns>
        private List<StorePackage> GetAvailablePackages()
        {
            string customerId = Utils.GetCustomerId();
            string serverURL = Properties.Settings.Default.UpdaterServerURL;

            List<StorePackage> availablePackages = new List<StorePackage>();

            WebClient webClient=new WebClient();
            // Both credential parts are decrypted from the settings for each call.
            webClient.Credentials=new NetworkCredential(Extensions.Decrypt(Properties.Settings.Default.ToolboxServerUser),Extensions.Decrypt(Properties.Settings.Default.ToolboxServerPassword));
            string address;
            // The customer-specific list is downloaded only when a CustomerId is set. Its URL is
            // the server URL followed directly by the ID and ".xml".
            if (!string.IsNullOrWhiteSpace(customerId))
            {
                address = serverURL + customerId + ".xml";
                try
                {
                    byte[] data = webClient.DownloadData(address);
                    string ret = Encoding.UTF8.GetString(data);
                    List<StorePackage> addablePackages = Database.ClientXmlToStorePackageXmlFromString(ret);
                    availablePackages.AddRange(addablePackages);
                }
                catch (Exception ex)
                {
                    Diag.Log.WriteWarning(0, "Hiba a fájl (" + address + ") letöltése közben: " + ex.ToString(), false);
                    // After a failed customer download the list is empty, and the public list is
                    // still tried.
                    availablePackages = new List<StorePackage>();
                }
            }
            address = serverURL + "public.xml";
            try
            {
                byte[] data = webClient.DownloadData(address);
                string ret = Encoding.UTF8.GetString(data);
                List<StorePackage> addablePackages = Database.ClientXmlToStorePackageXmlFromString(ret);
                // Customer entries take precedence. A public package is added only when no entry
                // with its SoftwareId exists, so customer A 2.0 plus public A 1.0 and B 1.0 gives
                // A 2.0 and B 1.0.
                foreach (StorePackage package in addablePackages)
                {
                    if (availablePackages.FirstOrDefault(p => p.SoftwareId == package.SoftwareId) == null)
                    {
                        availablePackages.Add(package);
                    }
                }
            }
            catch (Exception ex)
            {
                Diag.Log.WriteWarning(0, "Hiba a fájl (" + address + ") letöltése közben: " + ex.ToString(), false);
                // A public.xml failure empties the whole result, including packages already taken
                // from the customer file.
                availablePackages = new List<StorePackage>();
            }
            return availablePackages;
        }

        /// <summary>
        /// Telepíthető package-ek lekérdezése.
        /// </summary>
        /// <returns></returns>
        public List<StorePackage> GetInstallablePackages()
        {
            List<StorePackage> installablePackages = new List<StorePackage>();

            // Each call downloads both server lists and rereads packages.xml. Nothing is cached.
            List<StorePackage> availablePackages = GetAvailablePackages();

            List<StorePackage> installedPackages = GetInstalledPackages();

            foreach (StorePackage availablePackage in availablePackages)
            {
                // Only server packages whose SoftwareId has no installed entry are returned.
                if (installedPackages.FirstOrDefault(p => p.SoftwareId == availablePackage.SoftwareId) == null)
                {
                    installablePackages.Add(availablePackage);
                }
            }

            return installablePackages;
        }

        /// <summary>
        /// Eltávolítható package-ek lekérdezése.
        /// </summary>
        /// <returns></returns>
        public List<StorePackage> GetUninstallablePackages()
        {
            return GetInstalledPackages();
        }

        /// <summary>
        /// Frissíthető package-ek lekérdezése.
        /// </summary>
        /// <returns></returns>
        public List<StorePackage> GetUpdateablePackages(bool argOnlyNewer)
        {
            List<StorePackage> updateablePackages = new List<StorePackage>();


            List<StorePackage> availablePackages = GetAvailablePackages();

            List<StorePackage> installedPackages = GetInstalledPackages();

            foreach (StorePackage availablePackage in availablePackages)
            {
                StorePackage installedPackage = installedPackages.FirstOrDefault(p => p.SoftwareId == availablePackage.SoftwareId);

                if (installedPackage != null)
                {
                    if (argOnlyNewer)
                    {
                        if ((installedPackage.Version.Major > 0 || installedPackage.Version.Minor > 0 || installedPackage.Version.Revision > 0) && installedPackage.Version < availablePackage.Version)
                        {
                            updateablePackages.Add(availablePackage);
                        }
                    }
                    else
                    {
                        // Without argOnlyNewer, any installed package that has a server entry is
                        // listed, even at the same version.
                        if (installedPackage.Version.Major > 0 || installedPackage.Version.Minor > 0 || installedPackage.Version.Revision > 0)
                        {
                            updateablePackages.Add(availablePackage);
                        }
                    }
                }
            }

            return updateablePackages;
        }

        /// <summary>
        /// Javítható package-ek lekérdezése.
        /// </summary>
        /// <returns></returns>
        public List<StorePackage> GetRepairablePackages()
        {
            // Every installed package counts as repairable.
            return GetUninstallablePackages();
        }

        /// <summary>
        /// Visszaadja a következő automatikus ellenőrzés dátumát és idejét
        /// </summary>
        /// <returns></returns>
        public DateTime GetNextUpdateDateTime()
        {
            return nextUpdateDateTime;
        }

        /// <summary>
        /// Beállítja a következő automatikus ellenőrzés dátumát és idejét
        /// </summary>
        /// <param name="argDateTime"></param>
        public void SetNextUpdateDateTime(DateTime argDateTime)
        {
            nextUpdateDateTime = argDateTime;
        }

        /// <summary>
        /// Telepítés indítása. A megadott package-et telepíti. Visszatérési értéke azonosítja a telepítési folyamatot.
        /// </summary>
        /// <param name="argPackage"></param>
        /// <returns></returns>
        public Guid StartInstall(StorePackage argPackage)
        {
            return StartWorkerThread(WorkerThread.Modes.Install, argPackage);
        }

        /// <summary>
        /// Megszakítja a telepítést.
        /// </summary>
        /// <param name="argUpdateId"></param>
        public void StopInstall(Guid argUpdateId)
        {
            lock (workerThreads)
            {
                // An unknown ID is ignored. Removing the entry after Stop means the job no longer
                // counts for IsWorkInProgress.
                if (workerThreads.ContainsKey(argUpdateId))
                {
                    workerThreads[argUpdateId].Stop();
                    workerThreads.Remove(argUpdateId);
                }
            }
        }

        /// <summary>
        /// Eltávolítás indítása. A megadott package-et távolítja el. Visszatérési értéke azonosítja az eltávolítási folyamatot.
        /// </summary>
        /// <param name="argPackage"></param>
        /// <returns></returns>
        public Guid StartUninstall(StorePackage argPackage)
        {
            return StartWorkerThread(WorkerThread.Modes.Uninstall, argPackage);
        }

        /// <summary>
        /// Megszakítja az eltávolítást.
        /// </summary>
        /// <param name="argUpdateId"></param>
        public void StopUninstall(Guid argUpdateId)
        {
            lock (workerThreads)
            {
                // An unknown ID is ignored, as in StopInstall.
                if (workerThreads.ContainsKey(argUpdateId))
                {
                    workerThreads[argUpdateId].Stop();
                    workerThreads.Remove(argUpdateId);
                }
            }
        }

        /// <summary>
        /// Frissítés indítása. A megadott package-et frissíti. Visszatérési értéke azonosítja a frissítési folyamatot.
        /// </summary>
        /// <param name="argPackage"></param>
        /// <returns></returns>
        public Guid StartUpdate(StorePackage argPackage)
        {
            return StartWorkerThread(WorkerThread.Modes.Update, argPackage);
        }

        /// <summary>
        /// Megszakítja a frissítést.
        /// </summary>
        /// <param name="argUpdateId"></param>
        public void StopUpdate(Guid argUpdateId)
        {
            lock (workerThreads)
            {
                // An unknown ID is ignored, as in StopInstall.
                if (workerThreads.ContainsKey(argUpdateId))
                {
                    workerThreads[argUpdateId].Stop();
                    workerThreads.Remove(argUpdateId);
                }
            }
        }

        /// <summary>
        /// Javítás indítása. A megadott package-et javítja. Visszatérési értéke azonosítja a javítási folyamatot.
        /// </summary>
        /// <param name="argPackage"></param>
        /// <returns></returns>
        public Guid StartRepair(StorePackage argPackage)
        {
            return StartWorkerThread(WorkerThread.Modes.Repair, argPackage);
        }

        /// <summary>
        /// Megszakítja a javítást.
        /// </summary>
        /// <param name="argRepairId"></param>
        public void StopRepair(Guid argRepairId)
        {
            lock (workerThreads)
            {
                // An unknown ID is ignored, as in StopInstall.
                if (workerThreads.ContainsKey(argRepairId))
                {
                    workerThreads[argRepairId].Stop();
                    workerThreads.Remove(argRepairId);
                }
            }
        }

        /// <summary>
        /// Létrehozza a worker threadet, futás közben hozzáadja a gyűjteményhez, majd elindítja.
        /// </summary>
        /// <param name="argMode"></param>
        /// <param name="argPackage"></param>
        /// <returns>A létrehozott thread GUID-je.</returns>
        private Guid StartWorkerThread(WorkerThread.Modes argMode, StorePackage argPackage)
        {
            WorkerThread workerThread;

            // Unlike Controller, no exclusivity or same-SoftwareId check is made, so any number of
            // jobs can be registered at once, including two for the same package.
            lock (workerThreads)
            {
                workerThread = new WorkerThread(argMode, argPackage);
                // Registered before Start, so IsWorkInProgress already counts the job while it
                // starts up. Start itself runs outside the lock.
                workerThreads.Add(workerThread.ID, workerThread);
            }

            workerThread.Start();

            return workerThread.ID;
        }

        /// <summary>
        /// Törli a worker threadek gyűjteményéből a megadott GUID bejegyzését
        /// </summary>
        /// <param name="argId"></param>
        public void RemoveWorkerThread(Guid argId)
        {
            lock (workerThreads)
            {
                // Dictionary.Remove on a missing key returns false without throwing.
                workerThreads.Remove(argId);
            }
        }

        /// <summary>
        /// Hozzáad egy reportot a gyűjteményhez.
        /// </summary>
        /// <param name="argReport"></param>
        public void AddReport(Report argReport)
        {
            lock (reports)
            {
                // Dictionary.Add throws ArgumentException when a report with the same Guid is
                // already stored.
                reports.Add(argReport.Guid, argReport);
            }
        }

        /// <summary>
        /// Törli a gyűjteményből a megadott GUID bejegyzését
        /// </summary>
        /// <param name="argReportGuid"></param>
        public void RemoveReport(Guid argReportGuid)
        {
            lock (reports)
            {
                // A missing Guid is ignored.
                reports.Remove(argReportGuid);
            }
        }

        /// <summary>
        /// Visszaadja, hogy van-e folyamatban telepítés/frissítés/eltávolítás/javítás.
        /// </summary>
        /// <returns></returns>
        public bool IsWorkInProgress()
        {
            bool ret;
            lock (workerThreads)
            {
                ret = (workerThreads.Count > 0);
            }
            return ret;
        }

        /// <summary>
        /// Visszaadja a verzióinformációkat egy dictionary-be csomagolva.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetVersionInfos()
        {

	        // Copying under the same lock that clears the dictionary means each stored entry goes
	        // to one caller. A second call with nothing added in between returns an empty
	        // dictionary.
	        Dictionary<string, string> versionInfosCopy = new Dictionary<string, string>();

	        lock (versionInfos)
	        {
		        foreach (string key in versionInfos.Keys)
		        {
			        versionInfosCopy.Add(key, versionInfos[key]);
		        }
                // Ha lekérdeztük, akkor felejtünk
                versionInfos.Clear();
	        }

	        return versionInfosCopy;
        }

        /// <summary>
        /// Hozzáad egy verziófrontot a gyűjteményhez.
        /// </summary>
        /// <param name="argKey"></param>
        /// <param name="argVersionInfo"></param>
        public void AddVersionInfo(string argKey, string argVersionInfo)
        {
            lock (versionInfos)
            {
                // An existing key is overwritten: the last value added wins until GetVersionInfos
                // drains the dictionary.
                if(versionInfos.ContainsKey(argKey)){
                    versionInfos.Remove(argKey);
                }
                versionInfos.Add(argKey, argVersionInfo);
            }
        }
    }
}
