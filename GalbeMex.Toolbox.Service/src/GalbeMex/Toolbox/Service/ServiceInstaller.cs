/*
 * Installs a Windows service named Toolbox.Service, discovered by installer tools through
 * RunInstaller. The constructor adds process and service installers only if no service of that
 * name is registered yet. After install, the service is started, and the code waits until it runs.
 * Before uninstall, the service is stopped, and the code waits until it has stopped. Both waits
 * swallow any exception. Uninstall adds a bare installer carrying only the name when the
 * constructor skipped adding one.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace GalbeMex.Toolbox.Service
{
	[RunInstaller(true)]
	public class ServiceInstaller : System.Configuration.Install.Installer
	{
		private ServiceProcessInstaller serviceProcessInstaller1;
		private System.ServiceProcess.ServiceInstaller serviceInstaller1;
		private System.ComponentModel.IContainer components;

	    protected override void Dispose(bool disposing)
	    {
	      if (disposing && (components != null)) {
		        components.Dispose();
	      }
	      base.Dispose(disposing);
	    }

		private void InitializeComponent()
		{
		}

		public ServiceInstaller()
		{
			InitializeComponent();

			// The check runs at construction, so on an uninstall run the service usually exists
			// and serviceInstaller1 stays null.
			bool found = false;
			ServiceController[] services = ServiceController.GetServices();
			foreach (ServiceController service in services)
			{
				if (service.ServiceName == "Toolbox.Service")
				{
					found = true;
					break;
				}
			}

			if (!found)
			{
				serviceProcessInstaller1 = new ServiceProcessInstaller();
				// With LocalSystem, Username and Password are not used.
				serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
				serviceProcessInstaller1.Password = null;
				serviceProcessInstaller1.Username = null;
				
				serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
				// Delayed start only applies together with the Automatic start type set below.
				serviceInstaller1.DelayedAutoStart = true;
				serviceInstaller1.DisplayName = "GalbeMex Eszköztár Szolgáltatás";
				serviceInstaller1.ServiceName = "Toolbox.Service";
				serviceInstaller1.StartType = ServiceStartMode.Automatic;
				Installers.AddRange(new System.Configuration.Install.Installer[] {serviceProcessInstaller1, serviceInstaller1});
			}

			// Both handlers are attached even when no installers were added above.
			AfterInstall += new InstallEventHandler(ServiceInstaller_AfterInstall);
			BeforeUninstall += new InstallEventHandler(ServiceInstaller_BeforeUninstall);
		}

		/// <summary>
		/// The service exists when it is uninstalled, so the constructor added no installer for it.
		/// </summary>
		public override void Uninstall(System.Collections.IDictionary savedState)
		{
			if (serviceInstaller1 == null)
				Installers.Add(new System.ServiceProcess.ServiceInstaller { ServiceName = "Toolbox.Service" });
			base.Uninstall(savedState);
		}

	    private void ServiceInstaller_AfterInstall(object sender, InstallEventArgs e)
		{
			try
			{
				System.ServiceProcess.ServiceController myServiceController = new System.ServiceProcess.ServiceController();
				myServiceController.ServiceName = "Toolbox.Service";
				myServiceController.Start();
				// WaitForStatus without a timeout blocks until Running; any exception from the
				// controller is discarded, so installation does not fail here.
				myServiceController.WaitForStatus(ServiceControllerStatus.Running);
			}
			catch { }
		}

	    private void ServiceInstaller_BeforeUninstall(object sender, InstallEventArgs e)
		{
			try
			{
				System.ServiceProcess.ServiceController myServiceController = new System.ServiceProcess.ServiceController();
				myServiceController.ServiceName = "Toolbox.Service";
				// Stopping a service that is not running throws; the empty catch lets uninstall
				// continue regardless.
				myServiceController.Stop();
				myServiceController.WaitForStatus(ServiceControllerStatus.Stopped);
			}
			catch { }
		}
	}
}
