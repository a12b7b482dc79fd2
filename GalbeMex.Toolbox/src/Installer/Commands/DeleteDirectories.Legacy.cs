/*
 * Deletes each listed directory after expanding environment variables in its path, either
 * recursively or, with OnlyEmpty, only when it holds no files or subdirectories. Directories that
 * do not exist are skipped but still count toward progress. The first exception is logged, ends
 * the row as Error and leaves the rest of the list untouched.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.IO;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class DeleteDirectories : Command
    {

        private List<String> directories = new List<string>();
        public List<string> Directories { get { return directories; } }

        public bool OnlyEmpty { get; set; }

        public override void OnDo()
        {
            foreach (String directory in directories)
            {
                String actDirectory = this.ExpandEnvironmentVariables(directory);

                if (Directory.Exists(actDirectory))
                {
                    try
                    {
                        if (OnlyEmpty)
                        {
                            // Both checks look at direct children only, so a single empty
                            // subdirectory is enough to keep the directory in place.
                            if ((Directory.GetFiles(actDirectory).Length == 0) && (Directory.GetDirectories(actDirectory).Length == 0))
                            {
                                Directory.Delete(actDirectory);
                            }
                        }
                        else
                        {
                            Directory.Delete(actDirectory, true);
                        }
                        this.reportRow.AddMessage("A könytár sikeresen törölve: '" + actDirectory + "'");
                    }
                    catch (Exception ex)
                    {
                        this.reportRow.AddMessage("Hiba: " + ex.ToString());
                        this.reportRow.Status = Report.Row.StatusEnum.Error;
                        return;
                    }
                }

                // Each entry adds an equal share: with three directories every step adds about
                // 33.3, and the final assignment below evens out the rounding.
                this.reportRow.Percent += 100f / directories.Count;
            }

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
        }

        public DeleteDirectories()
        {

        }
    }
}
