/*
 * Runs one install, uninstall or update job for a store package and records each step as a row in
 * a Report that the Controller also holds. OnRun picks the mode. Install and update download the
 * package zip from the updater server, unpack it under the installer data directory and
 * deserialize install.xml or update.xml into a Script. They then add a report row per command, set
 * up environment variables, run the commands in order and record the package in packages.xml.
 * Uninstall skips download and unpacking and runs a stored uninstall_<SoftwareId>.xml instead.
 * Each step helper returns true on failure after marking the current row and the report Failed,
 * and the caller then stops; packages.xml is guarded by one static lock shared by all workers, and
 * the Controller's collections are locked around each access.
 */
using GalbeMex;
using Ionic.Zip;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Net;
using GalbeMex.Diag;
using GalbeMex.Toolbox.Service.Properties;
using GalbeMex.Toolbox.Installer;


namespace GalbeMex.Toolbox.Service.Installer
{
    /// <summary>
    /// Each instance handles one package in one mode; its fields carry state from one step helper
    /// to the next, so the helpers must run in the order DoInstall, DoUninstall and DoUpdate call
    /// them.
    /// </summary>
    public class WorkerThread : Thread
    {
        /// <summary>
        /// Next ID to hand out; the constructor post-increments it, so the first worker gets 0 and
        /// each later one the next integer.
        /// </summary>
        private static int lastId = 0;

        /// <summary>
        /// Chooses which of DoInstall, DoUninstall or DoUpdate OnRun runs.
        /// </summary>
        public enum Modes
        {
            Install,
            Uninstall,
            Update
        }

        private static object packagesFileLock = new object();
        /// <summary>
        /// Set once when the type is first used; the data directory setting is joined to the file
        /// name with no separator added.
        /// </summary>
        private static string packagesFileName = Settings.Default.InstallerDataDirectoryExpanded + "packages.xml";

        private WorkerThread.Modes mode;
        /// <summary>
        /// Name/value pairs handed to every command's Do call; filled by SetupEnvironment, where a
        /// later set of the same key overwrites an earlier one.
        /// </summary>
        private Dictionary<string, string> environmentVariables = new Dictionary<string, string>();
        /// <summary>
        /// Row the current step writes to; the helpers, both progress handlers and the final block
        /// of OnRun all act on whichever row was assigned last.
        /// </summary>
        private Report.Row reportRow;
        /// <summary>
        /// Checked after each command in ExecuteCommands; when true, the remaining commands are
        /// skipped.
        /// </summary>
        private bool stopSignal;
        /// <summary>
        /// Handshake between webClient_DownloadFileCompleted and the polling loop in
        /// DownloadPackage; both are reset before each download.
        /// </summary>
        private bool downloadCompleted;
        private Exception downloadError;
        /// <summary>
        /// Local path of the downloaded zip; only DownloadPackage sets it, so it stays null in
        /// uninstall mode.
        /// </summary>
        private string packageFileName;
        /// <summary>
        /// Extraction folder and its files subfolder, set by UnpackPackage; both stay null in
        /// uninstall mode.
        /// </summary>
        private string packageDirectory;
        private string packageFilesDirectory;
        /// <summary>
        /// Commands deserialized by ReadScript; PrepareReport and ExecuteCommands need it set
        /// first.
        /// </summary>
        private Script script;

        public int ID { get; set; }
        public readonly Toolbox.Database.StorePackage package;
        public readonly string PackageName;
        public readonly Report Report;

        /// <summary>
        /// Registers the report in Controller.reports under the new ID right away, so it can be
        /// looked up before OnRun starts; the title is group, software name, a dash and the
        /// version.
        /// </summary>
        public WorkerThread(WorkerThread.Modes argMode, Database.StorePackage argPackage)
        {
            mode = argMode;
            ID = lastId++;
            package = argPackage;

            PackageName = argPackage.Name;
            Report = new Report(argPackage.GroupName + " " + argPackage.SoftwareName + " - " + argPackage.Version);
            lock (Controller.reports)
            {
                Controller.reports.Add(ID, Report);
            }
        }

        /// <summary>
        /// Downloads PackageName from the updater server into the data directory, creating the
        /// directory if needed, and blocks until the transfer ends. Returns false on success; on
        /// any exception, whether thrown when starting the transfer or rethrown from the completion
        /// event, it marks the row and report Failed, sends the report and returns true.
        /// </summary>
        private bool DownloadPackage()
        {
            // könyvtár létrehozása ha nem létezik
            if (!Directory.Exists(Settings.Default.InstallerDataDirectoryExpanded))
            {
                Directory.CreateDirectory(Settings.Default.InstallerDataDirectoryExpanded);
            }

            this.packageFileName = Settings.Default.InstallerDataDirectoryExpanded + this.PackageName;
            // Both the URL and the local path append PackageName directly to the settings values.
            var path = Settings.Default.UpdaterServerURL + this.PackageName;

            downloadCompleted = false;
            downloadError = null;

            WebClient webClient = new WebClient();
            // Credentials are the two stored settings passed through Extensions.Decrypt.
            webClient.Credentials = new NetworkCredential(Extensions.Decrypt(Settings.Default.ToolboxServerUser), Extensions.Decrypt(Settings.Default.ToolboxServerPassword));
            webClient.DownloadProgressChanged += webClient_DownloadProgressChanged;
            webClient.DownloadFileCompleted += webClient_DownloadFileCompleted;
            try
            {
                webClient.DownloadFileAsync(new Uri(path), this.packageFileName);
                // The async transfer completes on another thread; this loop checks the flag every
                // 100 ms, keeping this worker blocked until the completion handler sets it.
                while (downloadCompleted == false)
                {
                    System.Threading.Thread.Sleep(100);
                }
                // A failed download (no server, 404, bad credentials) ends here, not in the unpacking.
                if (downloadError != null)
                {
                    throw downloadError;
                }
            }
            catch (Exception e)
            {
                reportRow.AddMessage("Hiba: " + e.ToString());
                reportRow.Ended = DateTime.Now;
                reportRow.Status = Report.Row.StatusEnum.Failed;
                Report.Status = Report.StatusEnum.Failed;

                SendReport();
                // Returning true tells the caller to stop; OnRun sends the report once more at its
                // end.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Extracts the downloaded zip into a folder named after PackageName without its extension;
        /// for "pkg.zip" that is &lt;data&gt;pkg\, and commands later read from
        /// &lt;data&gt;pkg\files\. Returns true on failure, like DownloadPackage.
        /// </summary>
        private bool UnpackPackage()
        {
            // könyvtár elkészítése
            packageDirectory = Settings.Default.InstallerDataDirectoryExpanded + Path.GetFileNameWithoutExtension(this.PackageName) + "\\";
            packageFilesDirectory = this.packageDirectory + "files\\";
            // A folder left from an earlier run is removed first so no stale files mix in; errors
            // here are ignored and extraction goes ahead regardless.
            try
            {
                if (Directory.Exists(this.packageDirectory))
                    Directory.Delete(this.packageDirectory, true);
                Directory.CreateDirectory(this.packageDirectory);
            }
            catch
            {
            }

            // tartalom kicsomagolása
            try
            {
                using (ZipFile zip = new ZipFile(this.packageFileName))
                {
                    // Each finished entry updates the current row's percent through
                    // zip_ExtractProgress.
                    zip.ExtractProgress += zip_ExtractProgress;
                    zip.ExtractAll(this.packageDirectory, ExtractExistingFileAction.OverwriteSilently);
                }
            }
            catch (Exception e)
            {
                reportRow.AddMessage("Hiba: " + e.ToString());
                reportRow.Status = Report.Row.StatusEnum.Failed;
                reportRow.Ended = DateTime.Now;
                Report.Status = Report.StatusEnum.Failed;

                SendReport();
                return true;
            }

            // zip törléses
            try
            {
                // The zip is not needed once extracted; a failed delete is ignored and does not
                // fail the step.
                File.Delete(this.packageFileName);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Loads argDirectory + argFileName into script; the two are joined directly, so
        /// argDirectory must end with a separator. Returns true, after marking the row and report
        /// Failed and sending the report, when the file is missing or will not deserialize.
        /// </summary>
        private bool ReadScript(string argFileName, string argDirectory)
        {
            var fileName = argDirectory + argFileName;

            // fájl ellenőrzése
            if (File.Exists(fileName) == false)
            {
                reportRow.AddMessage("Hiba: A " + argFileName + " fájl nem található a csomagban!");
                reportRow.Status = Report.Row.StatusEnum.Failed;
                reportRow.Ended = DateTime.Now;
                Report.Status = Report.StatusEnum.Failed;

                SendReport();
                return true;
            }

            // beolvasás
            try
            {
                var serializer = new XmlSerializer(typeof(Script));
                // Text replaces map the file onto the Script schema: the Descriptor root becomes
                // Script, and the quoted values "CreateDirectory" and "CopyFile" become
                // "CreateDirectories" and "CopyFiles". They act on the whole text, so those quoted
                // words are changed wherever they appear.
                var text = File.ReadAllText(fileName).Replace("<Descriptor", "<Script").Replace("</Descriptor", "</Script");
                var command = text.Replace("\"CreateDirectory\"", "\"CreateDirectories\"").Replace("\"CopyFile\"", "\"CopyFiles\"");

                this.script = serializer.Deserialize(new StringReader(command)) as Script;
            }
            catch (Exception e)
            {
                reportRow.AddMessage("Hiba: " + e.ToString());
                reportRow.Status = Report.Row.StatusEnum.Failed;
                reportRow.Ended = DateTime.Now;
                Report.Status = Report.StatusEnum.Failed;

                SendReport();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds or refreshes (argRemove false) or removes (true) this package's entry in
        /// packages.xml, matched by SoftwareId. It acts only while the report is InProgress, so
        /// after a failed command it does nothing and returns false. On an exception it marks its
        /// own row and the report Failed and returns true without sending; OnRun sends. On success
        /// its row is left open for OnRun's final block to close.
        /// </summary>
        private bool UpdatePackagesXml(bool argRemove)
        {
            if (Report.Status == Report.StatusEnum.InProgress)
            {
                this.reportRow = new Report.Row(this.Report);
                this.Report.Rows.Add(this.reportRow);
                this.reportRow.Description = "A packages.xml fájl frissítése.";
                this.reportRow.Started = DateTime.Now;

                try
                {
                    // Same lock as SendReport, so no worker reads the file while another rewrites
                    // it.
                    lock (packagesFileLock)
                    {
                        var serializer = new XmlSerializer(typeof(List<Database.ClientPackage>));
                        List<Database.ClientPackage> packageList = null;
                        if (File.Exists(packagesFileName))
                        {
                            var text = File.ReadAllText(packagesFileName);
                            packageList = Database.ClientXmlToClientPackageXmlFromString(text);
                        }
                        else
                        {
                            packageList = new List<Database.ClientPackage>();
                        }

                        Database.RepairClientPackageList(packageList);

                        // Only the first entry with a matching SoftwareId is removed or updated; a
                        // second entry with the same id is left as it is.
                        var p = packageList.FirstOrDefault(item => item.SoftwareId == package.SoftwareId);
                        if (argRemove == true)
                        {
                            if (p != null)
                            {
                                packageList.Remove(p);
                            }
                        }
                        else
                        {
                            if (p == null)
                            {
                                p = new Database.ClientPackage();
                                packageList.Add(p);
                            }

                            p.SoftwareId = package.SoftwareId;
                            p.Version = package.Version;
                            p.Name = package.Name;
                            p.Type = package.Type;
                            p.Hidden = package.Hidden;
                            p.Exclusive = package.Exclusive;
                            p.SoftwareName = package.SoftwareName;
                            p.GroupName = package.GroupName;
                            // Installed is the time of this write, on update as well as on
                            // install.
                            p.Installed = DateTime.Now;
                        }

                        // File.Create truncates, so the whole list, with every other package's
                        // entry, is written back each time.
                        using (var fs = File.Create(packagesFileName))
                        {
                            serializer.Serialize(fs, packageList);
                        }
                    }
                }
                catch (Exception e)
                {
                    this.reportRow.AddMessage("Hiba: " + e.ToString());
                    this.reportRow.Ended = DateTime.Now;
                    this.reportRow.Status = Report.Row.StatusEnum.Failed;
                    this.Report.Status = Report.StatusEnum.Failed;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the unpacked folder and all its contents; any error is ignored.
        /// </summary>
        private void DeletePackageDirectory()
        {
            try
            {
                Directory.Delete(this.packageDirectory, true);
                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the script's commands in order, each given the files folder, the report and the
        /// environment dictionary. The first command whose returned row is Failed marks the whole
        /// report Failed and ends the loop, so later commands never run and UpdatePackagesXml then
        /// does nothing.
        /// </summary>
        private void ExecuteCommands()
        {
            foreach (var command in this.script.Commands)
            {
                var row = command.Do(this.packageFilesDirectory, this.Report, this.environmentVariables);
                if (row.Status == Report.Row.StatusEnum.Failed)
                {
                    this.Report.Status = Report.StatusEnum.Failed;
                    break;
                }
                if (this.stopSignal == true)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Same effect as assigning through the indexer: adds the key or overwrites its value.
        /// </summary>
        private void SetEnvironmentVariable(string argKey, string argValue)
        {
            if (this.environmentVariables.ContainsKey(argKey))
            {
                this.environmentVariables[argKey] = argValue;
            }
            else
            {
                this.environmentVariables.Add(argKey, argValue);
            }
        }

        /// <summary>
        /// Copies every value under the HKLM EnvironmentVariables key into both the process
        /// environment and the dictionary, with %...% references expanded against the current
        /// process environment, then adds the CS_ package entries to the dictionary only. A missing
        /// key is skipped; a value that fails is logged and the rest still load.
        /// </summary>
        private void SetupEnvironment()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GalbeMex\Toolbox\EnvironmentVariables");
            if (registryKey != null)
            {
                foreach (var name in registryKey.GetValueNames())
                {
                    try
                    {
                        // The process environment is shared by everything in the process, so
                        // values set here are visible to other workers too.
                        var value = Environment.ExpandEnvironmentVariables(registryKey.GetValue(name).ToString());
                        Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.Process);
                        this.SetEnvironmentVariable(name, value);
                    }
                    catch (Exception e)
                    {
                        Log.WriteError(@"Hiba a SOFTWARE\GalbeMex\Toolbox\EnvironmentVariables\" + name + @" kulcs feldolgozása közben: " + e.ToString(), false);
                    }
                }
            }
            // Set after the registry loop, so these win over registry values of the same name in
            // the dictionary. CS_PACKAGE_DIRECTORY and CS_PACKAGE_FILES_DIRECTORY both get the
            // files subfolder; in uninstall mode that value and CS_PACKAGE_FILE are null.
            this.SetEnvironmentVariable("CS_PACKAGE_NAME", this.PackageName);
            this.SetEnvironmentVariable("CS_PACKAGE_VERSION", this.package.Version.ToString());
            this.SetEnvironmentVariable("CS_PACKAGE_DIRECTORY", this.packageFilesDirectory);
            this.SetEnvironmentVariable("CS_PACKAGE_FILES_DIRECTORY", this.packageFilesDirectory);
            this.SetEnvironmentVariable("CS_PACKAGE_FILE", this.packageFileName);
        }

        /// <summary>
        /// Adds one row per command, with its Id and Description, before any command runs, so the
        /// report lists every planned step up front.
        /// </summary>
        private void PrepareReport()
        {
            foreach (var command in this.script.Commands)
            {
                this.Report.Rows.Add(new Report.Row(this.Report, command.Id, command.Description));
            }
        }

        /// <summary>
        /// Keeps the package's uninstall.xml in the data directory as
        /// uninstall_&lt;SoftwareId&gt;.xml, overwriting an earlier copy; SoftwareId 42 gives
        /// uninstall_42.xml. A copy error is not caught in this class.
        /// </summary>
        private void CopyUninstallScript()
        {
            var fileName = this.packageDirectory + "uninstall.xml";
            if (File.Exists(fileName) == true)
            {
                File.Copy(fileName, Settings.Default.InstallerDataDirectoryExpanded + "uninstall_" + package.SoftwareId + ".xml", true);
            }
        }

        /// <summary>
        /// Stores the version_info.html text in Controller.versionInfos under "GroupName
        /// SoftwareName", replacing any entry already there; the key has no version, so each
        /// software keeps only the latest text.
        /// </summary>
        private void CopyVersionInfo()
        {
            var fileName = this.packageDirectory + "version_info.html";
            if (File.Exists(fileName) == true)
            {
                var text = File.ReadAllText(fileName);
                lock (Controller.versionInfos)
                {
                    var key = package.GroupName + " " + package.SoftwareName;
                    if (Controller.versionInfos.ContainsKey(key))
                    {
                        Controller.versionInfos.Remove(key);
                    }

                    Controller.versionInfos.Add(key, text);
                }
            }
        }

        /// <summary>
        /// Serializes the Report to XML and sends it, with the computer GUID and the current
        /// packages.xml text, through the logging web service client. Any error is logged as a
        /// warning and swallowed, so a failed send never fails the job.
        /// </summary>
        private void SendReport()
        {
            try
            {
                using (var sw = new StringWriter())
                {
                    var serializer = new XmlSerializer(this.Report.GetType());
                    serializer.Serialize(sw, this.Report);
                    // Held so that reading packages.xml cannot interleave with UpdatePackagesXml
                    // rewriting it in another worker.
                    lock (packagesFileLock)
                    {
                        // Before the first install ends there is no packages.xml yet; the report still goes.
                        Log.GetWebServiceClient().WriteReport2(Utils.GetComputerGuidString(), sw.ToString(), File.Exists(packagesFileName) ? File.ReadAllText(packagesFileName) : "");
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteWarning(0, "Hiba a report elküldése közben: " + e.ToString(), false);
            }
        }

        /// <summary>
        /// Each stage opens a row and, on success, closes it at 100 percent; a helper that returns
        /// true has already marked it Failed, so the method just returns. uninstall.xml and
        /// version_info.html are copied out of the unpacked folder before DeletePackageDirectory
        /// removes it.
        /// </summary>
        private void DoInstall()
        {
            this.reportRow = new Report.Row(this.Report);
            this.Report.Rows.Add(this.reportRow);
            this.reportRow.Description = "Telepítő csomag letöltése.";
            this.reportRow.Started = DateTime.Now;
            if (this.DownloadPackage() == true)
            {
                return;
            }

            this.reportRow.Ended = DateTime.Now;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
            this.reportRow.Percent = 100f;

            this.reportRow = new Report.Row(this.Report);
            this.Report.Rows.Add(this.reportRow);
            this.reportRow.Description = "Telepítő csomag kibontása.";
            this.reportRow.Started = DateTime.Now;
            if (this.UnpackPackage() == true)
            {
                return;
            }

            this.reportRow.Ended = DateTime.Now;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
            this.reportRow.Percent = 100f;

            var fileName = "install.xml";
            this.reportRow = new Report.Row(this.Report);
            this.Report.Rows.Add(this.reportRow);
            this.reportRow.Description = "Az " + fileName + " fájl feldolgozása.";
            this.reportRow.Started = DateTime.Now;
            if (this.ReadScript(fileName, this.packageDirectory) == true)
            {
                return;
            }

            this.reportRow.Ended = DateTime.Now;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
            this.reportRow.Percent = 100f;

            this.PrepareReport();
            this.SetupEnvironment();
            this.ExecuteCommands();
            // Also reached after a failed command; UpdatePackagesXml then does nothing and returns
            // false, and the steps below still run.
            if (this.UpdatePackagesXml(false) == true)
            {
                return;
            }
            this.CopyUninstallScript();
            this.CopyVersionInfo();
            this.DeletePackageDirectory();
        }

        /// <summary>
        /// Needs no download: it reads the stored script from the Installer folder under
        /// %programfiles%, so the package file and folder fields stay null. The result of
        /// UpdatePackagesXml goes unchecked because nothing follows it.
        /// </summary>
        private void DoUninstall()
        {
            var fileName = "uninstall_" + package.SoftwareId + ".xml";
            this.reportRow = new Report.Row(this.Report);
            this.Report.Rows.Add(this.reportRow);
            this.reportRow.Description = "Az " + fileName + " fájl feldolgozása.";
            this.reportRow.Started = DateTime.Now;
            if (this.ReadScript(fileName, Environment.ExpandEnvironmentVariables(@"%programfiles%\GalbeMex\Toolbox\Installer\")) == true)
            {
                return;
            }

            this.reportRow.Ended = DateTime.Now;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
            this.reportRow.Percent = 100f;

            this.PrepareReport();
            this.SetupEnvironment();
            this.ExecuteCommands();
            this.UpdatePackagesXml(true);
        }

        /// <summary>
        /// Same stages as DoInstall, with update.xml as the script and its own row descriptions.
        /// </summary>
        private void DoUpdate()
        {
            this.reportRow = new Report.Row(this.Report);
            this.Report.Rows.Add(this.reportRow);
            this.reportRow.Description = "Frissítő csomag letöltése.";
            this.reportRow.Started = DateTime.Now;
            if (this.DownloadPackage() == true)
            {
                return;
            }

            this.reportRow.Ended = DateTime.Now;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
            this.reportRow.Percent = 100f;

            this.reportRow = new Report.Row(this.Report);
            this.Report.Rows.Add(this.reportRow);
            this.reportRow.Description = "Frissítő csomag kibontása.";
            this.reportRow.Started = DateTime.Now;
            if (this.UnpackPackage() == true)
            {
                return;
            }

            this.reportRow.Ended = DateTime.Now;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
            this.reportRow.Percent = 100f;

            var fileName = "update.xml";
            this.reportRow = new Report.Row(this.Report);
            this.Report.Rows.Add(this.reportRow);
            this.reportRow.Description = "Az " + fileName + " fájl feldolgozása.";
            this.reportRow.Started = DateTime.Now;
            if (this.ReadScript(fileName, this.packageDirectory) == true)
            {
                return;
            }

            this.reportRow.Ended = DateTime.Now;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
            this.reportRow.Percent = 100f;

            this.PrepareReport();
            this.SetupEnvironment();
            this.ExecuteCommands();
            if (this.UpdatePackagesXml(false))
            {
                return;
            }
            this.CopyUninstallScript();
            this.CopyVersionInfo();
            this.DeletePackageDirectory();
        }

        /// <summary>
        /// Sets the current row to the share of entries done; 3 of 12 entries gives 100 * 3 / 12 =
        /// 25.
        /// </summary>
        void zip_ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Extracting_AfterExtractEntry)
            {
                this.reportRow.Percent = (float)(100f * e.EntriesExtracted / e.EntriesTotal);
            }
        }

        /// <summary>
        /// Runs however the transfer ends; the error, if any, is stored before the flag is raised,
        /// so the polling loop sees both.
        /// </summary>
        private void webClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            downloadError = e.Error;
            downloadCompleted = true;
        }

        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // During DownloadPackage the current row is the download row, so this shows transfer
            // progress there.
            this.reportRow.Percent = (float)e.ProgressPercentage;
        }

        /// <summary>
        /// Drives the job: marks the report InProgress, which UpdatePackagesXml checks, runs the
        /// mode's method, closes the last open row, sends the final report and removes this worker
        /// from Controller.workerThreads.
        /// </summary>
        protected override void OnRun()
        {
            Report.Status = Report.StatusEnum.InProgress;
            switch (this.mode)
            {
                case WorkerThread.Modes.Install:
                    {
                        this.DoInstall();
                        break;
                    }
                case WorkerThread.Modes.Uninstall:
                    {
                        this.DoUninstall();
                        break;
                    }
                case WorkerThread.Modes.Update:
                    {
                        this.DoUpdate();
                        break;
                    }
            }
            // A row that failed keeps its status, percent and end time.
            if (this.reportRow.Status != Report.Row.StatusEnum.Failed)
            {
                this.reportRow.Ended = DateTime.Now;
                this.reportRow.Status = Report.Row.StatusEnum.Finished;
                this.reportRow.Percent = 100f;
            }
            // A Failed status set by any step is kept; only a job still InProgress becomes
            // Finished.
            if (this.Report.Status == Report.StatusEnum.InProgress)
            {
                this.Report.Status = Report.StatusEnum.Finished;
            }

            SendReport();
            lock (Controller.workerThreads)
            {
                Controller.workerThreads.Remove(this.ID);
            }
        }
    }
}
