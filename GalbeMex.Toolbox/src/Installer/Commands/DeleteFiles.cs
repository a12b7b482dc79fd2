/*
 * Deletes every file in Directory that matches the FileName search pattern, and also searches
 * subfolders when Recursive is set. Each file gets up to three delete attempts, two seconds apart.
 * A third failure marks the row as Error and stops. Otherwise progress rises by an equal share per
 * file and ends at 100% and Finished.
 */
using System;
using System.IO;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    using Thread = System.Threading.Thread;

    public class DeleteFiles : Command
    {
        public string FileName { get; set; }
        public string Directory { get; set; }
        public bool Recursive { get; set; }

        public override void OnDo()
        {
            // If the expanded directory does not exist, GetFiles throws
            // DirectoryNotFoundException, and nothing in OnDo catches it.
            string dir = ExpandEnvironmentVariables(Directory);

            string[] files;
            if (Recursive)
            {
                files = System.IO.Directory.GetFiles(dir, FileName, SearchOption.AllDirectories);
            }
            else
            {
                files = System.IO.Directory.GetFiles(dir, FileName);
            }

            foreach (string file in files)
            {
                for (int attemptIdx = 0; attemptIdx < 3; attemptIdx++)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        Thread.Sleep(2000);

                        if (attemptIdx == 2)
                        {
                            reportRow.AddMessage("Hiba a fájl törlése ('" + file + "') közben: " + ex.ToString());
                            reportRow.Status = Report.Row.StatusEnum.Error;
                            Publish();
                            return;
                        }

                        // Goes to the next attempt after the pause; the break below is reached
                        // only when File.Delete returned without throwing.
                        continue;
                    }
                    break;
                }

                reportRow.AddMessage("Fájl törölve: '" + file + "'");
                // With no matching files this loop never runs, so there is no division by zero,
                // and the row still ends Finished.
                reportRow.Percent += 100f / files.Length;
                Publish();
            }

            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
