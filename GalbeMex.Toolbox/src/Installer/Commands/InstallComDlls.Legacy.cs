/*
 * One Process object is reused for every file, and only the working directory and arguments change
 * between runs. Each run is waited for before the next starts, so registrations never overlap.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Diagnostics;
using System.IO;

namespace GalbeMex.Toolbox.Installer.Commands
{
    /// <summary>
    /// Runs regsvr32 silently once per listed file; a failed registration (a nonzero exit code)
    /// throws, so the row ends as Error.
    /// </summary>
    public class InstallComDlls : Command
    {

        private List<String> files = new List<string>();
        public List<string> Files { get { return files; } }

        public override void OnDo()
        {
            Process p = new Process();
            p.StartInfo.FileName = this.ExpandEnvironmentVariables(@"%system%\regsvr32.exe");
            p.StartInfo.UseShellExecute = false;

            this.reportRow.Percent = 0;
            // This is computed once. With an empty list it is infinite but never added, and the
            // row is set to 100 below.
            float stepPercent = 100f / files.Count;
            foreach (String file in files)
            {
                String actFile = this.ExpandEnvironmentVariables(file);
                // Each run starts in the folder of the library being registered, and the path is
                // quoted so that spaces in it survive.
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(actFile);
                p.StartInfo.Arguments = "/s \"" + actFile + "\"";

                p.Start();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new Exception("Hiba a regsvr32 ('" + actFile + "') futása közben, kilépési kód: " + p.ExitCode);

                this.reportRow.Percent += stepPercent;
            }

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
        }

        public InstallComDlls()
        {

        }
    }
}
