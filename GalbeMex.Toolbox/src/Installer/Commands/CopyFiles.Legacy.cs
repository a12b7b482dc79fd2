/*
 * Copies the files matching the FileName pattern from a source tree into a target tree, keeping
 * each file's path relative to the source root, and reports each copy and the progress on the
 * report row. A blank SourceDirectory falls back to the package directory. A missing source adds a
 * message and ends the row as Finished. A copy that still fails after three tries ends the row as
 * Error and stops the remaining files.
 */
using System;
using System.ServiceProcess;
using System.IO;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class CopyFiles : Command
    {

        public String FileName { get; set; }
        public String SourceDirectory { get; set; }
        public String TargetDirectory { get; set; }

        public override void OnDo()
        {
            String sourceDirectory = this.ExpandEnvironmentVariables(SourceDirectory);
            // A blank source means the package directory, and only an explicitly given source is
            // made absolute with GetFullPath.
            if (String.IsNullOrWhiteSpace(sourceDirectory))
            {
                sourceDirectory = this.ExpandEnvironmentVariables(this.packageDirectory);
            }
            else
            {
                sourceDirectory = Path.GetFullPath(sourceDirectory);
            }
            // A trailing separator would be cut off with the prefix below.
            sourceDirectory = sourceDirectory.TrimEnd('\\', '/');

            String targetDirectory = this.ExpandEnvironmentVariables(TargetDirectory);

            if (!Directory.Exists(sourceDirectory))
            {
                this.reportRow.AddMessage("A másolás nem végezhető el. A forrás könyvtár nem létezik: '" + sourceDirectory + "'");
                this.reportRow.Percent = 100;
                this.reportRow.Status = Report.Row.StatusEnum.Finished;
                return;
            }

            String[] files = Directory.GetFiles(sourceDirectory, FileName, SearchOption.AllDirectories);

            foreach (String file in files)
            {
                // The part of the path below the source root is appended to the target. With
                // source C:\pkg and file C:\pkg\bin\a.dll the suffix is \bin\a.dll, so target
                // D:\app yields D:\app\bin\a.dll.
                String targetFile = targetDirectory + file.Substring(sourceDirectory.Length);
                String targetFileDir = Path.GetDirectoryName(targetFile);

                Directory.CreateDirectory(targetFileDir);

                // There are up to three attempts, with a two-second pause after each failure, the
                // last one included, before the error is reported.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        File.Copy(file, targetFile, true);
                        break;
                    }
                    catch (Exception ex)
                    {
                        Thread.Sleep(2000);
                        if (i == 2)
                        {
                            this.reportRow.AddMessage("Hiba a fájl másolása ('" + file + "' -> '" + targetFile + "') közben: " + ex.ToString());
                            this.reportRow.Status = Report.Row.StatusEnum.Error;
                            return;
                        }
                    }
                }

                this.reportRow.AddMessage("Fájl másolva: '" + file + "' -> '" + targetFile + "'");
                this.reportRow.Percent += 100f / files.Length;
            }

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
        }

        public CopyFiles()
        {

        }
    }
}
