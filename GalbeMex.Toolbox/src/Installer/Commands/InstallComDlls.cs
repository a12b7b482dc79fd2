/*
 * Registers each listed COM library by running regsvr32 silently with /s. It reuses one Process
 * object and waits for each run to exit before starting the next. Progress rises by an equal share
 * per file, and the row ends Finished once every file has run; a nonzero exit code throws, which
 * ends the row in Error.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class InstallComDlls : Command
    {
        private List<string> files = new List<string>();
        public List<string> Files { get { return files; } }

        public override void OnDo()
        {
            Process process = new Process();

            process.StartInfo.FileName = ExpandEnvironmentVariables(@"%system%\regsvr32.exe");
            process.StartInfo.UseShellExecute = false;

            reportRow.Percent = 0;
            // Computed once before the loop; with an empty list, 100f / 0 is float infinity rather
            // than an exception, the loop never runs, and the row is then set to 100.
            float progressPerFile = 100f / files.Count;

            foreach (string file in files)
            {
                string fn = ExpandEnvironmentVariables(file);
                process.StartInfo.WorkingDirectory = Path.GetDirectoryName(fn);
                process.StartInfo.Arguments = "/s \"" + fn + "\"";
                process.Start();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new System.Exception("Hiba a regsvr32 ('" + fn + "') futása közben, kilépési kód: " + process.ExitCode);

                reportRow.Percent += progressPerFile;
                Publish();
            }

            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
