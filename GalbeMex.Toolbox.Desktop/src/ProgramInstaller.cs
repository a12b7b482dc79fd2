/*
 * Starts the installed program once installation completes and, before uninstall, kills running
 * processes whose executable path contains the installed file's name. Errors while starting or
 * killing a process are swallowed so one failure does not stop the rest.
 */
namespace GalbeMex.Toolbox.Desktop
{
    using System;
    using System.Configuration.Install;
    using System.Diagnostics;
    using System.IO;
    using System.ComponentModel;

    [RunInstaller(true)]
    public class ProgramInstaller : Installer
    {
        private IContainer components = null;

        public ProgramInstaller()
        {
            this.InitializeComponent();
            this.AfterInstall += Installer_AfterInstall;
            this.BeforeUninstall += Installer_BeforeUninstall;
        }

        private void Installer_AfterInstall(object sender, InstallEventArgs e)
        {
            try
            {
                // UseShellExecute false runs the file at the installer's assemblypath parameter
                // directly rather than through the shell.
                var process = new Process()
                {
                    StartInfo =
                    {
                        FileName = this.Context.Parameters["assemblypath"],
                        UseShellExecute = false
                    }
                };
                process.Start();
            }
            catch { }
        }

        private void Installer_BeforeUninstall(object sender, InstallEventArgs e)
        {
            // Only the lower-cased file name is kept, so matching is a substring test: for
            // app.exe, a process at C:\x\myapp.exe also matches.
            string assemblypath = Path.GetFileName(this.Context.Parameters["assemblypath"]).ToLower();
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    // Reading MainModule throws for processes this installer cannot inspect; the
                    // catch skips them and moves on to the next process.
                    if (process.MainModule.FileName.ToLower().Contains(assemblypath))
                    {
                        process.Kill();
                    }
                }
                catch { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
