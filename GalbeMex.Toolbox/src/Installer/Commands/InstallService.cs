/*
 * Registers a service assembly by running InstallUtil.exe from the framework directory on the
 * expanded FilePath, waiting for it to exit and copying its console output into the report row
 * before marking the row finished; a nonzero exit code throws, which ends the row in Error.
 */
using System.ServiceProcess;
using GalbeMex.Diag;
using System.Diagnostics;

namespace GalbeMex.Toolbox.Installer.Commands
{
	public class InstallService : Command
	{
		public string FilePath { get; set; }

		public override void OnDo()
		{
			using (Process proc = new Process())
			{
				proc.StartInfo.FileName = Core.Utils.Utils.GetFrameworkDirectory() + "InstallUtil.exe";
				proc.StartInfo.Arguments = "\"" + this.ExpandEnvironmentVariables(this.FilePath) + "\"";
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.RedirectStandardOutput = true;
				proc.StartInfo.CreateNoWindow = true;
				proc.Start();

				// Output is read to the end before WaitForExit, so a full output pipe cannot block
				// the child.
				string output = proc.StandardOutput.ReadToEnd();
				proc.WaitForExit();
				this.reportRow.AddMessage(output);
				if (proc.ExitCode != 0)
					throw new System.Exception("Hiba az InstallUtil futása közben, kilépési kód: " + proc.ExitCode);
			}

			this.reportRow.Percent = 100;
			this.reportRow.Status = Report.Row.StatusEnum.Finished;
		}
	}
}
