using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Tests.Library;
using GalbeMex.Toolbox.Desktop.Controls;
using Xunit;
using static GalbeMex.Toolbox.Database;

namespace GalbeMex.Tests.Desktop
{
    /// <summary>
    /// The developer tools' panels against the toolbox web service stand-in.
    /// </summary>
    public class ToolsTests
    {
        private static readonly Type database = typeof(Packages).Assembly.GetType("GalbeMex.Toolbox.Desktop.Database");

        public ToolsTests()
        {
            LogServiceStandIn.Read("");
        }

        private static int NewSoftware(string argName)
        {
            using (var client = GalbeMex.Toolbox.Desktop.Program.GetWebServiceClient())
                return client.WriteSoftware(0, 1, argName, 0, 0);
        }

        [Fact]
        public void TheSoftwareDialogWritesASoftwareThatIsReadBack()
        {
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
            for (int i = 0; i < 50 && !Softwares().Any(s => s.Name == name); i++, System.Threading.Thread.Sleep(200))
                database.GetMethod("UpdateSoftwares").Invoke(null, new object[] { true });
            Assert.Equal("GalbeMex", Softwares().Single(s => s.Name == name).SoftwareGroup.Name);
        }

        private static System.Collections.Generic.IEnumerable<Software> Softwares()
        {
            var cache = (System.Collections.Generic.Dictionary<int, Software>)database.GetField("softwares").GetValue(null);
            lock (cache) return cache.Values.ToList();
        }

        [Fact]
        public void APackageIsListedEditedAndPublishedIntoTheCatalogue()
        {
            string name = "proba_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int softwareId = NewSoftware("Próba " + name);
            var created = new EditorPackage { Name = name, SoftwareId = softwareId, Version = GalbeMex.Version.Parse("1.0.0.0") };
            using (var client = GalbeMex.Toolbox.Desktop.Program.GetWebServiceClient())
                created.Id = client.CreatePackage(null, created);

            var packages = Ui.Do(() => { var p = new Packages(); p.CreateControl(); p.StartDataQuery(); return p; });
            var list = Ui.Get<ListView>(packages, "packagesListView");
            Assert.True(Ui.WaitFor(() => list.Items.ContainsKey(created.Id.ToString())));
            var listed = Ui.Do(() => (EditorPackage)list.Items[created.Id.ToString()].Tag);
            Assert.Equal(new[] { "GalbeMex", "Próba " + name, "1.0.0.0", name, "Fejlesztés alatt" }, Ui.Do(() => list.Items[created.Id.ToString()].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(5).Select(i => i.Text).ToArray()));

            string source = Path.Combine(Path.GetTempPath(), name + ".txt");
            File.WriteAllText(source, "published");
            var panel = Ui.Do(() => { var p = new Package(listed); p.CreateControl(); return p; });
            Assert.True(Ui.WaitFor(() => !panel.DataQueryInProgress));
            Ui.Do(() =>
            {
                var package = Ui.Get<EditorPackage>(panel, "package");
                package.Files.Add(new EditorPackage.File(0, "hello.txt", source));
                package.InstallXml = "<Script />";
                typeof(Package).GetMethod("UpdateFilesListView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, null);
                Ui.Get<ListView>(panel, "filesListView").Items.Cast<ListViewItem>().Single().Checked = true;
                typeof(Package).GetMethod("applyButton_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
            });
            string zip = Path.Combine(LogServiceStandIn.UpdatesFolder, name + ".zip");
            Assert.True(Ui.WaitFor(() => { WizardTests.CloseMessageBoxes(); return File.Exists(zip) && !panel.DataQueryInProgress; }));
            var entry = StorePackage.ClientXmlToStorePackageXmlFromString(File.ReadAllText(Path.Combine(LogServiceStandIn.UpdatesFolder, "public.xml"))).Single(p => p.SoftwareId == softwareId);
            Assert.Equal(name + ".zip", entry.Name);
            Assert.Equal("1.0.0.1", entry.Version.ToString());
            using (var archive = ZipFile.OpenRead(zip))
                Assert.Equal("published", new StreamReader(archive.GetEntry("files/hello.txt").Open()).ReadToEnd());
            Ui.Do(() => { panel.Dispose(); packages.Dispose(); });
        }

        [Fact]
        public void TheToolsWindowShowsThePanelOfTheSelectedNode()
        {
            var main = Ui.Do(() => { var m = new GalbeMex.Toolbox.Desktop.Forms.Main(); m.Show(); return m; });
            try
            {
                var tree = GalbeMex.Toolbox.Desktop.Forms.Main.TreeView;
                Assert.True(Ui.Do(() => ((Control)GalbeMex.Toolbox.Desktop.Forms.Main.PackagesNode.Tag).Visible));
                Ui.Do(() => tree.SelectedNode = tree.Nodes["InstalledPackages"]);
                Assert.True(Ui.Do(() => tree.Nodes["InstalledPackages"].Tag is InstalledPackages && ((Control)tree.Nodes["InstalledPackages"].Tag).Visible && !((Control)GalbeMex.Toolbox.Desktop.Forms.Main.PackagesNode.Tag).Visible));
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
            Assert.True(Ui.WaitFor(() => list.Items.Cast<ListViewItem>().Any(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text == "gep-" + computer.Substring(0, 4)))));
            var row = Ui.Do(() => list.Items.Cast<ListViewItem>().Single(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text == "gep-" + computer.Substring(0, 4))).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToList());
            Assert.Contains("Példa Kft.", row);
            Assert.Contains("Hello", row);
            Assert.Contains("2026-12-01 10:00", row);
            Ui.Do(() => panel.Dispose());
        }
    }
}
