/*
 * Runs one install, uninstall, update or repair of a store package on its own thread and reports
 * each step to the remoting server. For the download modes, OnRun's mode method downloads the zip,
 * unpacks it and reads the mode's XML script. Every mode then sets up environment variables,
 * pre-creates one report row per command and runs the commands in order. Afterwards it records the
 * package in packages.xml, or removes it on uninstall. The current step lives in reportRow, and
 * each helper returns true on failure after marking that row and the report as Error. packages.xml
 * is read and written under one static lock shared by all workers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using GalbeMex.Diag;
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox.Service.Installer {
	internal class WorkerThread : GalbeMex.Thread {
		/// <summary>
		/// Static, so every worker in the process shares it; UpdatePackagesXml and SendReport take
		/// it before touching packages.xml.
		/// </summary>
		private static Object packagesFileLock = new Object();
		/// <summary>
		/// Plain concatenation: no separator is inserted between the directory setting and the file
		/// name.
		/// </summary>
		private static string packagesFileName = Properties.Settings.Default.InstallerDataDirectoryExpanded + "packages.xml";

		/// <summary>
		/// Chooses which Do method OnRun runs.
		/// </summary>
		public enum Modes {
			Install,
			Uninstall,
			Update,
			Repair
		}

		/// <summary>
		/// Filled by SetupEnvironment and handed to every command in ExecuteCommands; keys are
		/// unique, with later values replacing earlier ones.
		/// </summary>
		private Dictionary<string, string> environmentVariables = new Dictionary<string, string>();
		/// <summary>
		/// Each worker builds its own instance, but by RemotingServer's constructor only the first
		/// instance in the process opens the static service host.
		/// </summary>
		private RemotingServer installerRemotingServer = new RemotingServer();

		/// <summary>
		/// OnRun passes this to the remoting server to deregister the worker when it ends.
		/// </summary>
		public readonly Guid ID;
		private Modes mode;
		public readonly StorePackage package;
		public readonly string PackageName;
		public readonly Report report;
		/// <summary>
		/// The step now running; the progress handlers, the error paths and OnRun's final close-out
		/// all write to whichever row this points at.
		/// </summary>
		private Report.Row reportRow;
		/// <summary>
		/// Set by webClient_DownloadFileCompleted and polled by DownloadPackage, which rethrows
		/// downloadError when it is not null.
		/// </summary>
		private bool downloadCompleted;
		private Exception downloadError;
		private string packageFileName;
		private string packageDirectory;
		private string packageFilesDirectory;
		private Script script;
		/// <summary>
		/// Left at default(DateTime), whose Year is 1, until the first publish; PublishReportChange
		/// treats that as never published.
		/// </summary>
		private DateTime lastReportPublish;

		/// <summary>
		/// The report name is built as group, software and version, e.g. "Tools Editor - 3", and
		/// the report is registered before the thread runs so clients can see it at once.
		/// </summary>
		public WorkerThread(Modes argMode, GalbeMex.Toolbox.Database.StorePackage argPackage) {
			ID = Guid.NewGuid();
			this.mode = argMode;
			package = argPackage;
			PackageName = argPackage.Name;
			report = new Report();
			report.Name = argPackage.GroupName + " " + argPackage.SoftwareName + " - " + argPackage.Version;
			installerRemotingServer.AddReport(report);
		}

		public void PublishReportChange(bool argForce) {
			// Throttles non-forced updates to one per second: calls at 0.0 s, 0.4 s and 1.2 s
			// publish the first (Year 1), skip the second and publish the third (1.2 > 1).
			if (argForce || lastReportPublish.Year == 1 || (DateTime.Now - lastReportPublish).TotalSeconds > 1) {
				lastReportPublish = DateTime.Now;
				installerRemotingServer.PublishReportChange(report);
				// The finished or failed report is sent only by a publish that passes the
				// throttle, which is why the end of every run publishes with argForce true.
				if (report.Status == Report.StatusEnum.Error || report.Status == Report.StatusEnum.Finished)
					SendReport();
			}
		}

		/// <summary>
		/// Downloads the package zip to the data directory; returns true on failure, false on
		/// success, the convention shared by the other step helpers.
		/// </summary>
		private bool DownloadPackage() {
			// WebClient writes straight to packageFileName, so the directory has to exist first.
			if (!Directory.Exists(Properties.Settings.Default.InstallerDataDirectoryExpanded))
				Directory.CreateDirectory(Properties.Settings.Default.InstallerDataDirectoryExpanded);

			packageFileName = Properties.Settings.Default.InstallerDataDirectoryExpanded + PackageName;
			// Server URL and package name are concatenated as they are, with no separator added.
			string url = Properties.Settings.Default.UpdaterServerURL + PackageName;

			downloadCompleted = false;
			downloadError = null;
			WebClient webClient = new WebClient();
			webClient.Credentials = new NetworkCredential(Properties.Settings.Default.ToolboxServerUser.Decrypt(), Properties.Settings.Default.ToolboxServerPassword.Decrypt());
			webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
			webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);

			try {
				// The download runs asynchronously so the progress event can update reportRow;
				// this thread then polls every 100 ms until the completed handler sets the flag.
				webClient.DownloadFileAsync(new Uri(url), packageFileName);

				while (!downloadCompleted)
					System.Threading.Thread.Sleep(100);
				// A failed download (no server, 404, bad credentials) ends here, not in the unpacking.
				if (downloadError != null)
					throw downloadError;
			} catch (Exception ex) {
				// Invalid URLs, errors raised at start and rethrown download errors all close the
				// row as Error and force a publish, which also sends the report.
				reportRow.AddMessage("Hiba: " + ex.ToString());
				reportRow.Ended = DateTime.Now;
				reportRow.Status = Report.Row.StatusEnum.Error;
				report.Status = Report.StatusEnum.Error;
				PublishReportChange(true);
				return true;
			}
			return false;
		}

		private bool UnpackPackage() {
			// For a package named "tool_1.2.zip" this gives "tool_1.2\" under the data directory,
			// and the script's files are expected in "tool_1.2\files\".
			packageDirectory = Properties.Settings.Default.InstallerDataDirectoryExpanded + Path.GetFileNameWithoutExtension(PackageName) + "\\";
			packageFilesDirectory = packageDirectory + "files\\";

			try {
				// Clears leftovers from an earlier run; failures here are ignored, and extraction
				// below overwrites any remaining files.
				if (Directory.Exists(packageDirectory))
					Directory.Delete(packageDirectory, true);
				Directory.CreateDirectory(packageDirectory);
			} catch {
			}

			try {
				using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(packageFileName)) {
					zip.ExtractProgress += new EventHandler<Ionic.Zip.ExtractProgressEventArgs>(zip_ExtractProgress);
					// Each extracted entry raises zip_ExtractProgress, which moves the row's
					// percent.
					zip.ExtractAll(packageDirectory, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
				}
			} catch (Exception ex) {
				reportRow.AddMessage("Hiba: " + ex.ToString());
				reportRow.Status = Report.Row.StatusEnum.Error;
				reportRow.Ended = DateTime.Now;
				report.Status = Report.StatusEnum.Error;
				PublishReportChange(true);
				return true;
			}

			try {
				// The zip is removed only after a successful extraction; failing to delete it does
				// not fail the step.
				File.Delete(packageFileName);
			} catch {
			}
			return false;
		}

		/// <summary>
		/// Reads argDirectory + argFileName into script; a missing file or a parse error marks the
		/// row and report as Error and returns true.
		/// </summary>
		private bool ReadScript(string argFileName, string argDirectory) {
			string packageDescriptorFile = argDirectory + argFileName;
			if (!File.Exists(packageDescriptorFile)) {
				reportRow.AddMessage("Hiba: A " + argFileName + " fájl nem található a csomagban!");
				reportRow.Status = Report.Row.StatusEnum.Error;
				reportRow.Ended = DateTime.Now;
				report.Status = Report.StatusEnum.Error;
				PublishReportChange(true);
				return true;
			}

			try {
				XmlSerializer serializer = new XmlSerializer(typeof(Script));
				// Maps a Descriptor root element and the singular CreateDirectory/CopyFile values
				// onto the names the Script type is read with, so both spellings load.
				string xmlString = File.ReadAllText(packageDescriptorFile)
					.Replace("<Descriptor", "<Script")
					.Replace("</Descriptor", "</Script")
					.Replace("\"CreateDirectory\"", "\"CreateDirectories\"")
					.Replace("\"CopyFile\"", "\"CopyFiles\"")
				;
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// With DTDs prohibited and no resolver, a script containing a DTD throws and lands
				// in the error branch below.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				readerSettings.XmlResolver = null;
				using (XmlReader xmlReader = XmlReader.Create(new StringReader(xmlString), readerSettings)) {
					script = serializer.Deserialize(xmlReader) as Script;
				}
			} catch (Exception ex) {
				reportRow.AddMessage("Hiba: " + ex.ToString());
				reportRow.Status = Report.Row.StatusEnum.Error;
				reportRow.Ended = DateTime.Now;
				report.Status = Report.StatusEnum.Error;
				PublishReportChange(true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds, updates or (argRemove) removes this package's entry in packages.xml. It runs only
		/// while the report is InProgress, so after a failed command it does nothing and returns
		/// false, and callers then carry on with their follow-up steps.
		/// </summary>
		private bool UpdatePackagesXml(bool argRemove) {
			if (report.Status == Report.StatusEnum.InProgress) {
				reportRow = new Report.Row();
				report.Rows.Add(reportRow);
				reportRow.Description = "A packages.xml fájl frissítése.";
				reportRow.Started = DateTime.Now;
				PublishReportChange(false);
				try {
					// The whole read-modify-write is held under the shared lock so two workers
					// cannot interleave and lose each other's entry.
					lock (packagesFileLock) {
						XmlSerializer packagesSerializer = new XmlSerializer(typeof(List<ClientPackage>));
						List<ClientPackage> packages;
						if (File.Exists(packagesFileName)) {
							string s = File.ReadAllText(packagesFileName);
							packages = ClientPackage.ClientXmlToClientPackageXmlFromString(s);
						} else
							packages = new List<ClientPackage>();
						ClientPackage.RepairClientPackageList(packages);
						// Entries are matched by SoftwareId only; the first match is updated or
						// removed.
						ClientPackage cp = packages.FirstOrDefault(p => p.SoftwareId == package.SoftwareId);
						if (argRemove) {
							if (cp != null)
								packages.Remove(cp);
						} else {
							if (cp == null) {
								cp = new ClientPackage();
								packages.Add(cp);
							}

							cp.SoftwareId = package.SoftwareId;
							cp.Version = package.Version;
							cp.Name = package.Name;
							cp.Type = package.Type;
							cp.Hidden = package.Hidden;
							cp.Exclusive = package.Exclusive;
							cp.SoftwareName = package.SoftwareName;
							cp.GroupName = package.GroupName;
							// Stamped on every add or update, including repair and update runs.
							cp.Installed = DateTime.Now;
						}
						// File.Create truncates the existing file before the full list is written
						// back.
						using (FileStream fs = File.Create(packagesFileName)) {
							packagesSerializer.Serialize(fs, packages);
						}
					}
				} catch (Exception ex) {
					reportRow.AddMessage("Hiba: " + ex.ToString());
					reportRow.Ended = DateTime.Now;
					reportRow.Status = Report.Row.StatusEnum.Error;
					report.Status = Report.StatusEnum.Error;
					PublishReportChange(true);
					return true;
				}
			}
			return false;
		}

		private void DeletePackageDirectory() {
			try {
				// Recursive delete; failures such as a file still in use are ignored.
				Directory.Delete(packageDirectory, true);
			} catch {
			}
		}

		private void ExecuteCommands() {
			// Commands run in script order; each returns its report row and gets a callback it can
			// use to publish progress.
			foreach (Command command in script.Commands) {
				Report.Row row = command.Do(packageFilesDirectory, this.report, this.environmentVariables, () => { this.PublishReportChange(false); });
				// The first failed command marks the whole report as Error and stops the loop;
				// later commands never run.
				if (row.Status == Report.Row.StatusEnum.Error) {
					report.Status = Report.StatusEnum.Error;
					PublishReportChange(true);
					break;
				} else {
					PublishReportChange(false);
					// Checked only after a successful command, so a stop request lets the running
					// command finish first.
					if (stopSignal)
						break;
				}
			}
		}

		private void SetEnvironmentVariable(string argKey, string argValue) {
			// Insert-or-overwrite, so setting a key twice does not throw the way Dictionary.Add
			// would.
			if (environmentVariables.ContainsKey(argKey))
				environmentVariables[argKey] = argValue;
			else
				environmentVariables.Add(argKey, argValue);
		}

		private void SetupEnvironment() {
			// Each value under this HKLM key becomes a process environment variable and a script
			// variable; a missing key just skips this part.
			Microsoft.Win32.RegistryKey rkEnv = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GalbeMex\Toolbox\EnvironmentVariables");
			if (rkEnv != null) {
				foreach (var name in rkEnv.GetValueNames()) {
					try {
						// %VAR% references inside a registry value are expanded first; a value
						// that fails is logged and skipped without stopping the others.
						var value = Environment.ExpandEnvironmentVariables(rkEnv.GetValue(name).ToString());
						Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.Process);
						SetEnvironmentVariable(name, value);
					} catch (Exception ex) {
						Log.WriteError(@"Hiba a SOFTWARE\GalbeMex\Toolbox\EnvironmentVariables\" + name + " kulcs feldolgozása közben: " + ex.ToString());
					}
				}
			}

			// Set after the registry loop so these values win over registry entries with the same
			// names. In uninstall mode nothing was downloaded or unpacked by this instance, so the
			// directory and file entries hold null.
			SetEnvironmentVariable("CS_PACKAGE_NAME", PackageName);
			SetEnvironmentVariable("CS_PACKAGE_VERSION", package.Version.ToString());
			SetEnvironmentVariable("CS_PACKAGE_DIRECTORY", packageFilesDirectory);
			SetEnvironmentVariable("CS_PACKAGE_FILES_DIRECTORY", packageFilesDirectory);
			SetEnvironmentVariable("CS_PACKAGE_FILE", packageFileName);
		}

		private void QueryParameters() {
			int c = script.Parameters.Count;
		}

		private void PrepareReport() {
			// Rows are created up front so clients see the whole plan before the first command
			// runs; the forced publish pushes it at once.
			foreach (Command command in script.Commands) {
				report.Rows.Add(new Report.Row(command.Id, command.Description));
			}
			PublishReportChange(true);
		}

		private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
			// Runs on the WebClient's callback thread; the error is stored before the flag so the
			// polling loop sees it once it wakes.
			downloadError = e.Error;
			downloadCompleted = true;
		}

		private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
			// Moves the download row's percent, subject to the one-second throttle.
			reportRow.Percent = e.ProgressPercentage;
			PublishReportChange(false);
		}

		private void CopyUninstallScript() {
			string uninstallFile = packageDirectory + "uninstall.xml";
			if (File.Exists(uninstallFile)) {
				// Kept as uninstall_<SoftwareId>.xml in the data directory with overwrite, so a
				// newer install or update replaces the previous copy.
				File.Copy(uninstallFile, Properties.Settings.Default.InstallerDataDirectoryExpanded + "uninstall_" + package.SoftwareId + ".xml", true);
			}
		}

		private void CopyVersionInfo() {
			string versionInfoFile = packageDirectory + "version_info.html";
			if (File.Exists(versionInfoFile)) {
				string s = File.ReadAllText(versionInfoFile);
				string caption = package.GroupName + " " + package.SoftwareName;
				// The HTML is handed to the remoting server under a caption made of group and
				// software name.
				installerRemotingServer.AddVersionInfo(caption, s);
			}
		}

		/// <summary>
		/// Serializes the report with its runtime type and sends it together with the current
		/// packages.xml text and the computer's GUID; any failure is only logged as a warning.
		/// </summary>
		private void SendReport() {
			try {
				StringWriter sw = new StringWriter();
				XmlSerializer serializer = new XmlSerializer(report.GetType());
				serializer.Serialize(sw, report);
				// Read under the same lock so the text sent is never a half-written packages.xml.
				lock (packagesFileLock) {
					// Before the first install ends there is no packages.xml yet; the report still goes.
					Log.GetWebServiceClient().WriteReport2(Utils.GetComputerGuidString(), sw.ToString(), File.Exists(packagesFileName) ? File.ReadAllText(packagesFileName) : "");
				}
			} catch (Exception ex) {
				Log.WriteWarning(0, "Hiba a report elküldése közben: " + ex.ToString());
			}
		}

		/// <summary>
		/// Download, unpack and read install.xml, each as its own report row that stops the run on
		/// failure, then run the script and record the package.
		/// </summary>
		private void DoInstall() {
			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Telepítő csomag letöltése.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (DownloadPackage())
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Telepítő csomag kibontása.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (UnpackPackage())
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			string fileName = "install.xml";
			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Az " + fileName + " fájl feldolgozása.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (ReadScript(fileName, packageDirectory))
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			//run
			SetupEnvironment();
			QueryParameters();
			PrepareReport();
			ExecuteCommands();
			// The uninstall script, version info and directory cleanup follow only when this
			// helper returns false, which includes the case where it was skipped after a failed
			// command.
			if (!UpdatePackagesXml(false)) {
				CopyUninstallScript();
				CopyVersionInfo();
				DeletePackageDirectory();
			}
			PublishReportChange(false);
		}

		/// <summary>
		/// Uninstall downloads nothing: it reads the uninstall script kept for this SoftwareId from
		/// the Installer directory under Program Files.
		/// </summary>
		private void DoUninstall() {
			string fileName = "uninstall_" + package.SoftwareId + ".xml";
			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Az " + fileName + " fájl feldolgozása.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (ReadScript(fileName, Environment.ExpandEnvironmentVariables(@"%programfiles%\GalbeMex\Toolbox\Installer\")))
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			//run
			SetupEnvironment();
			PrepareReport();
			ExecuteCommands();
			// Drops the package's entry from packages.xml, but only if no command failed.
			UpdatePackagesXml(true);
			PublishReportChange(true);
		}

		/// <summary>
		/// Same flow as DoInstall but runs update.xml.
		/// </summary>
		private void DoUpdate() {
			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Frissítő csomag letöltése.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (DownloadPackage())
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Frissítő csomag kibontása.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (UnpackPackage())
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			string fileName = "update.xml";
			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Az " + fileName + " fájl feldolgozása.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (ReadScript(fileName, packageDirectory))
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			//run
			SetupEnvironment();
			PrepareReport();
			ExecuteCommands();
			if (!UpdatePackagesXml(false)) {
				CopyUninstallScript();
				CopyVersionInfo();
				DeletePackageDirectory();
			}
			PublishReportChange(true);
		}

		/// <summary>
		/// Same flow as DoInstall but runs repair.xml; here the uninstall copy, version info and
		/// cleanup happen before packages.xml is updated and do not depend on its result.
		/// </summary>
		private void DoRepair() {
			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Javító csomag letöltése.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (DownloadPackage())
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "Javító csomag kibontása.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (UnpackPackage())
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			string fileName = "repair.xml";
			reportRow = new Report.Row();
			report.Rows.Add(reportRow);
			reportRow.Description = "A " + fileName + " fájl feldolgozása.";
			reportRow.Started = DateTime.Now;
			PublishReportChange(false);
			if (ReadScript(fileName, packageDirectory))
				return;
			reportRow.Ended = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.Finished;
			reportRow.Percent = 100;
			PublishReportChange(false);

			//run
			SetupEnvironment();
			PrepareReport();
			ExecuteCommands();
			CopyUninstallScript();
			CopyVersionInfo();
			DeletePackageDirectory();
			UpdatePackagesXml(false);
			PublishReportChange(true);
		}

		private void zip_ExtractProgress(object sender, Ionic.Zip.ExtractProgressEventArgs e) {
			if (e.EventType == Ionic.Zip.ZipProgressEventType.Extracting_AfterExtractEntry) {
				// Float arithmetic avoids integer division: 3 of 12 entries gives 100.0f * 3 / 12
				// = 25.
				reportRow.Percent = 100.0f * e.EntriesExtracted / e.EntriesTotal;
				PublishReportChange(false);
			}
		}

		/// <summary>
		/// Marks the report InProgress first, which UpdatePackagesXml relies on, then runs the mode
		/// method; an unknown mode runs nothing and the report just finishes.
		/// </summary>
		protected override void OnRun() {
			report.Status = Report.StatusEnum.InProgress;
			switch (mode) {
				case Modes.Install:
					DoInstall();
					break;
				case Modes.Uninstall:
					DoUninstall();
					break;
				case Modes.Update:
					DoUpdate();
					break;
				case Modes.Repair:
					DoRepair();
					break;
				default:
					break;
			}

			// A row that ended in Error keeps its status, percent and end time.
			if (reportRow.Status != Report.Row.StatusEnum.Error) {
				reportRow.Ended = DateTime.Now;
				reportRow.Status = Report.Row.StatusEnum.Finished;
				reportRow.Percent = 100;
			}
			// Only a report that no step marked as Error becomes Finished.
			if (report.Status == Report.StatusEnum.InProgress)
				report.Status = Report.StatusEnum.Finished;
			// Forced, so the final state is published and, being Finished or Error, also sent with
			// SendReport.
			PublishReportChange(true);
			// Deregistered last, after the final report has gone out.
			installerRemotingServer.RemoveWorkerThread(this.ID);
		}
	}
}
