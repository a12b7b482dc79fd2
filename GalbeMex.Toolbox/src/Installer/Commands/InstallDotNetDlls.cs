/*
 * Installs each listed assembly into the global assembly cache through the Fusion IAssemblyCache
 * interface. Each file gets up to three attempts, with a two-second pause after every failure.
 * After each file installs, progress rises by an equal share and is published. A missing file, or
 * a third failure on the same file, marks the row as Error and stops the rest of the list. When
 * every file has been handled, the row is set to 100% and Finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    using Thread = System.Threading.Thread;

    public class InstallDotNetDlls : Command
    {
        /// <summary>
        /// Filled through Files before OnDo runs; each entry may hold environment variables, which
        /// are expanded separately for every file.
        /// </summary>
        private List<string> files = new List<string>();
        public List<string> Files { get { return files; } }

        public override void OnDo()
        {
            foreach (string file in files)
            {
                string fn = ExpandEnvironmentVariables(file);

                // Three attempts, indexed 0 to 2: a successful install leaves the loop through
                // break, and index 2 is the last chance before the error is reported.
                for (int attemptIdx = 0; attemptIdx < 3; attemptIdx++)
                {
                    try
                    {
                        if (!File.Exists(fn))
                        {
                            reportRow.AddMessage("Hiba a fájl ('" + fn + "') regisztrálása közben: A megadott fájl nem létezik!");
                            reportRow.Status = Report.Row.StatusEnum.Error;
                            return;
                        }

                        System.GAC.FUSION_INSTALL_REFERENCE[] fir = new System.GAC.FUSION_INSTALL_REFERENCE[1];
                        fir[0].dwFlags = 0;
                        fir[0].guidScheme = System.GAC.AssemblyCache.FUSION_REFCOUNT_OPAQUE_STRING_GUID;
                        fir[0].szIdentifier = "";
                        fir[0].szNonCannonicalData = "";

                        System.GAC.IAssemblyCache iAssemblyCache = System.GAC.AssemblyCache.CreateAssemblyCache();
                        iAssemblyCache.InstallAssembly(0, fn, fir);

                        break;
                    }
                    catch (Exception ex)
                    {
                        // The pause also runs after the third failure, so a file that never
                        // installs costs six seconds before its error is published.
                        Thread.Sleep(2000);

                        if (attemptIdx == 2)
                        {
                            reportRow.AddMessage("Hiba a fájl ('" + fn + "') regisztrálása közben: " + ex.ToString());
                            reportRow.Status = Report.Row.StatusEnum.Error;
                            Publish();
                            return;
                        }
                    }
                }

                reportRow.AddMessage("Fájl regisztrálva: '" + fn + "'");

                // With 4 files each success adds 25; with 3 files each adds 33.333…, and float
                // rounding can leave the sum just off 100, which the assignment after the loop
                // corrects.
                reportRow.Percent += 100f / files.Count;
                Publish();
            }

            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
