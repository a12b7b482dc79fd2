/*
 * Declares what a controller offers: string settings by key, the update server address, the
 * auto-update and update-available flags, the next scheduled update time, the lists of
 * installable, uninstallable and updateable packages, the start and stop of installs, uninstalls
 * and updates, and the installer reports. The static import of Database lets StorePackage be named
 * without qualification.
 */
using System;
using System.Collections.Generic;
using static GalbeMex.Toolbox.Database;
using Microsoft.Win32;
using System.Windows.Forms;

using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox
{
    public interface IController
    {
        string GetSetting(string argKey);
        void SetSetting(string argKey, string argValue);

        string GetUpdaterServerUrl();
        bool GetIsAutoUpdateInProgress();
        void SetIsAutoUpdateInProgress(bool argValue);
        bool GetIsUpdateAvailable();
        void SetIsUpdateAvailable(bool argValue);

        List<StorePackage> GetInstallablePackages();
        List<StorePackage> GetUninstallablePackages();
        List<StorePackage> GetUpdateablePackages(bool argOnlyNewer);
        DateTime GetNextUpdateDateTime();
        void SetNextUpdateDateTime(DateTime argDateTime);

        /// <summary>
        /// Each Start method returns an int, and each Stop method takes an int update id.
        /// </summary>
        int StartInstall(StorePackage argPackage);
        void StopInstall(int argUpdateId);
        int StartUninstall(StorePackage argPackage);
        void StopUninstall(int argUpdateId);
        int StartUpdate(StorePackage argPackage);
        void StopUpdate(int argUpdateId);

        /// <summary>
        /// Both overloads return the same Installer.Report type; the second takes a list of ids.
        /// </summary>
        List<GalbeMex.Toolbox.Installer.Report> GetInstallerReports();
        List<Report> GetInstallerReports(List<int> argIds);


        bool IsUpdateInProgress();
        Dictionary<string, string> GetVersionInfos();
    }
}
