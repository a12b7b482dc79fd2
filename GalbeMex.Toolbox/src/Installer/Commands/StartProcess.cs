/*
 * Launches an external program with expanded paths and an environment merged from the base
 * command's dictionary and EnvironmentVarialbes. It writes the full start info to the log. When
 * WaitForExit is set and both LogPath and LogPercentMask are given, it polls the program's log
 * file every 250 ms while the process runs. From that log it takes progress from the last line
 * holding the percent mask, fails on the first line holding the error mask, and mirrors every
 * other line into the report messages. In all other cases it does not wait, and the row is marked
 * Finished right after the start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer.Commands
{
    using Thread = System.Threading.Thread;

    public class StartProcess : Command
    {
        public string FileName { get; set; }
        public string WorkingDirectory { get; set; }
        public string Arguments { get; set; }
        
        /// <summary>
        /// Applied after the base-class dictionary, so a key present in both ends with the value
        /// from this list.
        /// </summary>
        private List<StringPair> programEnvironmentVariables = new List<StringPair>();
        public List<StringPair> EnvironmentVarialbes { get { return programEnvironmentVariables; } }

        public bool WaitForExit { get; set; }
        public string LogPath { get; set; }
        public string LogPercentMask { get; set; }
        public string LogErrorMask { get; set; }

        public override void OnDo()
        {
            Process process = new Process();
            process.StartInfo.FileName = ExpandEnvironmentVariables(FileName);
            process.StartInfo.WorkingDirectory = ExpandEnvironmentVariables(WorkingDirectory);
            process.StartInfo.Arguments = Arguments;

            // StartInfo.EnvironmentVariables starts as a copy of the current process environment;
            // entries from the base-class dictionary replace or extend it.
            foreach (string key in environmentVariables.Keys)
            {
                string value = environmentVariables[key];

                if (process.StartInfo.EnvironmentVariables.ContainsKey(key))
                {
                    process.StartInfo.EnvironmentVariables[key] = value;
                }
                else
                {
                    process.StartInfo.EnvironmentVariables.Add(key, value);
                }
            }

            foreach (StringPair stringPair in programEnvironmentVariables)
            {
                // The indexer adds or replaces, so if a key appears twice in the list, the later
                // pair wins.
                process.StartInfo.EnvironmentVariables[stringPair.Key] = stringPair.Value;
            }

            string logFilePath = "";
            // The path stays empty unless both settings are present, and an empty path later turns
            // off waiting and log reading altogether.
            if (!String.IsNullOrWhiteSpace(LogPath) && !String.IsNullOrWhiteSpace(LogPercentMask))
            {
                logFilePath = ExpandEnvironmentVariables(LogPath);

                // Delete log file (if exists)
                if (File.Exists(logFilePath))
                {
                    // Removing a leftover log keeps progress or error lines from an earlier run
                    // from being read as this run's output.
                    File.Delete(logFilePath);
                }
            }

            string str = "";
            foreach (string key in process.StartInfo.EnvironmentVariables.Keys)
            {
                str += "  " + key + "=" + process.StartInfo.EnvironmentVariables[key] + "\n";
            }
            Log.WriteInfo("Program indítása: " + process.StartInfo.FileName + "\n" +
                "Working directory: " + process.StartInfo.WorkingDirectory + "\n" +
                "Arguments: " + process.StartInfo.Arguments + "\n" +
                "Environment variables:\n" + str, false);

            // UseShellExecute must be false for the modified StartInfo.EnvironmentVariables to be
            // passed to the child process.
            process.StartInfo.UseShellExecute = false;
            process.Start();

            // Both conditions are required, so WaitForExit alone does not make the command wait
            // for the process to exit.
            if (WaitForExit && !String.IsNullOrWhiteSpace(logFilePath))
            {
                // Starting from the current time means the log is read as soon as its last write
                // time differs from this value.
                DateTime prevWriteTime = DateTime.Now;
                DateTime prevProgress = DateTime.Now;

                bool hasExited = false;
                while (!hasExited)
                {
                    // Taken before the log is read, so the log is read once more after the exit.
                    hasExited = process.HasExited;
                    Thread.Sleep(250);

                    if (File.Exists(logFilePath))
                    {
                        if (File.GetLastWriteTime(logFilePath) != prevWriteTime)
                        {
                            DateTime curLastWriteTime = File.GetLastWriteTime(logFilePath);
                            if (curLastWriteTime != prevWriteTime)
                            {
                                prevWriteTime = curLastWriteTime;

                                // Read file to memory
                                string txt;
                                // FileShare.ReadWrite lets the file be opened while the running
                                // program still holds it open for writing; the whole file is read
                                // again on every change.
                                using (FileStream fs = File.Open(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                {
                                    fs.Position = 0;
                                    byte[] buffer = new byte[fs.Length];
                                    fs.Read(buffer, 0, buffer.Length);

                                    // Decoded with Windows code page 1252; carriage returns are
                                    // removed so that splitting on \n handles both CRLF and LF
                                    // line endings.
                                    txt = Encoding.GetEncoding(1252).GetString(buffer).Replace("\r", "");
                                }

                                // Evaluate file
                                string[] tokens = txt.Split('\n');
                                string progressToken = "";
                                List<string> outputTokens = new List<string>();

                                foreach (string token in tokens)
                                {
                                    // Later matches overwrite earlier ones, so the progress shown
                                    // comes from the last progress line in the file.
                                    if (token.IndexOf(LogPercentMask) >= 0)
                                    {
                                        progressToken = token;
                                    }
                                    else
                                    {
                                        if (!String.IsNullOrWhiteSpace(LogErrorMask) && token.IndexOf(LogErrorMask) >= 0)
                                        {
                                            // The text shown is the line with its first
                                            // LogErrorMask.Length characters removed, which reads
                                            // cleanly when the line begins with the mask.
                                            reportRow.AddMessage("Hiba a program ('" + FileName + "') futása közben: " + token.Substring(LogErrorMask.Length));
                                            reportRow.Percent = 100;
                                            reportRow.Status = Report.Row.StatusEnum.Error;
                                            Publish();
                                            return;
                                        }

                                        outputTokens.Add(token);
                                    }
                                }

                                if (String.IsNullOrWhiteSpace(progressToken))
                                {
                                    reportRow.Percent = 0;
                                }
                                else
                                {
                                    string progr = progressToken.Substring(LogPercentMask.Length);
                                    try
                                    {
                                        progr = Extensions.GetFirstToken(Extensions.RemoveChar(progr, '.'));
                                        // The parsed number is clamped to 0..10000 and divided by
                                        // 100, so it counts hundredths of a percent: for example
                                        // 4567 gives 45.67 and 12000 gives 100; a parse failure
                                        // falls to the catch and sets 0.
                                        float pr = Math.Min(Math.Max(float.Parse(progr), 0f), 10000) / 100;

                                        if (reportRow.Percent != pr)
                                        {
                                            reportRow.Percent = pr;
                                            prevProgress = DateTime.Now;
                                        }
                                    }
                                    catch
                                    {
                                        reportRow.Percent = 0f;
                                    }
                                }

                                // Messages are matched to log lines by index: existing ones are
                                // overwritten and extra ones are appended, so the report mirrors
                                // the current non-progress lines on each read.
                                for (int i = 0; i < outputTokens.Count; i++)
                                {
                                    if (reportRow.Messages.Count <= i)
                                    {
                                        reportRow.AddMessage(outputTokens[i]);
                                    }
                                    else
                                    {
                                        reportRow.Messages[i].Text = outputTokens[i];
                                    }
                                }
                                Publish();
                            }
                        }
                    }
                }
            }

            // Reached when the process has exited, or right after Start when the command does not
            // wait.
            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
