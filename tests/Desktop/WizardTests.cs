/*
 * Runs the install, uninstall and update wizard on the shared UI thread against the fixture's
 * service and installer. Rows are ticked on page 1, Next starts the jobs, and page 2 collects one
 * report per job until every started job has reported. The wizard opens message boxes that would
 * block the UI thread, so the helpers close them or press buttons from a pool thread. Finally
 * blocks dispose the wizard and uninstall what was installed, because the "Service" collection
 * shares one fixture.
 */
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
            // Boxes are matched by the type name MessageBoxForm. Inside WaitFor, a poll that
            // closed any box returns false, so the wait goes on until a poll finds none.
            var boxes = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList();
            boxes.ForEach(f => f.Close());
            return boxes.Count == 0;
        }

        /// <summary>
        /// Presses a wizard button on the UI thread; false when the UI thread does not come back.
        /// </summary>
        private static bool Press(AddRemovePrograms argWizard, string argButton)
        {
            // Pressing from a pool thread lets the test give up after 60 s when the click blocks
            // the UI thread, for example under a modal box, instead of hanging.
            return System.Threading.Tasks.Task.Run(() => Ui.Do(() => Ui.Get<Button>(argWizard, argButton).PerformClick())).Wait(60000);
        }

        /// <summary>
        /// Ticks the named rows of page 1, presses Next and waits for page 2 to finish; the reports
        /// of the jobs that ran. (Under Mono a job's report delivery to the log web service now and
        /// then stalls for its one-minute timeout, and the next job waits for it.)
        /// </summary>
        private static System.Collections.Generic.List<Report> RunWizard(AddRemovePrograms argWizard, params string[] argSoftwares)
        {
            var list = Ui.Get<ListView>(argWizard.Pages[0], "softwaresLV");
            Assert.True(Ui.WaitFor(() => argSoftwares.All(s => list.Items.Cast<ListViewItem>().Any(i => i.Text == s))));
            Ui.Do(() => list.Items.Cast<ListViewItem>().Where(i => argSoftwares.Contains(i.Text)).ToList().ForEach(i => i.Checked = true));
            Assert.True(Press(argWizard, "nextButton"), "the wizard hangs");
            // Done when page 2 sets finished and holds one report ID per ticked row; 150 s leaves
            // room for jobs delayed by a stalled report delivery.
            Assert.True(Ui.WaitFor(() => Ui.Get<bool>(argWizard.Pages[1], "finished") && argWizard.ReportIDs.Count == argSoftwares.Length, 150));
            // The reports are keyed by Guid, and a Dictionary's values come in no promised order;
            // the callers compare statuses that are all equal.
            return Ui.Do(() => Ui.Get<System.Collections.Generic.Dictionary<Guid, Report>>(argWizard.Pages[1], "reports").Values.ToList());
        }

        [Fact]
        public void TheWizardInstallsAndUninstallsTwoTickedPackages()
        {
            var wizard = Ui.Do(() => { var w = new AddRemovePrograms(AddRemovePrograms.Modes.Install); w.Show(); return w; });
            try
            {
                // Nothing is ticked yet, so Next starts disabled.
                Assert.False(Ui.Do(() => Ui.Get<Button>(wizard, "nextButton").Enabled));
                var reports = RunWizard(wizard, "Tools", "Hello");
                Assert.Equal(new[] { Report.StatusEnum.Finished, Report.StatusEnum.Finished }, reports.Select(r => r.Status).ToArray());
                var page2 = wizard.Pages[1];
                Assert.Equal("Telepítés befejezve.", Ui.Do(() => page2.HeaderText));
                Assert.True(Ui.Do(() => page2.NextButtonEnabled && !page2.CancelButtonEnabled));
                Assert.Equal("Tool 2.0", File.ReadAllText(Path.Combine(fixture.ProgramFiles, "Tools/tool.txt")).Trim());
                Assert.Equal("Hello 1.0", File.ReadAllText(Path.Combine(fixture.ProgramFiles, "Hello/hello.txt")).Trim());

                // The finished run shows a message box; Next is pressed only once none remains.
                Assert.True(Ui.WaitFor(() => CloseMessageBoxes() && Ui.Get<Button>(wizard, "nextButton").Enabled));
                Assert.True(Press(wizard, "nextButton"));
                // The ampersand marks the button's access key in Windows Forms.
                Assert.Equal("&Bezár", Ui.Do(() => Ui.Get<Button>(wizard, "cancelButton").Text));
                Assert.True(Press(wizard, "cancelButton"));
                Assert.True(Ui.Do(() => wizard.IsDisposed || !wizard.Visible));

                wizard = Ui.Do(() => { var w = new AddRemovePrograms(AddRemovePrograms.Modes.Uninstall); w.Show(); return w; });
                Assert.Equal(new[] { Report.StatusEnum.Finished, Report.StatusEnum.Finished }, RunWizard(wizard, "Tools", "Hello").Select(r => r.Status).ToArray());
                Assert.False(Directory.Exists(Path.Combine(fixture.ProgramFiles, "Tools")) || Directory.Exists(Path.Combine(fixture.ProgramFiles, "Hello")));
            }
            finally
            {
                Ui.WaitFor(() => CloseMessageBoxes());
                Ui.Do(() => wizard.Dispose());
                // Every package still installed, whether from this test or a failed step, is
                // uninstalled, with up to 150 s to finish.
                foreach (var package in fixture.Installer.GetUninstallablePackages())
                    fixture.Installer.StartUninstall(package);
                Ui.WaitFor(() => !fixture.Installer.GetUninstallablePackages().Any(), 150);
            }
        }

        [Fact]
        public void TheProgressPageFinishesWhenEveryStartedJobHasReported()
        {
            var wizard = Ui.Do(() => { var w = new AddRemovePrograms(AddRemovePrograms.Modes.Install); w.Show(); return w; });
            var page2 = (GalbeMex.Toolbox.Desktop.Controls.WizardPages.AddRemovePrograms2)wizard.Pages[1];
            try
            {
                // Two IDs stand for two started jobs, so the page has to wait for a second
                // Finished report.
                wizard.ReportIDs.AddRange(new[] { Guid.NewGuid(), Guid.NewGuid() });
                // Off the UI thread: a finished run shows a message box.
                System.Threading.Tasks.Task.Run(() => Ui.Do(() => page2.UpdateReport(new Report { Status = Report.StatusEnum.Finished }))).Wait(5000);
                // The call above is waited for at most 5 s. If a message box still blocks it, Wait
                // returns false without failing, and the flag is read anyway. After one of two
                // reports, the page must not be finished.
                Assert.False(Ui.Get<bool>(page2, "finished"));
                System.Threading.Tasks.Task.Run(() => Ui.Do(() => page2.UpdateReport(new Report { Status = Report.StatusEnum.Finished }))).Wait(5000);
                Assert.True(Ui.Get<bool>(page2, "finished"));
            }
            finally
            {
                Ui.WaitFor(() => CloseMessageBoxes());
                Ui.Do(() => wizard.Dispose());
            }
        }

        [Fact]
        public void TheUpdatePageComesUpWithTheNewerVersionTickedAndNextEnabled()
        {
            var hello = fixture.Installer.GetInstallablePackages().Single(p => p.SoftwareName == "Hello");
            fixture.Installer.StartInstall(hello);
            Assert.True(Ui.WaitFor(() => fixture.Installer.GetUninstallablePackages().Any(p => p.SoftwareName == "Hello"), 150));
            // Update mode runs with this customer number set; the finally block clears it.
            fixture.Settings.SetSetting("CustomerId", "12345676241");
            var wizard = Ui.Do(() => { var w = new AddRemovePrograms(AddRemovePrograms.Modes.Update); w.Show(); return w; });
            try
            {
                var list = Ui.Get<ListView>(wizard.Pages[0], "softwaresLV");
                Assert.True(Ui.WaitFor(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == "Hello" && i.Checked)));
                Assert.True(Ui.Do(() => Ui.Get<Button>(wizard, "nextButton").Enabled));
            }
            finally
            {
                Ui.Do(() => wizard.Dispose());
                fixture.Settings.SetSetting("CustomerId", "");
                fixture.Installer.StartUninstall(fixture.Installer.GetUninstallablePackages().Single(p => p.SoftwareName == "Hello"));
                Ui.WaitFor(() => !fixture.Installer.GetUninstallablePackages().Any(p => p.SoftwareName == "Hello"), 150);
            }
        }

        [Fact]
        public void TheCommandLineOpensTheWizardInItsMode()
        {
            foreach (var mode in new[] { "--uninstall", "--update", "--install" })
            {
                // The array is cast to object so that Call passes it as one argument instead of
                // taking it as its params array.
                Ui.Do(() => Ui.Call(program, "ProcessCommandLine", (object)new[] { mode, "--developer" }));
                var wizard = (AddRemovePrograms)program.GetField("installerForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                // The option without its two dashes must match the mode in lower case; for
                // example, --update and Modes.Update both give update.
                Assert.Equal(mode.Substring(2), wizard.Mode.ToString().ToLower());
                // GetField with no flags finds only public fields, so developerMode is a public
                // static field.
                Assert.True((bool)program.GetField("developerMode").GetValue(null));
                Ui.Do(() => wizard.Dispose());
            }
            // --close with no other instance running: the start goes on, and its timer's check of
            // the close signal runs.
            Ui.Do(() => Ui.Call(program, "ProcessCommandLine", (object)new[] { "--close" }));
            // The timer's check is called directly so that it runs once within the test.
            Ui.Do(() => Ui.Call(program, "CheckCloseMutex"));
            // Reset so that later tests start outside developer mode.
            program.GetField("developerMode").SetValue(null, false);
            // The closed wizards' progress pages stay subscribed until their jobs end; none was started.
            typeof(RemotingClient).GetField("ReportChangeEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
    }
}
