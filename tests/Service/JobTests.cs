/*
 * Runs install, update, repair, uninstall and failing jobs through the installer client of the
 * shared ServiceFixture, which hosts the toolbox service in this process against a local update
 * server. RunJob subscribes to report changes, starts a job and returns the last report once one
 * ends in Finished or Error. The tests then check files under the fixture's ProgramFiles folder,
 * the package lists, and the report the log service received. All tests share one service and one
 * ProgramFiles folder, so each test that installs Hello uninstalls it again, and CustomerId and
 * AutoUpdates are reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Installer;
using Xunit;

namespace GalbeMex.Tests.Service
{
    /// <summary>
    /// The Service collection gives every test class in it the same ServiceFixture instance.
    /// </summary>
    [Collection("Service")]
    public class JobTests
    {
        private readonly ServiceFixture fixture;

        public JobTests(ServiceFixture argFixture)
        {
            fixture = argFixture;
        }

        /// <summary>
        /// Starts a job through the installer client and waits for its report to end, as the
        /// desktop's wizard does: subscribed, through ReportChange.
        /// </summary>
        private Report RunJob(Func<RemotingClient, Guid> argStart)
        {
            var reports = new List<Report>();
            var done = new System.Threading.ManualResetEvent(false);
            RemotingClient.ReportChangeEventHandler handler = r =>
            {
                // The handler may run on another thread, hence the lock around the list.
                lock (reports) reports.Add(r);
                // Only Finished and Error end the wait; reports in other states are just
                // collected.
                if (r.Status == Report.StatusEnum.Finished || r.Status == Report.StatusEnum.Error) done.Set();
            };
            RemotingClient.ReportChangeEvent += handler;
            try
            {
                // Subscription comes before argStart, so reports from the job's start reach the
                // handler.
                fixture.Installer.SubscribeReportChange();
                argStart(fixture.Installer);
                // A job that never ends fails the test after 60 seconds instead of hanging it.
                Assert.True(done.WaitOne(60000), "the report did not end");
                // The 300 ms pause lets reports still on their way arrive, so Last is the final
                // one.
                System.Threading.Thread.Sleep(300);
                return reports.Last();
            }
            finally
            {
                // Unsubscribing in finally keeps a failed test from leaving the handler on the
                // static event.
                fixture.Installer.UnsubscribeReportChange();
                RemotingClient.ReportChangeEvent -= handler;
            }
        }

        /// <summary>
        /// The file name and text of the report that the log web service stand-in received.
        /// </summary>
        private static string SentReport(Guid argReport)
        {
            string reports = Path.Combine(Library.LogServiceStandIn.Folder, "reports", GalbeMex.Utils.GetComputerGuidString());
            // Polls up to 50 times, sleeping 100 ms after each pass, for a *.report.xml in the
            // computer's folder that mentions the report GUID. It returns the file's path, a
            // newline and its text, or an empty string if none turns up in about 5 seconds.
            for (int i = 0; i < 50; i++, System.Threading.Thread.Sleep(100))
                foreach (string file in Directory.Exists(reports) ? Directory.GetFiles(reports, "*.report.xml") : new string[0])
                    if (File.ReadAllText(file).Contains(argReport.ToString()))
                        return file + "\n" + File.ReadAllText(file);
            return "";
        }

        private string Installed(string argPath)
        {
            string path = Path.Combine(fixture.ProgramFiles, argPath);
            // Returns null when the file is absent, so tests can assert a file was never
            // installed.
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }

        private StorePackage Package(List<StorePackage> argList, string argSoftwareName)
        {
            // Single fails the test if no package, or more than one, has that name.
            return argList.Single(p => p.SoftwareName == argSoftwareName);
        }

        [Fact]
        public void PackagesAreInstalledUpdatedRepairedAndUninstalled()
        {
            var hello = Package(fixture.Installer.GetInstallablePackages(), "Hello");
            Report report = RunJob(c => c.StartInstall(hello));
            Assert.Equal(Report.StatusEnum.Finished, report.Status);
            // Every row of the finished report must be at 100 percent.
            Assert.All(report.Rows, r => Assert.Equal(100f, r.Percent));
            Assert.Contains(report.Rows, r => r.Description == "Fájlok másolása" && r.Status == Report.Row.StatusEnum.Finished);
            Assert.Equal("Hello 1.0", Installed("Hello/hello.txt"));
            Assert.Equal("1.0.0.0", Installed("Hello/installed.txt"));
            string sent = SentReport(report.Guid);
            // Only the text from the last <Status> on is checked, so earlier statuses in the
            // report do not matter.
            Assert.StartsWith("<Status>Finished</Status>", sent.Substring(sent.LastIndexOf("<Status>")));
            // The path before the newline is the report file; its .packages. companion must list
            // Hello.
            Assert.Contains("<SoftwareName>Hello</SoftwareName>", File.ReadAllText(sent.Substring(0, sent.IndexOf('\n')).Replace(".report.", ".packages.")));
            Assert.Equal("1.0.0.0", Package(fixture.Installer.GetUninstallablePackages(), "Hello").Version.ToString());
            Assert.DoesNotContain(fixture.Installer.GetInstallablePackages(), p => p.SoftwareName == "Hello");
            Assert.Empty(fixture.Installer.GetUpdateablePackages(true));
            Assert.Contains("<SoftwareName>Hello</SoftwareName>", LocalUpdateServerGet("/packages.xml"));
            // A path the server lacks and one climbing out of its folder both get 404.
            Assert.StartsWith("HTTP/1.1 404", LocalUpdateServerGet("/missing.xml"));
            Assert.StartsWith("HTTP/1.1 404", LocalUpdateServerGet("/../../../../../../etc/hostname"));
            // A binary file comes as it is stored; one that can't be read fails only its request.
            string data = Path.Combine(fixture.ProgramFiles, "GalbeMex/Toolbox/Installer/data.zip");
            // Bytes like 0xff, 0x00 and 0x80 would be altered by a text conversion, so getting all
            // five back shows the file is sent as stored.
            File.WriteAllBytes(data, new byte[] { 0x50, 0x4b, 0xff, 0x00, 0x80 });
            using (var web = new System.Net.WebClient())
            {
                Assert.Equal(new byte[] { 0x50, 0x4b, 0xff, 0x00, 0x80 }, web.DownloadData("http://127.0.0.1:1480/data.zip"));
                // While the file is held with FileShare.None, the request must fail quickly or
                // return an empty body rather than time out. Afterwards the same file is served
                // whole again, so the server outlived the failure.
                using (new FileStream(data, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    var request = System.Net.WebRequest.Create("http://127.0.0.1:1480/data.zip");
                    request.Timeout = 10000;
                    try { Assert.Equal(0, request.GetResponse().ContentLength); }
                    catch (System.Net.WebException e) { Assert.NotEqual(System.Net.WebExceptionStatus.Timeout, e.Status); }
                }
                Assert.Equal(5, web.DownloadData("http://127.0.0.1:1480/data.zip").Length);
            }

            // CustomerId is set only around the update and repair, and cleared in finally.
            fixture.Settings.SetSetting("CustomerId", "12345676241");
            try
            {
                var update = Package(fixture.Installer.GetUpdateablePackages(true), "Hello");
                Assert.Equal("1.1.0.0", update.Version.ToString());
                Assert.Equal(Report.StatusEnum.Finished, RunJob(c => c.StartUpdate(update)).Status);
                Assert.Equal("Hello 1.1", Installed("Hello/hello.txt"));
                Assert.Equal("1.1.0.0", Installed("Hello/updated.txt"));
                Assert.Empty(fixture.Installer.GetUpdateablePackages(true));

                // Deleting a file that 1.1 added lets the repair be seen restoring it.
                File.Delete(Path.Combine(fixture.ProgramFiles, "Hello/news.txt"));
                var repair = Package(fixture.Installer.GetRepairablePackages(), "Hello");
                Assert.Equal(Report.StatusEnum.Finished, RunJob(c => c.StartRepair(update)).Status);
                Assert.Equal("new in 1.1", Installed("Hello/news.txt"));
                Assert.Equal("1.1.0.0", Installed("Hello/repaired.txt"));
            }
            finally
            {
                fixture.Settings.SetSetting("CustomerId", "");
            }

            var installed = Package(fixture.Installer.GetUninstallablePackages(), "Hello");
            Assert.Equal(Report.StatusEnum.Finished, RunJob(c => c.StartUninstall(installed)).Status);
            // Uninstall removes the whole Hello folder and drops Hello from the uninstallable
            // list.
            Assert.False(Directory.Exists(Path.Combine(fixture.ProgramFiles, "Hello")));
            Assert.DoesNotContain(fixture.Installer.GetUninstallablePackages(), p => p.SoftwareName == "Hello");
        }

        /// <summary>
        /// Sends a raw HTTP request over TcpClient so the path goes out exactly as written, dot
        /// segments included, which a Uri-based client would collapse. Connection: close lets
        /// ReadToEnd return when the server closes, giving the status line, headers and body.
        /// </summary>
        private static string LocalUpdateServerGet(string argPath)
        {
            using (var client = new System.Net.Sockets.TcpClient("127.0.0.1", 1480))
            {
                var stream = client.GetStream();
                byte[] request = System.Text.Encoding.ASCII.GetBytes("GET " + argPath + " HTTP/1.1\r\nHost: localhost\r\nConnection: close\r\n\r\n");
                stream.Write(request, 0, request.Length);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        [Fact]
        public void TheMainThreadsUpdateStartsAutoUpdatesAndElseFlagsAnUpdate()
        {
            var hello = Package(fixture.Installer.GetInstallablePackages(), "Hello");
            Assert.Equal(Report.StatusEnum.Finished, RunJob(c => c.StartInstall(hello)).Status);
            // The service's non-public Update method is fetched by reflection to run one update
            // check on demand.
            var update = typeof(GalbeMex.Toolbox.Service.Service).GetMethod("Update", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            fixture.Settings.SetSetting("CustomerId", "12345676241");
            try
            {
                // With AutoUpdates empty, the check only flags an update: no job starts, and the
                // next check is scheduled more than 10 minutes ahead.
                fixture.Settings.SetSetting("AutoUpdates", "");
                update.Invoke(fixture.Service, null);
                Assert.True(fixture.Installer.GetIsUpdateAvailable());
                Assert.False(fixture.Installer.IsWorkInProgress());
                Assert.True(fixture.Installer.GetNextUpdateDateTime() > DateTime.Now.AddMinutes(10));

                fixture.Settings.SetSetting("AutoUpdates", "1");
                Report report = RunJob(c =>
                {
                    // With AutoUpdates set, the check itself starts the job; RunJob ignores the
                    // returned Guid, so Guid.Empty serves.
                    update.Invoke(fixture.Service, null);
                    Assert.True(c.GetIsAutoUpdateInProgress());
                    return Guid.Empty;
                });
                // On failure, every message of every row is joined into the assertion text.
                Assert.True(report.Status == Report.StatusEnum.Finished, string.Join("\n", report.Rows.SelectMany(r => r.Messages).Select(m => m.Text)));
                Assert.Equal("Hello 1.1", Installed("Hello/hello.txt"));
            }
            finally
            {
                fixture.Settings.SetSetting("AutoUpdates", "");
                fixture.Settings.SetSetting("CustomerId", "");
            }
            var installed = Package(fixture.Installer.GetUninstallablePackages(), "Hello");
            Assert.Equal(Report.StatusEnum.Finished, RunJob(c => c.StartUninstall(installed)).Status);
        }

        [Fact]
        public void AFailingCommandEndsTheReportInErrorAndStopsTheScript()
        {
            var broken = Package(fixture.Installer.GetInstallablePackages(), "Broken");
            Report report = RunJob(c => c.StartInstall(broken));
            Assert.Equal(Report.StatusEnum.Error, report.Status);
            // The failure is pinned to the row with this description, and the script went no
            // further: installed.txt is never written and Broken is not listed as installed.
            Assert.Contains(report.Rows, r => r.Status == Report.Row.StatusEnum.Error && r.Description == "Régi fájlok törlése");
            Assert.Null(Installed("Broken/installed.txt"));
            Assert.DoesNotContain(fixture.Installer.GetUninstallablePackages(), p => p.SoftwareName == "Broken");

            // A package the update server lacks, on a computer with no packages.xml yet: the
            // download ends the job, and its report is sent.
            string packages = Path.Combine(fixture.ProgramFiles, "GalbeMex/Toolbox/Installer/packages.xml");
            // packages.xml is saved, removed, and written back in finally when it existed.
            string saved = File.Exists(packages) ? File.ReadAllText(packages) : null;
            File.Delete(packages);
            try
            {
                // Renaming the package to a file the update server lacks makes the download fail,
                // so the report has a single error row and is still sent.
                broken.Name = "missing_1.0.0.0.zip";
                report = RunJob(c => c.StartInstall(broken));
                Assert.Equal(Report.Row.StatusEnum.Error, Assert.Single(report.Rows).Status);
                Assert.NotEqual("", SentReport(report.Guid));
            }
            finally
            {
                if (saved != null) File.WriteAllText(packages, saved);
            }
        }
    }
}
