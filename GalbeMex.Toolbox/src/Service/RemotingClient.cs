/*
 * Reads and writes the background service's settings through a WCF channel over local TCP
 * (port 1482). Every call loops until it succeeds, and after any exception Reset builds a new factory and
 * channel, so callers block until the service answers instead of seeing an error. The typed getters
 * fetch a raw setting through GetSetting and convert it; a value that does not convert throws to
 * the caller, as GetSetting has already retried everything else.
 */
using System;
using System.ServiceModel;
using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox.Service {
    public class RemotingClient : IRemotingServerInterface, IRemotingClientInterface {
        private IRemotingServerInterface proxy;

        public RemotingClient() {
            this.Reset();
        }

        /// <summary>
        /// A faulted WCF channel cannot be reused, so a fresh one is made; creating the channel
        /// does not connect, and connection errors show up on the first call.
        /// </summary>
        private void Reset() {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://localhost:1482/PipeReverse");
            DuplexChannelFactory<IRemotingServerInterface> channelFactory = new DuplexChannelFactory<IRemotingServerInterface>(this, binding, address);

            this.proxy = channelFactory.CreateChannel();
        }

        public object GetSetting(string argKey) {
            object ret;

            // Loops until a call returns; any exception leads to a new channel and another
            // attempt.
            while(true) {
                try {
                    ret = this.proxy.GetSetting(argKey);
                    break;
                }
                catch {
                    this.Reset();
                }
            }

            return ret;
        }

        public void SetSetting(string argKey, object argValue) {
            while(true) {
                try {
                    this.proxy.SetSetting(argKey, argValue);
                    break;
                }
                catch {
                    this.Reset();
                }
            }
        }

        /// <summary>
        /// The settings service sends no reports.
        /// </summary>
        public void ReportChange(Report argReport) {
        }

        public bool GetSetting_UpdateAlert() {
            bool ret;

            while(true) {
                try {
                    // Convert.ToBoolean accepts a bool or strings such as "True" and "false", and
                    // a null setting gives false.
                    ret = Convert.ToBoolean(this.GetSetting("UpdateAlert"));
                    break;
                }
                catch {
                    this.Reset();
                    throw;
                }
            }

            return ret;
        }

        public bool GetSetting_AutoStart() {
            bool ret;

            while(true) {
                try {
                    ret = Convert.ToBoolean(this.GetSetting("AutoStart"));
                    break;
                }
                catch {
                    this.Reset();
                    throw;
                }
            }

            return ret;
        }

        public int GetSetting_UpdateInterval() {
            int ret;

            while(true) {
                try {
                    // Convert.ToInt32 turns a null setting into 0.
                    ret = Convert.ToInt32(this.GetSetting("UpdateInterval"));
                    break;
                }
                catch {
                    this.Reset();
                    throw;
                }
            }

            return ret;
        }

        public string GetSetting_UpdaterServerUrl() {
            string ret;

            while(true) {
                try {
                    ret = Convert.ToString(this.GetSetting("UpdaterServerURL"));
                    break;
                }
                catch {
                    this.Reset();
                    throw;
                }
            }

            return ret;
        }
    }
}
