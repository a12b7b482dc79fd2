/*
 * Creates each listed directory that does not exist yet, expanding variables in each path first,
 * and publishes progress after every entry. The first failure records the error, sets Error status
 * and stops, so later directories are not created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer.Commands {
    public class CreateDirectories : Command {
        public List<string> Directories {
            get { return directories; }
        }

        private List<string> directories = new List<string>();

        public override void OnDo() {
            foreach(string directory in this.directories) {
                string directoryExpanded = this.ExpandEnvironmentVariables(directory);

                if(!Directory.Exists(directoryExpanded)) {
                    try {
                        Directory.CreateDirectory(directoryExpanded);
                        this.reportRow.AddMessage("A könytár sikeresen létrehozva: '" + directoryExpanded + "'");
                    }
                    catch(Exception ex) {
                        this.reportRow.AddMessage("Hiba: " + ex.ToString());
                        this.reportRow.Status = Report.Row.StatusEnum.Error;
                        this.Publish();

                        return;
                    }
                }

                // Each entry adds an equal share: three directories add 33.33 each. The assignment
                // after the loop sets exactly 100 to absorb rounding, and an empty list skips the
                // loop and goes straight to 100.
                this.reportRow.Percent += 100f / this.directories.Count;

                this.Publish();
            }

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;

            this.Publish();
        }
    }
}
