/*
 * Runs a background loop that roughly once a second scans a temp folder for .prn files and writes
 * a PDF next to each one through ESCDocument.Parse, skipping a file whose PDF is at least as new.
 * Start and Stop coordinate through a shared static thread field and a volatile stop flag that the
 * loop checks between passes and during its wait.
 */
using System;
using System.IO;
using GalbeMex.Diag;
using GalbeMex.Printing;

namespace GalbeMex.Toolbox.Desktop.Threads
{
    /// <summary>
    /// A background thread that turns the ESC print files (*.prn) dropped into its folder into PDF
    /// files beside them; a print file whose PDF is newer than it is not converted again.
    /// </summary>
    public static class PDFConverter
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "GalbeMex.Toolbox.PDF");

        private static System.Threading.Thread thread;
        /// <summary>
        /// Volatile so the worker thread sees the value written by Stop instead of a cached one.
        /// </summary>
        private static volatile bool stopSignal;

        public static void Start()
        {
            stopSignal = false;
            thread = new System.Threading.Thread(Run) { IsBackground = true, Name = "PDFConverterThread" };
            thread.Start();
        }

        public static void Stop()
        {
            stopSignal = true;
            if (thread != null)
                thread.Join(3000);
            thread = null;
        }

        private static void Run()
        {
            while (!stopSignal)
            {
                try
                {
                    Directory.CreateDirectory(Folder);
                    foreach (string file in Directory.GetFiles(Folder, "*.prn"))
                    {
                        string pdf = Path.ChangeExtension(file, ".pdf");
                        // Equal timestamps count as already converted, so a PDF written in the
                        // same tick as its source is not redone.
                        if (File.Exists(pdf) && File.GetLastWriteTime(pdf) >= File.GetLastWriteTime(file))
                            continue;
                        using (FileStream stream = File.OpenRead(file))
                            new ESCDocument().Parse(stream, pdf);
                        Log.WriteInfo("PDF konvertálás kész: " + pdf, false);
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any file ends the current pass for the remaining files as
                    // well. The next pass starts the scan again from the beginning.
                    Log.WriteWarning(0, "Hiba a PDF konvertálás közben: " + ex, false);
                }
                // Ten 100 ms naps instead of one 1 s sleep, so Stop is noticed within about 100 ms
                // rather than a full second.
                for (int i = 0; i < 10 && !stopSignal; i++)
                    System.Threading.Thread.Sleep(100);
            }
        }
    }
}
