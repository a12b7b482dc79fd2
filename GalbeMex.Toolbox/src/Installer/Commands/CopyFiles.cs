/*
 * Copies every file matching FileName from the source tree into the target directory, keeping each
 * file's relative subfolder path. The source falls back to the package directory when
 * SourceDirectory is empty. A missing source is reported, yet the row still ends Finished rather
 * than Error. Each copy overwrites the target and gets up to three attempts, two seconds apart;
 * the third failure marks Error and stops.
 */
using System;
using System.IO;
using System.Security.Policy;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    using Thread = System.Threading.Thread;

    public class CopyFiles : Command
    {
        public string FileName { get; set; }
        public string SourceDirectory { get; set; }
        public string TargetDirectory { get; set; }

        public override void OnDo()
        {
            string src = ExpandEnvironmentVariables(SourceDirectory);
            if (String.IsNullOrWhiteSpace(src))
            {
                // packageDirectory is a base-class field; a non-empty SourceDirectory instead goes
                // through GetFullPath, which resolves a relative path against the current
                // directory.
                src = ExpandEnvironmentVariables(packageDirectory);
            }
            else
            {
                src = Path.GetFullPath(src);
            }
            // A trailing separator would be cut off with the prefix below.
            src = src.TrimEnd('\\', '/');

            string dst = ExpandEnvironmentVariables(TargetDirectory);

            if (!Directory.Exists(src))
            {
                reportRow.AddMessage("A másolás nem végezhető el. A forrás könyvtár nem létezik: '" + src + "'");
                reportRow.Percent = 100f;
                reportRow.Status = Report.Row.StatusEnum.Finished;
                Publish();

                return;
            }

            string[] files = Directory.GetFiles(src, FileName, SearchOption.AllDirectories);
            foreach (string file in files)
            {
                // The source prefix is cut off by length: with src "C:\pkg", the file
                // "C:\pkg\bin\a.dll" leaves "\bin\a.dll", which appended to dst "D:\app" gives
                // "D:\app\bin\a.dll".
                string dstFile = dst + file.Substring(src.Length);
                string dstFilePath = Path.GetDirectoryName(dstFile);

                // Creates any missing nested folders before the copy and does nothing when the
                // folder already exists.
                Directory.CreateDirectory(dstFilePath);

                for (int attemptIdx = 0; attemptIdx < 3; attemptIdx++)
                {
                    try
                    {
                        File.Copy(file, dstFile, true);
                    }
                    catch (Exception ex)
                    {
                        Thread.Sleep(2000);

                        if (attemptIdx == 2)
                        {
                            reportRow.AddMessage("Hiba a fájl másolása ('" + file + "' -> '" + dstFile + "') közben: " + ex.ToString());
                            reportRow.Status = Report.Row.StatusEnum.Error;
                            Publish();
                            return;
                        }

                        continue;
                    }
                    break;
                }

                reportRow.Percent += 100f / files.Length;
                Publish();
            }

            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
