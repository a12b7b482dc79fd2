using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Tests.Service;
using GalbeMex.Toolbox.Desktop.Forms.Wizards;
using GalbeMex.Toolbox.Installer;
using Xunit;

namespace GalbeMex.Tests.Desktop
{
    [Collection("Service")]
    public class WizardTests
    {
        private static readonly Type program = Ui.Program;
        private readonly ServiceFixture fixture;

        public WizardTests(ServiceFixture argFixture)
        {
            fixture = argFixture;
            Ui.OpenProgramClients();
        }

        /// <summary>
        /// Closes the message boxes that the wizard shows; true when none was open.
        /// </summary>
        internal static bool CloseMessageBoxes()
        {
            var boxes = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList();
            boxes.ForEach(f => f.Close());
            return boxes.Count == 0;
        }

        [Fact]
        public void TheInstallWizardInstallsTheTickedPackage()
        {
            var wizard = Ui.Do(() => { var w = new AddRemovePrograms(AddRemovePrograms.Modes.Install); w.Show(); return w; });
            try
            {
                var page1 = wizard.Pages[0];
                var list = Ui.Get<ListView>(page1, "softwaresLV");
                Assert.True(Ui.WaitFor(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == "Tools")));
                Assert.False(Ui.Do(() => Ui.Get<Button>(wizard, "nextButton").Enabled));
                Ui.Do(() => list.Items.Cast<ListViewItem>().Single(i => i.Text == "Tools").Checked = true);
                Ui.Do(() => Ui.Get<Button>(wizard, "nextButton").PerformClick());

                var page2 = wizard.Pages[1];
                Assert.True(Ui.WaitFor(() => Ui.Get<bool>(page2, "finished")));
                var reports = Ui.Get<System.Collections.Generic.Dictionary<Guid, Report>>(page2, "reports");
                Assert.Single(wizard.ReportIDs);
                Assert.Equal(Report.StatusEnum.Finished, reports.Values.Single().Status);
                Assert.Equal("Telepítés befejezve.", Ui.Do(() => page2.HeaderText));
                Assert.True(Ui.Do(() => page2.NextButtonEnabled && !page2.CancelButtonEnabled));
                Assert.Equal("Tool 2.0", File.ReadAllText(Path.Combine(fixture.ProgramFiles, "Tools/tool.txt")).Trim());

                Assert.True(Ui.WaitFor(() => CloseMessageBoxes() && Ui.Get<Button>(wizard, "nextButton").Enabled));
                Ui.Do(() => Ui.Get<Button>(wizard, "nextButton").PerformClick());
                Assert.Equal("&Bezár", Ui.Do(() => Ui.Get<Button>(wizard, "cancelButton").Text));
                Ui.Do(() => Ui.Get<Button>(wizard, "cancelButton").PerformClick());
                Assert.True(Ui.Do(() => wizard.IsDisposed || !wizard.Visible));
            }
            finally
            {
                Ui.Do(() => wizard.Dispose());
                var tools = fixture.Installer.GetUninstallablePackages().SingleOrDefault(p => p.SoftwareName == "Tools");
                if (tools != null) fixture.Installer.StartUninstall(tools);
                Ui.WaitFor(() => !fixture.Installer.IsWorkInProgress());
            }
        }

        [Fact]
        public void TheCommandLineOpensTheWizardInItsMode()
        {
            foreach (var mode in new[] { "--uninstall", "--update", "--install" })
            {
                Ui.Do(() => Ui.Call(program, "ProcessCommandLine", (object)new[] { mode, "--developer" }));
                var wizard = (AddRemovePrograms)program.GetField("installerForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                Assert.Equal(mode.Substring(2), wizard.Mode.ToString().ToLower());
                Assert.True((bool)program.GetField("developerMode").GetValue(null));
                Ui.Do(() => wizard.Dispose());
            }
            program.GetField("developerMode").SetValue(null, false);
            // The closed wizards' progress pages stay subscribed until their jobs end; none was started.
            typeof(RemotingClient).GetField("ReportChangeEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
    }
}
