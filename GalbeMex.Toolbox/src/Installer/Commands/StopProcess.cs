/*
 * Kills every running process whose main module path contains ProcessName, compared
 * case-insensitively, so a partial name or a folder name also matches. Any process whose main
 * module cannot be read, or that cannot be killed, is skipped by the empty catch. The row always
 * ends Finished.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class StopProcess : Command
    {
        public string ProcessName { get; set; }

        public override void OnDo()
        {
            string processName = ProcessName.ToLower();

            foreach(Process proc in Process.GetProcesses())
            {
                try
                {
                    if (proc.MainModule.FileName.ToLower().Contains(processName))
                    {
                        proc.Kill();
                    }
                }
                catch { }
            }

            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
