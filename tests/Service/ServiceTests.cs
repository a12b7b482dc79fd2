/*
 * Integration tests that reach a running service through the shared fixture's settings and
 * installer clients. One test writes settings and reads them back by several routes, and the other
 * checks the package catalogue and that no installer work is in progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Installer;
using Xunit;

namespace GalbeMex.Tests.Service
{
    [Collection("Service")]
    public class ServiceTests
    {
        private readonly ServiceFixture fixture;

        public ServiceTests(ServiceFixture argFixture)
        {
            fixture = argFixture;
        }

        [Fact]
        public void SettingsAreWrittenAndReadBackThroughTheSettingsClient()
        {
            // The old customer id is saved so the finally block can restore it. UpdateInterval, by
            // contrast, is always reset to 15, not to its earlier value.
            string old = (string)fixture.Settings.GetSetting("CustomerId");
            fixture.Settings.SetSetting("UpdateInterval", 60);
            fixture.Settings.SetSetting("CustomerId", "11111111-2-33");
            try
            {
                Assert.Equal(60, fixture.Settings.GetSetting_UpdateInterval());
                Assert.Equal("11111111-2-33", fixture.Settings.GetSetting("CustomerId"));
                // The same value must also come back from Utils.GetCustomerId, so that read has to
                // see what SetSetting stored.
                Assert.Equal("11111111-2-33", GalbeMex.Utils.GetCustomerId());
                Assert.Equal(ServiceFixture.UpdateServerUrl, fixture.Settings.GetSetting_UpdaterServerUrl());
            }
            finally
            {
                fixture.Settings.SetSetting("CustomerId", old);
                fixture.Settings.SetSetting("UpdateInterval", 15);
            }
        }

        [Fact]
        public void TheInstallerClientListsThePackagesOfTheCatalogue()
        {
            var installable = fixture.Installer.GetInstallablePackages();
            Assert.Contains(installable, p => p.Name == "tools_2.0.0.0.zip" && p.Version.ToString() == "2.0.0.0");
            Assert.False(fixture.Installer.IsWorkInProgress());
        }
    }
}
