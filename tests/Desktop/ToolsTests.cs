/*
 * Exercises the developer tools' panels and dialogs against the toolbox web service, reaching the
 * desktop's private caches, fields and handlers by reflection. Each test builds its windows
 * through Ui.Do, waits with Ui.WaitFor for their asynchronous data queries, and then asserts on
 * list rows or on what the service wrote. The publish test goes on to install the published zip
 * with the fixture's installer; its finally block uninstalls it and restores the updater URL,
 * because the tests in the "Service" collection share that fixture's state.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Tests.Library;
using GalbeMex.Tests.Service;
using GalbeMex.Toolbox.Desktop.Controls;
using Xunit;
using static GalbeMex.Toolbox.Database;

namespace GalbeMex.Tests.Desktop
{
    /// <summary>
    /// The developer tools' panels against the toolbox web service stand-in (with its seed data).
    /// </summary>
    [Collection("Service")]
    public class ToolsTests
    {
        /// <summary>
        /// The desktop's internal Database class, found by name in the assembly that holds
        /// Packages; its public static methods and fields are reached through this Type.
        /// </summary>
        private static readonly Type database = typeof(Packages).Assembly.GetType("GalbeMex.Toolbox.Desktop.Database");
        private readonly ServiceFixture fixture;

        public ToolsTests(ServiceFixture argFixture)
        {
            fixture = argFixture;
            LogServiceStandIn.Read("");
        }

        [Fact]
        public void TheSoftwareDialogWritesASoftwareThatIsReadBack()
        {
            // A six-hex-digit suffix from a new Guid keeps the name unique, so rows left by
            // earlier runs cannot satisfy the waits below.
            string name = "Szoftver " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The caches that the dialog lists, as the packages panel fills them.
            database.GetMethod("UpdatePackages").Invoke(null, new object[] { true });
            Ui.Do(() =>
            {
                var dialog = new GalbeMex.Toolbox.Desktop.Forms.Software();
                dialog.Show();
                var group = Ui.Get<GalbeMex.Controls.ComboBox>(dialog, "groupComboBox");
                group.SelectedItem = group.Items.OfType<SoftwareGroup>().Single(g => g.Id == 1);
                Ui.Get<GalbeMex.Controls.TextBox>(dialog, "nameTextBox").Text = name;
                typeof(GalbeMex.Toolbox.Desktop.Forms.Software).GetMethod("okButton_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
            });
            // Polls at most 50 times. Each pass refreshes the softwares cache from the service,
            // and the loop's increment then sleeps 200 ms, so about 10 s can pass. If the name
            // never shows up, Single below throws.
            for (int i = 0; i < 50 && !Softwares().Any(s => s.Name == name); i++, System.Threading.Thread.Sleep(200))
                database.GetMethod("UpdateSoftwares").Invoke(null, new object[] { true });
            Assert.Equal("GalbeMex", Softwares().Single(s => s.Name == name).SoftwareGroup.Name);
        }

        private static System.Collections.Generic.IEnumerable<Software> Softwares()
        {
            // The cache is a public static field. It is copied under a lock on the dictionary
            // itself, so the caller iterates a list rather than the live dictionary.
            var cache = (System.Collections.Generic.Dictionary<int, Software>)database.GetField("softwares").GetValue(null);
            lock (cache) return cache.Values.ToList();
        }

        /// <summary>
        /// As a developer makes a new version: Új... with the seeded package as its source, a file
        /// added, Alkalmaz; then the service installs the published zip from the update server's
        /// folder that the stand-in publishes into.
        /// </summary>
        [Fact]
        public void ANewVersionOfTheSeededPackageIsPublishedAndInstalledByTheService()
        {
            string name = "tools_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            database.GetMethod("UpdatePackages").Invoke(null, new object[] { true });
            var dialog = Ui.Do(() =>
            {
                var d = new GalbeMex.Toolbox.Desktop.Forms.NewPackage();
                d.Show();
                var source = Ui.Get<GalbeMex.Controls.ComboBox>(d, "sourceComboBox");
                source.SelectedItem = source.Items.OfType<EditorPackage>().Single(p => p.Name == "tools_2.0.0.0");
                Ui.Get<GalbeMex.Controls.TextBox>(d, "versionTextBox").Text = "2.1.0.0";
                Ui.Get<GalbeMex.Controls.TextBox>(d, "nameTextBox").Text = name;
                Ui.Get<Button>(d, "okButton").PerformClick();
                return d;
            });
            // The dialog can finish after the click returns, so the test waits for its result
            // before reading Package.
            Assert.True(Ui.WaitFor(() => dialog.DialogResult == DialogResult.OK));
            var created = dialog.Package;

            var packages = Ui.Do(() => { var p = new Packages(); p.CreateControl(); p.StartDataQuery(); return p; });
            var list = Ui.Get<ListView>(packages, "packagesListView");
            // Rows are keyed by the package Id as a string; the same key finds the row here and
            // its EditorPackage Tag below.
            Assert.True(Ui.WaitFor(() => list.Items.ContainsKey(created.Id.ToString())));
            var listed = Ui.Do(() => (EditorPackage)list.Items[created.Id.ToString()].Tag);
            Assert.Equal(new[] { "GalbeMex", "Tools", "2.1.0.0", name, "Fejlesztés alatt" }, Ui.Do(() => list.Items[created.Id.ToString()].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(5).Select(i => i.Text).ToArray()));

            string source = Path.Combine(Path.GetTempPath(), name + ".txt");
            File.WriteAllText(source, "mine");
            var panel = Ui.Do(() => { var p = new Package(listed); p.CreateControl(); return p; });
            Assert.True(Ui.WaitFor(() => !panel.DataQueryInProgress));
            Ui.Do(() =>
            {
                Ui.Get<EditorPackage>(panel, "package").Files.Add(new EditorPackage.File(0, "mine.txt", source));
                typeof(Package).GetMethod("UpdateFilesListView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, null);
                // UpdateFilesListView rebuilds the rows from the package's Files, so the row keyed
                // "mine.txt" exists only after that call; it is then ticked before Apply.
                Ui.Get<ListView>(panel, "filesListView").Items["mine.txt"].Checked = true;
                typeof(Package).GetMethod("applyButton_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
            });
            string zip = Path.Combine(LogServiceStandIn.UpdatesFolder, name + ".zip");
            // Apply can show message boxes. Each poll closes them so they do not block the UI
            // thread, and the wait ends once the zip is in the updates folder and the panel's
            // query has ended.
            Assert.True(Ui.WaitFor(() => { WizardTests.CloseMessageBoxes(); return File.Exists(zip) && !panel.DataQueryInProgress; }));
            // The package comes back after the publish: its install script shows each command once.
            DateTime published = Ui.Do(() => Ui.Get<DateTime>(panel, "lastDataQuery"));
            // The package is read again after the publish. A lastDataQuery different from the time
            // taken above, with no query running, marks that reload. CloseMessageBoxes is true
            // only when no box was open, so a box still showing costs another poll.
            Assert.True(Ui.WaitFor(() => WizardTests.CloseMessageBoxes() && !panel.DataQueryInProgress && Ui.Get<DateTime>(panel, "lastDataQuery") != published));
            var installScript = Ui.Get<Script>(panel, "installScript");
            // The panel holds one control per script command, so the counts match only if the
            // reload did not add the commands twice.
            Assert.Equal(Ui.Do(() => Ui.Get<GalbeMex.Toolbox.Installer.Script>(installScript, "script").Commands.Count), Ui.Do(() => Ui.Get<TableLayoutPanel>(installScript, "commandsPanel").Controls.Count));
            // A file deleted (as the delete button does once answered Yes), then the deletion given up
            // with a refresh, its question answered Yes.
            var clicks = System.Threading.Tasks.Task.Run(() => Ui.Do(() =>
            {
                var file = Ui.Get<EditorPackage>(panel, "package").Files[0];
                Ui.Get<EditorPackage>(panel, "package").Files.Remove(file);
                Ui.Get<System.Collections.Generic.List<EditorPackage.File>>(panel, "filesToDelete").Add(file);
                typeof(Package).GetField("changed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, true);
                typeof(Package).GetMethod("updateButton_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
            }));
            // The click above runs on a pool thread because the question in updateButton_Click is
            // modal and keeps that Ui.Do from returning. Meanwhile this wait sets DialogResult Yes
            // on every open box, which closes it and lets the click go on. Ui.WaitFor still works
            // while the box is up, because the modal loop handles the calls sent to the UI thread.
            Assert.True(Ui.WaitFor(() =>
            {
                Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
                return clicks.IsCompleted;
            }));
            // Wait rethrows any exception from inside the click, which IsCompleted alone would
            // hide.
            clicks.Wait();
            Assert.Empty(Ui.Get<System.Collections.Generic.List<EditorPackage.File>>(panel, "filesToDelete"));
            Ui.Do(() => { panel.Dispose(); packages.Dispose(); dialog.Dispose(); });
            // public.xml in the updates folder lists the published packages; software 2's entry is
            // the new version.
            var entry = StorePackage.ClientXmlToStorePackageXmlFromString(File.ReadAllText(Path.Combine(LogServiceStandIn.UpdatesFolder, "public.xml"))).Single(p => p.SoftwareId == 2);
            Assert.Equal(name + ".zip", entry.Name);
            Assert.Equal("2.1.0.1", entry.Version.ToString());

            // The installer now downloads from the updates folder as a file URI. The trailing
            // slash makes relative package names resolve inside that folder.
            fixture.Settings.SetSetting("UpdaterServerURL", new Uri(LogServiceStandIn.UpdatesFolder + "/").AbsoluteUri);
            try
            {
                fixture.Installer.StartInstall(entry);
                string tools = Path.Combine(fixture.ProgramFiles, "Tools");
                Assert.True(Ui.WaitFor(() => fixture.Installer.GetUninstallablePackages().Any(p => p.Name == entry.Name), 150));
                // A missing file reads as null, so a failure shows which file is absent: the added
                // file, the source package's file, or installed.txt with the published version.
                Assert.Equal(new[] { "mine", "Tool 2.0", "2.1.0.1" }, new[] { "mine.txt", "tool.txt", "installed.txt" }.Select(f => File.Exists(Path.Combine(tools, f)) ? File.ReadAllText(Path.Combine(tools, f)).Trim() : null));
            }
            finally
            {
                var installed = fixture.Installer.GetUninstallablePackages().SingleOrDefault(p => p.SoftwareId == 2);
                if (installed != null) fixture.Installer.StartUninstall(installed);
                Ui.WaitFor(() => !fixture.Installer.GetUninstallablePackages().Any(p => p.SoftwareId == 2), 150);
                fixture.Settings.SetSetting("UpdaterServerURL", ServiceFixture.UpdateServerUrl);
            }
        }

        /// <summary>
        /// The tools window as the tray menu opens it (Program.ShowMainForm): the package list loads
        /// and the tree switches the panels.
        /// </summary>
        [Fact]
        public void TheToolsWindowOpensOnTheLoadedPackageList()
        {
            Ui.Do(() => Ui.Call(Ui.Program, "ShowMainForm"));
            // ShowMainForm keeps the window in Program's private static mainForm field; it is read
            // here so the finally block can dispose it.
            var main = (Form)Ui.Program.GetField("mainForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            try
            {
                var tree = GalbeMex.Toolbox.Desktop.Forms.Main.TreeView;
                var packages = (Packages)GalbeMex.Toolbox.Desktop.Forms.Main.PackagesNode.Tag;
                var list = Ui.Get<ListView>(packages, "packagesListView");
                // Column 3 holds the package name, so this waits for the seeded package's row.
                Assert.True(Ui.WaitFor(() => list.Items.Cast<ListViewItem>().Any(i => i.SubItems[3].Text == "tools_2.0.0.0")));
                Assert.False(Ui.Do(() => packages.ShowMessage), Ui.Do(() => packages.MessageText));
                Assert.True(Ui.Do(() => packages.Visible));
                Ui.Do(() => tree.SelectedNode = tree.Nodes["InstalledPackages"]);
                Assert.True(Ui.Do(() => tree.Nodes["InstalledPackages"].Tag is InstalledPackages && ((Control)tree.Nodes["InstalledPackages"].Tag).Visible && !packages.Visible));
                // No package has Id -1, so no panel is expected for it.
                Assert.Null(GalbeMex.Toolbox.Desktop.Forms.Main.GetPanelControl(new EditorPackage { Id = -1 }));
            }
            finally
            {
                Ui.Do(() => main.Dispose());
            }
        }

        [Fact]
        public void InstalledPackagesListsWhatAComputerReported()
        {
            string computer = Guid.NewGuid().ToString();
            using (var client = GalbeMex.Diag.Log.GetWebServiceClient())
            {
                client.RegisterComputer("12345676-2-41", computer, "gep-" + computer.Substring(0, 4), "");
                client.WriteReport2(computer, "<Report />", "<ArrayOfClientPackage><ClientPackage><Name>hello_1.0.0.0.zip</Name><GroupName>GalbeMex</GroupName><SoftwareName>Hello</SoftwareName><SoftwareId>1</SoftwareId><Version>1.0.0.0</Version><Type>0</Type><Hidden>false</Hidden><Exclusive>false</Exclusive><Automatic>false</Automatic><Installed>2026-12-01T10:00:00</Installed></ClientPackage></ArrayOfClientPackage>");
            }
            var panel = Ui.Do(() => { var p = new InstalledPackages(); p.CreateControl(); p.StartDataQuery(); return p; });
            var list = Ui.Get<ListView>(panel, "packagesListView");
            // The new computer's row is found by its FQDN, "gep-" plus the first four characters
            // of its Guid.
            Assert.True(Ui.WaitFor(() => list.Items.Cast<ListViewItem>().Any(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text == "gep-" + computer.Substring(0, 4)))));
            var row = Ui.Do(() => list.Items.Cast<ListViewItem>().Single(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text == "gep-" + computer.Substring(0, 4))).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToList());
            Assert.Contains("Példa Kft.", row);
            Assert.Contains("Hello", row);
            // The list shows the report's Installed value to the minute, without seconds.
            Assert.Contains("2026-12-01 10:00", row);

            // A panel narrowed to the computer from its start lists its one row, without the customer
            // column even with the customer cleared; widened, the row gets its computer cell; narrowed
            // again, the other rows go.
            int rows = Ui.Do(() => list.Items.Count);
            var one = ((System.Collections.Generic.Dictionary<int, Computer>)database.GetField("computers").GetValue(null)).Values.Single(c => c.Guid == new Guid(computer));
            // Computer is set before CreateControl and no StartDataQuery follows, so the wait
            // below relies on the panel's own first query. Customer is cleared to show that the
            // customer column stays out for a single computer anyway.
            var narrow = Ui.Do(() => { var p = new InstalledPackages(); p.Computer = one; p.Customer = null; p.CreateControl(); return p; });
            var narrowList = Ui.Get<ListView>(narrow, "packagesListView");
            Assert.True(Ui.WaitFor(() => !narrow.DataQueryInProgress && narrowList.Items.Count == 1));
            Assert.False(Ui.Do(() => narrowList.Columns.Contains(Ui.Get<ColumnHeader>(narrow, "customerColumnHeader"))));
            Ui.Do(() => { narrow.Computer = null; narrow.StartDataQuery(); });
            Assert.True(Ui.WaitFor(() => !narrow.DataQueryInProgress && narrowList.Items.Count == rows));
            // The assertion expects this computer's row first, with its computer column filled.
            Assert.Equal("gep-" + computer.Substring(0, 4), Ui.Do(() => narrowList.Items[0].SubItems[Ui.Get<ColumnHeader>(narrow, "computerColumnHeader").Index].Text));
            Ui.Do(() => { narrow.Computer = one; narrow.StartDataQuery(); });
            Assert.True(Ui.WaitFor(() => !narrow.DataQueryInProgress && narrowList.Items.Count == 1));
            Ui.Do(() => narrow.Dispose());
            Ui.Do(() => panel.Dispose());
        }
    }
}
