/*
 * Three install steps that each end by setting their report row to 100 percent. StopService asks a
 * Windows service to stop, then kills any processes that remain under its process name, polling
 * once a second up to ten times in each phase. StopProcess kills every process whose main module
 * path contains the given text. CreateIcon expands the paths and saves a shortcut through
 * ShellLink. StopService is the only one of the three that can mark its row Error; an exception
 * thrown by the other two is caught by Do.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class StopService : Command
    {
        public string ServiceName { get; set; }
        public string ProcessName { get; set; }

        public override void OnDo()
        {
            // GetProcessesByName expects a name without an extension: "svc.exe" becomes "svc". The
            // check is case-sensitive, so "svc.EXE" stays as written.
            if (ProcessName.Contains(".exe"))
                ProcessName = Path.GetFileNameWithoutExtension(ProcessName);

            try
            {
                // Stop returns without waiting for the service to stop, so the loop polls for the
                // process instead. If this phase throws, for example because the service is
                // missing, the error is only logged and the kill phase still runs.
                new ServiceController() { ServiceName = this.ServiceName }.Stop();
                for (int i = 0; i < 10; i++)
                {
                    if (Process.GetProcessesByName(ProcessName).Length == 0)
                    {
                        reportRow.AddMessage("Szolgáltatás leállítva: " + ServiceName);
                        break;
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                string msg = "Hiba: " + ex.ToString();
                reportRow.AddMessage(msg);
                GalbeMex.Diag.Log.WriteInfo(msg, false);
            }

            try
            {
                // The message is added before Kill, so it appears even if the kill then throws.
                foreach (Process p in Process.GetProcessesByName(ProcessName))
                {
                    reportRow.AddMessage("Program leállítva: " + ProcessName + ", id = " + p.Id);
                    p.Kill();
                }
                for (int i = 0; i < 10; i++)
                {
                    if (Process.GetProcessesByName(ProcessName).Length == 0)
                        break;
                    System.Threading.Thread.Sleep(1000);
                }
                // This message is added even when processes are still running after the ten tries.
                reportRow.AddMessage("Minden " + ProcessName + " program leállítva.");
            }
            catch (Exception ex)
            {
                string msg = "Hiba: " + ex.ToString();
                reportRow.AddMessage(msg);
                // Only a failure in the kill phase marks the row Error, and the status check below
                // keeps that Error in place.
                reportRow.Status = Report.Row.StatusEnum.Error;
                GalbeMex.Diag.Log.WriteInfo(msg, false);
            }

            reportRow.Percent = 100;
            if (reportRow.Status != Report.Row.StatusEnum.Error)
                reportRow.Status = Report.Row.StatusEnum.Finished;
        }
    }
    public class StopProcess : Command
    {
        public string ProcessName { get; set; }

        public override void OnDo()
        {
            string target = ProcessName.ToLower();
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    // MainModule throws for processes that cannot be inspected, and the empty
                    // catch skips them. The match is a substring of the lower-cased full path, so
                    // "app" matches any path that contains it.
                    if (p.MainModule.FileName.ToLower().Contains(target))
                        p.Kill();
                }
                catch { }
            }

            reportRow.Percent = 100;
            reportRow.Status = Report.Row.StatusEnum.Finished;
        }
    }
    public class CreateIcon : Command
    {
        public string FileName { get; set; }
        public string Target { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconDescription { get; set; }
        public string IconPath { get; set; }
        public int IconIndex { get; set; }

        public override void OnDo()
        {
            new Utils.ShellLink()
            {
                // Environment.ExpandEnvironmentVariables throws on null, so FileName, Target,
                // WorkingDirectory and IconPath must all be set. Arguments and IconDescription are
                // passed as written, without expansion.
                ShortCutFile = ExpandEnvironmentVariables(this.FileName),
                Target = ExpandEnvironmentVariables(this.Target),
                Arguments = this.Arguments,
                WorkingDirectory = ExpandEnvironmentVariables(this.WorkingDirectory),
                Description = this.IconDescription,
                IconPath = ExpandEnvironmentVariables(this.IconPath),
                IconIndex = this.IconIndex
            }.Save();

            reportRow.Percent = 100;
            reportRow.Status = Report.Row.StatusEnum.Finished;
        }
    }
}
