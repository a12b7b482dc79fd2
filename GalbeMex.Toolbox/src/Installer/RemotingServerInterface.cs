/*
 * Declares the duplex WCF contract of the installer service: a client session subscribes, then
 * starts install, uninstall, update or repair jobs and gets progress as Report objects through the
 * ReportChange callback. Each Start method returns a Guid that the matching Stop method takes; the
 * other operations read or write shared state such as the auto-update flags and the next update
 * time.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

using System.ServiceModel;

using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Installer.Commands;

namespace GalbeMex.Toolbox.Installer
{
    /// <summary>
    /// One-way, so the service sends a report without waiting for the client to handle it.
    /// </summary>
    public interface IRemotingClientInterface
    {
        [OperationContract(IsOneWay = true)]
        void ReportChange(Report argReport);
    }

    /// <summary>
    /// A session is required because each client's callback channel lives on its session.
    /// </summary>
    [ServiceContract(Namespace = "http://installer.toolbox.example"
    , SessionMode = SessionMode.Required
    , CallbackContract = typeof(IRemotingClientInterface)
    )]
    public interface IRemotingServerInterface
    {
        [OperationContract(IsOneWay = false, IsInitiating = true)]
        void SubscribeReportChange();

        [OperationContract(IsOneWay = false)]
        void UnsubscribeReportChange();

        /// <summary>
        /// One-way: the caller gets no reply and no fault back.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PublishReportChange(Report argReport);

        [OperationContract()]
        bool GetIsAutoUpdateInProgress();

        [OperationContract()]
        void SetIsAutoUpdateInProgress(bool argValue);

        [OperationContract()]
        bool GetIsUpdateAvailable();

        [OperationContract()]
        void SetIsUpdateAvailable(bool argValue);

        [OperationContract()]
        List<StorePackage> GetInstallablePackages();

        [OperationContract()]
        List<StorePackage> GetUninstallablePackages();

        [OperationContract()]
        List<StorePackage> GetUpdateablePackages(bool argOnlyNewer);

        [OperationContract()]
        List<StorePackage> GetRepairablePackages();

        [OperationContract()]
        DateTime GetNextUpdateDateTime();

        [OperationContract()]
        void SetNextUpdateDateTime(DateTime argDateTime);

        /// <summary>
        /// The returned Guid identifies this job and is what StopInstall expects.
        /// </summary>
        [OperationContract()]
        Guid StartInstall(StorePackage argPackage);

        [OperationContract()]
        void StopInstall(Guid argId);

        [OperationContract()]
        Guid StartUninstall(StorePackage argPackage);

        [OperationContract()]
        void StopUninstall(Guid argId);

        [OperationContract()]
        Guid StartUpdate(StorePackage argPackage);

        [OperationContract()]
        void StopUpdate(Guid argId);

        [OperationContract()]
        Guid StartRepair(StorePackage argPackage);

        [OperationContract()]
        void StopRepair(Guid argId);

        [OperationContract()]
        bool IsWorkInProgress();

        [OperationContract()]
        Dictionary<String, String> GetVersionInfos();
    }
}
