/*
 * Writes Data as text to the expanded FilePath, also expanding variables in Data when ExpandData
 * is set, and replaces any existing content.
 */
using System;
using System.IO;
using System.Threading;
using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer.Commands {
    using Thread = System.Threading.Thread;

    public class WriteFile : Command {
        public string FilePath { get; set; }
        public string Data { get; set; }
        public bool ExpandData { get; set; }

        public override void OnDo() {
            string fileExpansion = this.ExpandEnvironmentVariables(this.FilePath);

            // Up to three attempts with a 2-second pause after each failure, so a file briefly
            // locked by another process can still be written; only the third failure is reported
            // as Error.
            for(int i = 0; i < 3; i++) {
                try {
                    File.WriteAllText(fileExpansion, this.ExpandData ? this.ExpandEnvironmentVariables(this.Data) : this.Data);
                    break;
                }
                catch(Exception ex) {
                    Thread.Sleep(2000);
                    if(i == 2) {
                        this.reportRow.AddMessage("Hiba a fájl ('" + fileExpansion + "') írása közben: " + ex.ToString());
                        this.reportRow.Status = Report.Row.StatusEnum.Error;
                        this.Publish();

                        return;
                    }
                }
            }

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;

            this.Publish();
        }
    }
}
