/*
 * Defines installer commands that expand their configured paths and do their work in OnDo. When
 * done, a command marks its report row Finished with Percent 100; when a step fails, it marks the
 * row Error with a message.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.ServiceProcess;
using Microsoft.Win32;

namespace GalbeMex.Toolbox.Installer.Commands
{
	public class WriteFile : Command
	{
		public string FilePath { get; set; }
		public string Data { get; set; }
		public bool ExpandData { get; set; }
		public override void OnDo()
		{
			string expandedFilePath = ExpandEnvironmentVariables(FilePath);

			// The write gets up to three attempts. After each failure the loop sleeps two seconds,
			// including after the third failure, which then records the error and returns.
			for (int i = 0; i < 3; ++i)
			{
				try
				{
					File.WriteAllText(expandedFilePath, ExpandData ? ExpandEnvironmentVariables(Data) : Data);
					break;
				}
				catch (Exception error)
				{
					Thread.Sleep(2000);

					if (i == 2)
					{
						this.reportRow.AddMessage(String.Format("Hiba a fájl ('{0}') írása közben: {1}", expandedFilePath, error.ToString()));
						reportRow.Status = Report.Row.StatusEnum.Error;
						return;
					}
				}
			}

			reportRow.Percent = 100;
			reportRow.Status = Report.Row.StatusEnum.Finished;
		}
	}

	public class InstallService : Command
	{
		public string FilePath { get; set; }

		public override void OnDo()
		{
			// InstallUtil output is recorded as a message; a nonzero exit code throws, so the row
			// ends in Error.
			Process process = new Process();
			process.StartInfo.FileName = Utils.GetFrameworkDirectory() + "InstallUtil.exe";
			process.StartInfo.Arguments = "\"" + ExpandEnvironmentVariables(FilePath) + "\"";
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.CreateNoWindow = true;
			process.Start();

			// Standard output is read to the end before WaitForExit, so a child that fills the
			// output pipe cannot leave both processes blocked.
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();

			reportRow.AddMessage(output);
			if (process.ExitCode != 0)
				throw new Exception("Hiba az InstallUtil futása közben, kilépési kód: " + process.ExitCode);

			reportRow.Percent = 100;
			reportRow.Status = Report.Row.StatusEnum.Finished;
		}
	}

	public class CreateDirectories : Command
	{
		List<string> directories = new List<string>();
		public List<string> Directories
		{
			get { return directories; }
		}

		public override void OnDo()
		{
			string expandedPath;

			foreach (string d in directories)
			{
				expandedPath = ExpandEnvironmentVariables(d);
				// Directories that already exist are skipped without a message but still advance
				// Percent.
				if (!Directory.Exists(expandedPath))
				{
					try
					{
						Directory.CreateDirectory(expandedPath);
						reportRow.AddMessage(String.Format("A könytár sikeresen létrehozva: '{0}'", expandedPath));
					}
					catch (Exception error)
					{
						reportRow.AddMessage("Hiba: " + error.ToString());
						reportRow.Status = Report.Row.StatusEnum.Error;
						// A failure stops the loop, leaving the remaining directories uncreated
						// and Percent at its partial value.
						return;
					}
				}
				// With four directories, each step adds 25; an empty list skips the loop and goes
				// straight to 100.
				reportRow.Percent += 100f / directories.Count;
			}

			reportRow.Percent = 100;
			reportRow.Status = Report.Row.StatusEnum.Finished;
		}
	}
}
