/*
 * Launches an external program with the configured path, working directory, arguments and
 * environment, writes the launch details to the diagnostic log, and can follow the program's
 * progress through a log file it writes. Monitoring needs WaitForExit, LogPath and LogPercentMask
 * together. The file is then re-read whenever its write time changes: a line containing the
 * percent mask sets the progress, a line containing the error mask, when one is set, ends the row
 * as Error, and other lines are mirrored into the row's messages. Without monitoring the row is
 * marked Finished right after the start, without waiting for the program.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public partial class StartProcess : Command
    {
        public String FileName { get; set; }
        public String WorkingDirectory { get; set; }
        public String Arguments { get; set; }
        public List<StringPair> EnvironmentVarialbes { get { return this.programEnvironmentVariables; } }
        public Boolean WaitForExit { get; set; }
        public String LogPath { get; set; }
        public String LogPercentMask { get; set; }
        public String LogErrorMask { get; set; }

        public override void OnDo()
        {
            Process p = new Process();
            p.StartInfo.FileName = this.ExpandEnvironmentVariables(FileName);
            p.StartInfo.WorkingDirectory = this.ExpandEnvironmentVariables(WorkingDirectory);
            // Unlike FileName and WorkingDirectory, Arguments is passed without
            // environment-variable expansion.
            p.StartInfo.Arguments = Arguments;

            // environmentVariables comes from the base class and is applied first; pairs in
            // programEnvironmentVariables are applied afterwards, so they win on the same key.
            foreach (String key in environmentVariables.Keys)
            {
                String value = environmentVariables[key];
                if (p.StartInfo.EnvironmentVariables.ContainsKey(key))
                {
                    p.StartInfo.EnvironmentVariables[key] = value;
                }
                else
                {
                    p.StartInfo.EnvironmentVariables.Add(key, value);
                }
            }

            foreach (StringPair environmentVariableKv in this.programEnvironmentVariables)
            {
                p.StartInfo.EnvironmentVariables[environmentVariableKv.Key] = environmentVariableKv.Value;
            }


            String logPath = "";
            // The log path stays empty unless both LogPath and LogPercentMask are set, and an
            // empty path switches monitoring off. An old log is deleted so that its content is not
            // read as progress of this run.
            if (!String.IsNullOrWhiteSpace(LogPath) && !String.IsNullOrWhiteSpace(LogPercentMask))
            {
                logPath = this.ExpandEnvironmentVariables(LogPath);
                if (File.Exists(logPath)) File.Delete(logPath);
            }

            String environmentVariablesText = "";
            foreach (String variable in p.StartInfo.EnvironmentVariables.Keys)
            {
                environmentVariablesText += "  " + variable + "=" + p.StartInfo.EnvironmentVariables[variable] + "\n";
            }

            GalbeMex.Diag.Log.WriteInfo("Program indítása: " + p.StartInfo.FileName + "\n" +
                "Working directory: " + p.StartInfo.WorkingDirectory + "\n" +
                "Arguments: " + p.StartInfo.Arguments + "\n" +
                "Environment variables:\n" + environmentVariablesText,
                false);

            // Environment variables in StartInfo are only honoured with UseShellExecute turned
            // off.
            p.StartInfo.UseShellExecute = false;
            p.Start();
            if (WaitForExit && !String.IsNullOrWhiteSpace(logPath))
            {
                // Starting from the current time, the log is parsed only when its last write time
                // differs from the one last seen.
                DateTime lastTime = DateTime.Now;

                while (!p.HasExited)
                {
                    Thread.Sleep(250);

                    if (File.Exists(logPath))
                    {
                        DateTime fileTime = File.GetLastWriteTime(logPath);

                        if (fileTime == lastTime) continue;

                        if (fileTime != lastTime)
                        {
                            lastTime = fileTime;

                            String content;
                            // ReadWrite sharing lets the file be opened while the program still
                            // has it open for writing. The whole file is decoded as code page
                            // 1252, and carriage returns are dropped so that splitting on line
                            // feeds yields the lines.
                            using (FileStream fs = File.Open(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                fs.Position = 0;
                                byte[] bs = new byte[fs.Length];
                                fs.Read(bs, 0, bs.Length);
                                content = System.Text.Encoding.GetEncoding(1252).GetString(bs).Replace("\r", "");
                            }

                            String[] lines = content.Split('\n');
                            String percentLine = "";

                            List<String> messages = new List<String>();
                            // Percent lines are not shown as messages, and the last one wins. An
                            // error line returns immediately while the program may still be
                            // running. Every other line, empty ones included, becomes a message.
                            foreach (String line in lines)
                            {
                                if (line.IndexOf(LogPercentMask) >= 0)
                                {
                                    percentLine = line;
                                    continue;
                                }

                                if (!String.IsNullOrWhiteSpace(LogErrorMask) && line.IndexOf(LogErrorMask) >= 0)
                                {
                                    this.reportRow.AddMessage("Hiba a program ('" + FileName + "') futása közben: " + line.Substring(LogErrorMask.Length));
                                    this.reportRow.Percent = 100;
                                    this.reportRow.Status = Report.Row.StatusEnum.Error;
                                    return;
                                }

                                messages.Add(line);
                            }

                            if (String.IsNullOrWhiteSpace(percentLine))
                            {
                                this.reportRow.Percent = 0;
                            }
                            else
                            {
                                String percentText = percentLine.Substring(LogPercentMask.Length);

                                try
                                {
                                    // The text after the mask is parsed and clamped to 0..100.
                                    // With mask "PCT:", the line "PCT:42" gives 42 and "PCT:150"
                                    // gives 100, while text that does not parse resets the
                                    // progress to 0.
                                    Single percent = Math.Min(Math.Max(Single.Parse(percentText), 0), 100);
                                    if (this.reportRow.Percent != percent)
                                    {
                                        this.reportRow.Percent = percent;
                                    }
                                }
                                catch
                                {
                                    this.reportRow.Percent = 0;
                                }
                            }

                            // Messages are matched by position. Since the whole log is re-read
                            // each time, existing report messages are overwritten with the current
                            // lines and only lines beyond them are appended.
                            for (int i = 0; i < messages.Count; i++)
                            {
                                if (this.reportRow.Messages.Count <= i)
                                {
                                    this.reportRow.AddMessage(messages[i]);
                                }
                                else
                                {
                                    this.reportRow.Messages[i].Text = messages[i];
                                }
                            }
                        }
                    }
                }
            }

            // This is reached after the program exits when the log is monitored, or straight after
            // the start otherwise.
            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
        }

        private List<StringPair> programEnvironmentVariables = new List<StringPair>();

        public StartProcess()
        {

        }
    }
}
