/*
 * Serves settings to local clients over WCF net.tcp on localhost port 1482. The static host is
 * opened by the first instance constructed, and InstanceContextMode.Single means that one instance
 * serves all calls. CustomerId, CustomerName and AutoStart are handled specially, and every other
 * key reads or writes the service's settings.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Service.Installer;
using Microsoft.Win32;
using Utils = GalbeMex.Utils;

namespace GalbeMex.Toolbox.Service
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	internal class RemotingServer : IRemotingServerInterface
	{
		private static ServiceHost remotingServiceHost;

		public RemotingServer()
		{
			if (remotingServiceHost == null)
			{
				// Created once per process; later instances skip this and are not hosted.
				remotingServiceHost = new ServiceHost(this, new Uri("net.tcp://localhost:1482"));
				remotingServiceHost.AddServiceEndpoint(typeof(IRemotingServerInterface), new NetTcpBinding(SecurityMode.None), "PipeReverse");
			    remotingServiceHost.Open();
			}
		}

		public object GetSetting(string argKey)
		{
			if (argKey == "CustomerId") return Utils.GetCustomerId();
			if (argKey == "CustomerName") return Utils.GetCustomerName();
			if (argKey == "AutoStart")
			{
				// CreateSubKey opens the HKLM Run key, creating it if absent; AutoStart is true
				// exactly when the GalbeMexToolbox value exists.
				RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
				return rk.GetValue("GalbeMexToolbox") != null;
			}
			return Properties.Settings.Default[argKey];
		}

		public void SetSetting(string argKey, object argValue)
		{
			if (argKey == "CustomerId")
			{
				Utils.SetCustomerId(argValue.ToString());
			}
			else if (argKey == "CustomerName")
			{
				Utils.SetCustomerName(argValue.ToString());
			}
			else if (argKey == "AutoStart")
			{
				// A value that is not a bool throws InvalidCastException back to the caller.
				bool b = (bool)argValue;
				RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
				if (b)
					rk.SetValue("GalbeMexToolbox", Environment.ExpandEnvironmentVariables(@"%programfiles%\GalbeMex\Toolbox\GalbeMex.Toolbox.Desktop.exe"));
				else
					rk.DeleteValue("GalbeMexToolbox", false);
			}
			else
			{
				Program.SetSetting(argKey, argValue);
			}
		}
	}
}
