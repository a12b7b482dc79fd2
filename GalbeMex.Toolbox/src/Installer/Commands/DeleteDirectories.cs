/*
 * Deletes each listed directory after expanding environment variables. It deletes the whole tree,
 * or, when OnlyEmpty is set, removes a directory only if it has no files and no subdirectories.
 * Paths that do not exist are skipped but still count toward progress. The first exception marks
 * the row as Error and ends the command.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class DeleteDirectories : Command
    {
        private List<string> directories = new List<string>();
        public List<string> Directories { get { return directories; } }

        /// <summary>
        /// When true, a non-empty directory is left in place without an error, and the success
        /// message is still added for it.
        /// </summary>
        public bool OnlyEmpty { get; set; }

        public override void OnDo()
        {
            foreach (string dir in directories)
            {
                string fn = ExpandEnvironmentVariables(dir);

                if (Directory.Exists(fn))
                {
                    try
                    {
                        if (OnlyEmpty)
                        {
                            // Both calls list only the top level of the directory, so a single
                            // file or subfolder anywhere directly inside keeps it.
                            if (Directory.GetFiles(fn).Length <= 0 && Directory.GetDirectories(fn).Length <= 0)
                            {
                                Directory.Delete(fn);
                            }
                        }
                        else
                        {
                            Directory.Delete(fn, true);
                        }
                        reportRow.AddMessage("A könytár sikeresen törölve: '" + fn + "'");
                    }
                    catch (Exception ex)
                    {
                        reportRow.AddMessage("Hiba: " + ex.ToString());
                        reportRow.Status = Report.Row.StatusEnum.Error;

                        Publish();
                        return;
                    }
                }

                // Every entry adds 100 divided by the list size, whether it was deleted, skipped
                // or absent; for example, 5 directories add 20 each.
                reportRow.Percent += 100f / directories.Count;
                Publish();
            }

            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
