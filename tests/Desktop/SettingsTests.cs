/*
 * Drives the settings window on the shared UI thread against the service clients: it checks the
 * values the window first shows, that a tax number failing its check keeps OK disabled, and that a
 * valid number with a new interval is written through the service's settings when OK is clicked.
 * The finally block puts CustomerId and UpdateInterval back, so the "15" asserted at the start
 * holds again on the next run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Tests.Service;
using Xunit;

namespace GalbeMex.Tests.Desktop
{
    [Collection("Service")]
    public class SettingsTests
    {
        private readonly ServiceFixture fixture;

        public SettingsTests(ServiceFixture argFixture)
        {
            fixture = argFixture;
            // Each test starts with the desktop's service clients created and their channels open,
            // so the window reads and writes settings through them.
            Ui.OpenProgramClients();
        }

        [Fact]
        public void OkWritesAValidTaxNumberAndTheIntervalAndRefusesAWrongOne()
        {
            var settings = Ui.Do(() => { var f = new GalbeMex.Toolbox.Desktop.Forms.Settings(); f.Show(); return f; });
            var taxNumber = Ui.Get<GalbeMex.Controls.TextBox>(settings, "customerTaxNumberTextBox");
            var interval = Ui.Get<ComboBox>(settings, "updateIntervalComboBox");
            var ok = Ui.Get<Button>(settings, "okButton");
            try
            {
                Assert.Equal(ServiceFixture.UpdateServerUrl, Ui.Do(() => Ui.Get<ComboBox>(settings, "updaterComboBox").Text));
                Assert.Equal("15", Ui.Do(() => ((StringPair)interval.SelectedItem).Key));

                Ui.Do(() => taxNumber.Text = "12345678-1-42");
                // The OR makes this fail if either flag is set, so one check proves both that the
                // box reports the number invalid and that OK stays off.
                Assert.False(Ui.Do(() => taxNumber.Valid || ok.Enabled));
                Assert.Equal("Hiba: az ellenőrző összeg hibás!", Ui.Do(() => taxNumber.ErrorText));

                Ui.Do(() =>
                {
                    taxNumber.Text = "12345676-2-41";
                    interval.SelectedItem = interval.Items.Cast<StringPair>().Single(p => p.Key == "60");
                });
                Assert.True(Ui.WaitFor(() => ok.Enabled));
                Ui.Do(() => ok.PerformClick());
                // The number is stored without its dashes: 12345676-2-41 becomes 12345676241.
                Assert.Equal("12345676241", fixture.Settings.GetSetting("CustomerId"));
                Assert.Equal(60, fixture.Settings.GetSetting_UpdateInterval());
                Assert.True(Ui.Do(() => settings.IsDisposed || !settings.Visible));

                // The list's query ends after the window is gone.
                typeof(GalbeMex.Toolbox.Desktop.Forms.Settings).GetMethod("UpdateSoftwaresThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(settings, null);
            }
            finally
            {
                Ui.Do(() => settings.Dispose());
                fixture.Settings.SetSetting("CustomerId", "");
                fixture.Settings.SetSetting("UpdateInterval", 15);
            }
        }
    }
}
