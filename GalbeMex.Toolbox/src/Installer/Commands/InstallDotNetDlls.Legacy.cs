/*
 * Installs each listed assembly into the global assembly cache through the IAssemblyCache
 * interface, with an opaque-string install reference, retrying a failed install up to three times.
 * A missing file or a third failure adds a message, ends the row as Error and skips the remaining
 * files. Otherwise each file is reported and adds an equal share of progress.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.GAC;
using System.Threading;
using System.IO;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class InstallDotNetDlls : Command
    {

        private List<String> files = new List<string>();
        public List<string> Files { get { return files; } }

        public override void OnDo()
        {
            foreach (String file in files)
            {
                String actFile = this.ExpandEnvironmentVariables(file);

                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        // The existence check sits inside the retry loop but returns at once, so a
                        // missing file is never retried.
                        if (!System.IO.File.Exists(actFile))
                        {
                            this.reportRow.AddMessage("Hiba a fájl ('" + actFile + "') regisztrálása közben: A megadott fájl nem létezik!");
                            this.reportRow.Status = Report.Row.StatusEnum.Error;
                            return;
                        }

                        // A single install reference of the opaque-string scheme, with an empty
                        // identifier and empty data, is passed with every assembly.
                        FUSION_INSTALL_REFERENCE[] refInfo = new FUSION_INSTALL_REFERENCE[1];
                        refInfo[0].dwFlags = 0;
                        refInfo[0].guidScheme = AssemblyCache.FUSION_REFCOUNT_OPAQUE_STRING_GUID;
                        refInfo[0].szIdentifier = "";
                        refInfo[0].szNonCannonicalData = "";

                        IAssemblyCache mCache = AssemblyCache.CreateAssemblyCache();
                        mCache.InstallAssembly(0, actFile, refInfo);
                        break;
                    }
                    catch (Exception ex)
                    {
                        // The pause comes before the attempt count is checked, so the third
                        // failure also waits two seconds before reporting.
                        Thread.Sleep(2000);
                        if (i == 2)
                        {
                            this.reportRow.AddMessage("Hiba a fájl ('" + actFile + "') regisztrálása közben: " + ex.ToString());
                            this.reportRow.Status = Report.Row.StatusEnum.Error;
                            return;
                        }
                    }
                }
                this.reportRow.AddMessage("Fájl regisztrálva: '" + actFile + "'");
                this.reportRow.Percent += 100f / files.Count;
            }

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
        }

        public InstallDotNetDlls()
        {

        }
    }
}
