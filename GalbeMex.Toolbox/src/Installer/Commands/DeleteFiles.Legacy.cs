/*
 * Deletes the files matching the FileName pattern in one directory, or in its whole subtree when
 * Recursive is set, retrying each failed delete and reporting each file and the progress on the
 * report row. A file that still fails after three tries ends the row as Error and stops the
 * remaining deletions.
 */
using System;
using System.IO;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class DeleteFiles : Command
    {

        public String FileName { get; set; }
        public String Directory { get; set; }
        public Boolean Recursive { get; set; }

        public override void OnDo()
        {
            String directory = this.ExpandEnvironmentVariables(Directory);

            String[] files;
            if (Recursive)
            {
                // The global:: prefix is needed because the Directory property hides the
                // System.IO.Directory class inside this type.
                files = global::System.IO.Directory.GetFiles(directory, FileName, SearchOption.AllDirectories);
            }
            else
            {
                files = global::System.IO.Directory.GetFiles(directory, FileName);
            }

            foreach (String file in files)
            {
                // Success breaks out of the loop. A failure pauses two seconds and tries again,
                // and the third failure reports and returns.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        Thread.Sleep(2000);
                        if (i == 2)
                        {
                            this.reportRow.AddMessage("Hiba a fájl törlése ('" + file + "') közben: " + ex.ToString());
                            this.reportRow.Status = Report.Row.StatusEnum.Error;
                            return;
                        }
                        continue;
                    }
                    break;
                }

                this.reportRow.AddMessage("Fájl törölve: '" + file + "'");
                this.reportRow.Percent += 100f / files.Length;
            }

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
        }

        public DeleteFiles()
        {

        }
    }
}
