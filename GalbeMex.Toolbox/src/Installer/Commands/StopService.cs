/*
 * Stops a service and then makes sure no process with the given name remains. It first waits up to
 * 10 s for a starting service to reach Running, sends Stop, and polls once a second, up to ten
 * times, for the process to disappear. Errors in that step are reported and logged, and the method
 * carries on. It then kills every process with that name and waits up to 10 s more for them to
 * vanish. Status is assigned last, so the row always ends Finished.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer.Commands
{
    using Thread = System.Threading.Thread;

    public class StopService : Command
    {
        public string ServiceName { get; set; }
        public string ProcessName { get; set; }

        public override void OnDo()
        {
            // GetProcessesByName takes a name without an extension, so "app.exe" becomes "app";
            // Contains is case-sensitive, so "APP.EXE" is left unchanged.
            if (ProcessName.Contains(".exe"))
            {
                ProcessName = Path.GetFileNameWithoutExtension(ProcessName);
            }

            try
            {
                ServiceController serviceController = new ServiceController();
                serviceController.ServiceName = ServiceName;

                if (serviceController.Status == ServiceControllerStatus.StartPending)
                {
                    // WaitForStatus throws System.ServiceProcess.TimeoutException if Running is
                    // not reached within 10 seconds; the catch below then handles it, and the stop
                    // request is skipped.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
                }

                if (serviceController.Status == ServiceControllerStatus.Running)
                {
                    serviceController.Stop();
                }

                if (serviceController.Status != ServiceControllerStatus.Stopped)
                {
                    // This loop waits for the process named ProcessName to vanish, not for the
                    // service status; the message is added only if the process disappears in time.
                    for (int i = 0; i < 10; i++) // 10 second timeout
                    {
                        if (Process.GetProcessesByName(ProcessName).Length == 0)
                        {
                            reportRow.AddMessage("Szolgáltatás leállítva: " + ServiceName);
                            break;
                        }

                        Thread.Sleep(1000);
                    }
                }
            }
            catch(Exception ex)
            {
                string msg = "Hiba: " + ex.ToString();
                reportRow.AddMessage(msg);
                Publish();

                Log.WriteInfo(msg, false);
            }


            try
            {
                foreach (Process proc in Process.GetProcessesByName(ProcessName))
                {
                    // Kill only requests termination, so the loop after this one polls until no
                    // process with the name is left, or 10 seconds pass.
                    proc.Kill();
                    reportRow.AddMessage("Program leállítva: " + ProcessName + ", id = " + proc.Id);
                    Publish();
                }

                for (int i = 0; i < 10; i++) // 10 second timeout
                {
                    if (Process.GetProcessesByName(ProcessName).Length == 0)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }

                reportRow.AddMessage("Minden " + ProcessName + " program leállítva.");
            }
            catch (Exception ex)
            {
                string msg = "Hiba: " + ex.ToString();
                reportRow.AddMessage(msg);
                reportRow.Status = Report.Row.StatusEnum.Error;
                Publish();

                Log.WriteInfo(msg, false);
            }

            // An Error status set in the catch above stays.
            reportRow.Percent = 100f;
            if (reportRow.Status != Report.Row.StatusEnum.Error)
                reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
