/*
 * Client side of a duplex WCF channel over local TCP (port 1483) to the local installer service. Every
 * method forwards to the proxy. On any exception it rebuilds the channel with Reset and tries
 * again with no limit, so a call returns only after the service has answered. The service calls
 * back into ReportChange, which raises the static ReportChangeEvent for every listener.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.ServiceModel;

namespace GalbeMex.Toolbox.Installer
{
    public class RemotingClient : IRemotingServerInterface, IRemotingClientInterface
    {
        /// <summary>
        /// The channel every call goes through; Reset replaces it after each failure.
        /// </summary>
        private IRemotingServerInterface proxy;

        public delegate void ReportChangeEventHandler(Report argReport);
        /// <summary>
        /// Static, so handlers receive reports arriving through any RemotingClient instance in the
        /// process.
        /// </summary>
        public static event ReportChangeEventHandler ReportChangeEvent;

        public RemotingClient()
        {
            // Only builds the channel; WCF opens the connection automatically on the first call
            // through the proxy.
            Reset(null);
        }

        /// <summary>
        /// Builds a new factory with this object as the callback instance, so callbacks from the
        /// service arrive in ReportChange.
        /// </summary>
        private void Reset(Exception ex)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            // Limits are raised to int.MaxValue (2147483647 bytes) so large package lists and
            // reports are not rejected by the 65536-byte default message size.
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            // The address must match the endpoint the local service listens on.
            DuplexChannelFactory<IRemotingServerInterface> channelFactory = new DuplexChannelFactory<IRemotingServerInterface>(this, binding, new EndpointAddress("net.tcp://localhost:1483/GalbeMex.Toolbox.Installer"));
            this.proxy = channelFactory.CreateChannel();
        }

        /// <summary>
        /// Invoked by the service through the callback contract; it only forwards the report to the
        /// static event and does nothing when no handler is attached.
        /// </summary>
        public void ReportChange(Report argReport)
        {
            if (ReportChangeEvent != null)
            {
                ReportChangeEvent(argReport);
            }
        }

        public void SubscribeReportChange()
        {
            // The retry pattern repeated by every forwarding method: the call is repeated until it
            // succeeds, so the caller blocks for as long as the service is unreachable.
            while (true)
            {
                try
                {
                    proxy.SubscribeReportChange();
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void UnsubscribeReportChange()
        {
            while (true)
            {
                try
                {
                    proxy.UnsubscribeReportChange();
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        /// <summary>
        /// Part of the server interface this class implements; on the client the body is empty, so
        /// calling it has no effect.
        /// </summary>
        public void PublishReportChange(Report argReport)
        {
        }

        public bool GetIsAutoUpdateInProgress()
        {
            while (true)
            {
                try
                {
                    // Returns straight from inside the try, so a successful answer ends the loop
                    // without a separate break.
                    return proxy.GetIsAutoUpdateInProgress();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void SetIsAutoUpdateInProgress(bool argValue)
        {
            while (true)
            {
                try
                {
                    proxy.SetIsAutoUpdateInProgress(argValue);
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public bool GetIsUpdateAvailable()
        {
            while (true)
            {
                try
                {
                    return proxy.GetIsUpdateAvailable();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void SetIsUpdateAvailable(bool argValue)
        {
            while (true)
            {
                try
                {
                    proxy.SetIsUpdateAvailable(argValue);
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        /// <summary>
        /// This and the following package queries return whatever list the service sends back
        /// through the proxy.
        /// </summary>
        public List<Database.StorePackage> GetInstallablePackages()
        {
            while (true)
            {
                try
                {
                    return proxy.GetInstallablePackages();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public List<Database.StorePackage> GetUninstallablePackages()
        {
            while (true)
            {
                try
                {
                    return proxy.GetUninstallablePackages();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        /// <summary>
        /// argOnlyNewer is passed to the service unchanged; any filtering happens on the service
        /// side.
        /// </summary>
        public List<Database.StorePackage> GetUpdateablePackages(bool argOnlyNewer)
        {
            while (true)
            {
                try
                {
                    return proxy.GetUpdateablePackages(argOnlyNewer);
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public List<Database.StorePackage> GetRepairablePackages()
        {
            while (true)
            {
                try
                {
                    return proxy.GetRepairablePackages();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public DateTime GetNextUpdateDateTime()
        {
            while (true)
            {
                try
                {
                    return proxy.GetNextUpdateDateTime();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void SetNextUpdateDateTime(DateTime argDateTime)
        {
            while (true)
            {
                try
                {
                    proxy.SetNextUpdateDateTime(argDateTime);
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        /// <summary>
        /// Each Start and Stop method forwards its argument as is and returns the service's answer,
        /// retried with the same loop as the other calls.
        /// </summary>
        public Guid StartInstall(Database.StorePackage argPackage)
        {
            while (true)
            {
                try
                {
                    return proxy.StartInstall(argPackage);
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void StopInstall(Guid argId)
        {
            while (true)
            {
                try
                {
                    proxy.StopInstall(argId);
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public Guid StartUninstall(Database.StorePackage argPackage)
        {
            while (true)
            {
                try
                {
                    return proxy.StartUninstall(argPackage);
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void StopUninstall(Guid argId)
        {
            while (true)
            {
                try
                {
                    proxy.StopUninstall(argId);
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public Guid StartUpdate(Database.StorePackage argPackage)
        {
            while (true)
            {
                try
                {
                    return proxy.StartUpdate(argPackage);
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void StopUpdate(Guid argId)
        {
            while (true)
            {
                try
                {
                    proxy.StopUpdate(argId);
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public Guid StartRepair(Database.StorePackage argPackage)
        {
            while (true)
            {
                try
                {
                    return proxy.StartRepair(argPackage);
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        public void StopRepair(Guid argId)
        {
            while (true)
            {
                try
                {
                    proxy.StopRepair(argId);
                    return;
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        /// <summary>
        /// Also retried without limit, so a caller checking for running work waits until the
        /// service answers.
        /// </summary>
        public bool IsWorkInProgress()
        {
            while (true)
            {
                try
                {
                    return proxy.IsWorkInProgress();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }

        /// <summary>
        /// The dictionary built by the service is handed back to the caller unchanged.
        /// </summary>
        public Dictionary<string, string> GetVersionInfos()
        {
            while (true)
            {
                try
                {
                    return proxy.GetVersionInfos();
                }
                catch (Exception ex)
                {
                    Reset(ex);
                }
            }
        }
    }
}
