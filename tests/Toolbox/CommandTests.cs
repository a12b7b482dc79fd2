/*
 * Tests each installer command against a fresh temporary directory, which the constructor creates
 * and Dispose removes. Commands run through Run, which records the row's percent every time the
 * command publishes progress. Each test then checks the returned row's status and messages and the
 * files left on disk. Several tests start real processes such as /bin/sh and a copy of /bin/sleep,
 * so they need a Unix-like system. The last test serializes a Script to XML and back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GalbeMex.Toolbox.Installer;
using GalbeMex.Toolbox.Installer.Commands;
using Xunit;

namespace GalbeMex.Tests.Toolbox
{
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// The name is random per instance, and xUnit builds a new instance for each test, so no
        /// two tests share the directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cmdtest_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every percent seen by the publish callback, in order. The StartProcess test looks for
        /// 42.5 here.
        /// </summary>
        private readonly List<float> published = new List<float>();

        public CommandTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Errors during cleanup are swallowed, so a file still held open cannot fail the test
            // at teardown.
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>
        /// Runs the command as WorkerThread does: one report row a command, then Do.
        /// </summary>
        private Report.Row Run(Command argCommand, Dictionary<string, string> argVariables = null)
        {
            var report = new Report();
            report.Rows.Add(new Report.Row(argCommand.Id, argCommand.Description));
            // Do gets dir as its first argument and a variables map that is never null. Its
            // callback snapshots Rows[0].Percent, so published shows what the command had stored
            // in its row at each publish.
            var row = argCommand.Do(dir, report, argVariables ?? new Dictionary<string, string>(), () => published.Add(report.Rows[0].Percent));
            return row;
        }

        [Fact]
        public void CopyFilesCopiesTheTreeIntoTheTarget()
        {
            Directory.CreateDirectory(Path.Combine(dir, "src", "sub"));
            File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "a");
            File.WriteAllText(Path.Combine(dir, "src", "sub", "b.txt"), "b");
            // The target is given as %TARGET%, so this also checks that paths are expanded from
            // the variables map. The file in sub proves that the copy recurses and keeps relative
            // paths.
            var row = Run(new CopyFiles { FileName = "*.txt", SourceDirectory = Path.Combine(dir, "src"), TargetDirectory = "%TARGET%" },
                new Dictionary<string, string> { { "TARGET", Path.Combine(dir, "dst") } });
            Assert.Equal(Report.Row.StatusEnum.Finished, row.Status);
            Assert.Equal("b", File.ReadAllText(Path.Combine(dir, "dst", "sub", "b.txt")));
            Assert.Equal(100f, row.Percent);

            // A source directory given with a trailing separator.
            Run(new CopyFiles { FileName = "*.txt", SourceDirectory = Path.Combine(dir, "src") + "/", TargetDirectory = Path.Combine(dir, "dst2") });
            // Both forms of the source path must produce dst2/sub/b.txt, so the relative path is
            // worked out the same way with or without the trailing separator.
            Assert.Equal("b", File.ReadAllText(Path.Combine(dir, "dst2", "sub", "b.txt")));
        }

        [Fact]
        public void DirectoriesAreCreatedAndDeleted()
        {
            // The path a is two levels deep, so CreateDirectories must also create the missing
            // parent.
            string a = Path.Combine(dir, "a", "b"), c = Path.Combine(dir, "c");
            var create = new CreateDirectories();
            create.Directories.Add(a);
            create.Directories.Add(c);
            Assert.Equal(Report.Row.StatusEnum.Finished, Run(create).Status);
            Assert.True(Directory.Exists(a) && Directory.Exists(c));

            // This file makes the tree under a non-empty. With OnlyEmpty set, the command must
            // leave that tree in place and still remove the empty c.
            File.WriteAllText(Path.Combine(a, "f.txt"), "x");
            var onlyEmpty = new DeleteDirectories { OnlyEmpty = true };
            onlyEmpty.Directories.Add(Path.Combine(dir, "a"));
            onlyEmpty.Directories.Add(c);
            Run(onlyEmpty);
            Assert.True(Directory.Exists(a));
            Assert.False(Directory.Exists(c));

            // Without OnlyEmpty the whole tree is removed, including the file inside it.
            var all = new DeleteDirectories();
            all.Directories.Add(Path.Combine(dir, "a"));
            Assert.Equal(Report.Row.StatusEnum.Finished, Run(all).Status);
            Assert.False(Directory.Exists(a));
        }

        [Fact]
        public void DeleteFilesDeletesMatchingFilesRecursively()
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.log"), "");
            File.WriteAllText(Path.Combine(dir, "sub", "b.log"), "");
            File.WriteAllText(Path.Combine(dir, "keep.txt"), "");
            // The non-recursive pass removes only the top-level a.log, so sub/b.log must survive
            // it.
            Run(new DeleteFiles { Directory = dir, FileName = "*.log", Recursive = false });
            Assert.True(File.Exists(Path.Combine(dir, "sub", "b.log")));
            Assert.Equal(Report.Row.StatusEnum.Finished, Run(new DeleteFiles { Directory = dir, FileName = "*.log", Recursive = true }).Status);
            // After the recursive pass, keep.txt must be the only file left anywhere under dir, so
            // files that don't match the mask are spared.
            Assert.Equal(new[] { "keep.txt" }, Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(Path.GetFileName));
        }

        [Fact]
        public void WriteFileExpandsItsDataOnlyWhenAsked()
        {
            var vars = new Dictionary<string, string> { { "CS_PACKAGE_NAME", "pkg.zip" } };
            // Without ExpandData the placeholder is written literally, even though the variable is
            // defined.
            Run(new WriteFile { FilePath = Path.Combine(dir, "plain.txt"), Data = "%CS_PACKAGE_NAME%" }, vars);
            Run(new WriteFile { FilePath = Path.Combine(dir, "expanded.txt"), Data = "name=%CS_PACKAGE_NAME%", ExpandData = true }, vars);
            Assert.Equal("%CS_PACKAGE_NAME%", File.ReadAllText(Path.Combine(dir, "plain.txt")));
            Assert.Equal("name=pkg.zip", File.ReadAllText(Path.Combine(dir, "expanded.txt")));
        }

        [Fact]
        public void StartProcessWaitsAndReadsPercentAndErrorMasksFromItsLog()
        {
            string log = Path.Combine(dir, "setup.log");
            // The script logs a progress line and then sleeps a second, which gives the log
            // reading time to see it. done.txt is written last, so its presence proves WaitForExit
            // held the command until the process ended.
            var ok = new StartProcess { FileName = "/bin/sh", WorkingDirectory = dir, WaitForExit = true, LogPath = log, LogPercentMask = "PROGRESS:", LogErrorMask = "ERROR:",
                Arguments = "-c \"echo started > setup.log; echo 'PROGRESS: 42.50 %' >> setup.log; sleep 1; echo done > done.txt\"" };
            var row = Run(ok);
            Assert.Equal(Report.Row.StatusEnum.Finished, row.Status);
            Assert.True(File.Exists(Path.Combine(dir, "done.txt")));
            // 42.5 must reach the publish callback, so the number after the percent mask is parsed
            // from the log line.
            Assert.Contains(42.5f, published);
            // The first log line, which matches neither mask, is expected to be the row's first
            // message.
            Assert.Equal("started", row.Messages[0].Text);

            // Here the shell exits normally after its sleep, so the Error status can only come
            // from the error mask in the log.
            var failing = new StartProcess { FileName = "/bin/sh", WorkingDirectory = dir, WaitForExit = true, LogPath = log, LogPercentMask = "PROGRESS:", LogErrorMask = "ERROR:",
                Arguments = "-c \"echo 'ERROR: disk full' > setup.log; sleep 2\"" };
            row = Run(failing);
            Assert.Equal(Report.Row.StatusEnum.Error, row.Status);
            // Only the end of the message is checked, which leaves open whatever text the command
            // puts before the error.
            Assert.Contains(row.Messages, m => m.Text.EndsWith(" disk full"));

            // The error line is written, and the program ends, while the report of the line before
            // is still being published.
            var late = new StartProcess { FileName = "/bin/sh", WorkingDirectory = dir, WaitForExit = true, LogPath = log, LogPercentMask = "PROGRESS:", LogErrorMask = "ERROR:",
                Arguments = "-c \"echo started > setup.log; sleep 0.3; echo 'ERROR: disk full' >> setup.log\"" };
            var report = new Report();
            report.Rows.Add(new Report.Row(late.Id, late.Description));
            // Each publish sleeps 800 ms, longer than the process takes to write its error line
            // and exit. The error must still be picked up after the slow publish instead of being
            // lost once the process has ended.
            row = late.Do(dir, report, new Dictionary<string, string>(), () => System.Threading.Thread.Sleep(800));
            Assert.Equal(Report.Row.StatusEnum.Error, row.Status);
        }

        [Fact]
        public void StopProcessKillsTheProcessRunFromTheNamedFile()
        {
            // A uniquely named copy of sleep gives a process name that nothing else uses, so
            // StopProcess can only match this process.
            string copy = Path.Combine(dir, "sleep_" + Guid.NewGuid().ToString("N"));
            File.Copy("/bin/sleep", copy);
            Process.Start("chmod", "+x " + copy).WaitForExit();
            var process = Process.Start(copy, "30");
            try
            {
                // The name is passed upper-cased, so the command's match must ignore case.
                Assert.Equal(Report.Row.StatusEnum.Finished, Run(new StopProcess { ProcessName = Path.GetFileName(copy).ToUpper() }).Status);
                // The killed process gets up to five seconds to exit. The finally block kills it
                // if the command did not.
                Assert.True(process.WaitForExit(5000));
            }
            finally
            {
                if (!process.HasExited) process.Kill();
            }
        }

        [Fact]
        public void InstallComDllsHandsEachFileToRegsvr32()
        {
            // The system variable points the command at the repository's stubs/system folder,
            // where each regsvr32 call is recorded in registered.txt. The file is deleted first so
            // that only this run's lines are read.
            string system = GalbeMex.Tests.Service.ServiceFixture.RepositoryFile("stubs/system");
            File.Delete(Path.Combine(system, "registered.txt"));
            Directory.CreateDirectory(Path.Combine(dir, "Mine"));
            File.WriteAllText(Path.Combine(dir, "Mine", "com.dll"), "");
            File.WriteAllText(Path.Combine(dir, "b.dll"), "");
            var command = new InstallComDlls();
            command.Files.Add(@"%TARGET%\Mine\com.dll");
            command.Files.Add(Path.Combine(dir, "b.dll"));
            var variables = new Dictionary<string, string> { { "system", system }, { "TARGET", dir } };
            Assert.Equal(Report.Row.StatusEnum.Finished, Run(command, variables).Status);
            // The %TARGET% entry keeps its backslashes after expansion. Each file gets one call,
            // in list order, with "/s " before the path.
            Assert.Equal(new[] { "/s " + dir + @"\Mine\com.dll", "/s " + Path.Combine(dir, "b.dll") }, File.ReadAllLines(Path.Combine(system, "registered.txt")));

            // A library that regsvr32 can't load.
            var missing = new InstallComDlls();
            missing.Files.Add(Path.Combine(dir, "missing.dll"));
            // A library file that does not exist must give an Error row, so the command has to
            // check regsvr32's outcome.
            Assert.Equal(Report.Row.StatusEnum.Error, Run(missing, variables).Status);
        }

        /// <summary>
        /// Needs the README's InstallUtil.exe stand-in in the framework directory.
        /// </summary>
        [Fact]
        public void InstallServiceRunsTheInstallersOfTheAssembly()
        {
            // The directory is joined directly to the file name, so GetFrameworkDirectory must
            // return a path that ends with a separator.
            Assert.True(File.Exists(GalbeMex.Core.Utils.Utils.GetFrameworkDirectory() + "InstallUtil.exe"), "README: link stubs/system/InstallUtil.exe into the framework directory");
            string svc = Path.Combine(dir, "Svc");
            Directory.CreateDirectory(svc);
            // Compiles a small executable with one RunInstaller class. Its Install writes
            // installed.txt next to the assembly and prints a line, so the test can check both
            // that the installer ran and that its console output reached the row's messages.
            var compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new System.CodeDom.Compiler.CompilerParameters(new[] { "System.dll", "System.Configuration.Install.dll" }, Path.Combine(svc, "MySvc.exe")) { GenerateExecutable = true },
                "using System.Collections; using System.ComponentModel; using System.IO;" +
                "[RunInstaller(true)] public class MyInstaller : System.Configuration.Install.Installer {" +
                "  public override void Install(IDictionary argState) { base.Install(argState); File.WriteAllText(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), \"installed.txt\"), \"installed\"); System.Console.WriteLine(\"MyInstaller ran\"); } }" +
                "public static class Program { public static void Main() { } }");
            Assert.Empty(compiled.Errors);
            var row = Run(new InstallService { FilePath = @"%TARGET%\Svc\MySvc.exe" }, new Dictionary<string, string> { { "TARGET", dir } });
            Assert.Equal(Report.Row.StatusEnum.Finished, row.Status);
            Assert.Contains("MyInstaller ran", string.Join("\n", row.Messages.Select(m => m.Text)));
            Assert.Equal("installed", File.ReadAllText(Path.Combine(svc, "installed.txt")));
        }

        [Fact]
        public void CreateIconSavesTheShortcut()
        {
            string link = Path.Combine(dir, "Toolbox.lnk");
            var row = Run(new CreateIcon { FileName = link, Target = "%programfiles%/Toolbox.exe", Arguments = "--install", IconDescription = "Toolbox", WorkingDirectory = dir, IconPath = "%programfiles%/Toolbox.ico" });
            Assert.Equal(Report.Row.StatusEnum.Finished, row.Status);
            // The saved shortcut is read as text lines and must contain an Arguments=--install
            // line.
            Assert.Contains("Arguments=--install", File.ReadAllLines(link));
        }

        [Fact]
        public void AnExceptionInOnDoLeavesTheRowInError()
        {
            // DeleteFiles on a missing directory throws while the command runs. Do must catch this
            // and return an Error row with the exception's type name in its first message.
            var row = Run(new DeleteFiles { Directory = Path.Combine(dir, "missing"), FileName = "*" });
            Assert.Equal(Report.Row.StatusEnum.Error, row.Status);
            Assert.Contains("DirectoryNotFoundException", row.Messages[0].Text);
        }

        [Fact]
        public void AScriptKeepsItsCommandsThroughXml()
        {
            var script = new Script();
            // Two different command types in one list check that XmlSerializer rebuilds each
            // concrete type from the XML, not just the base type.
            script.Commands.Add(new CopyFiles { Description = "copy", FileName = "*.dll", TargetDirectory = "%programfiles%\\App" });
            var start = new StartProcess { Description = "run", FileName = "setup.exe", WaitForExit = true };
            start.EnvironmentVarialbes.Add(new StringPair("MODE", "silent"));
            script.Commands.Add(start);
            var serializer = new XmlSerializer(typeof(Script));
            var writer = new StringWriter();
            serializer.Serialize(writer, script);
            var back = (Script)serializer.Deserialize(new StringReader(writer.ToString()));
            var copy = Assert.IsType<CopyFiles>(back.Commands[0]);
            Assert.Equal("%programfiles%\\App", copy.TargetDirectory);
            var run = Assert.IsType<StartProcess>(back.Commands[1]);
            Assert.True(run.WaitForExit);
            Assert.Equal("silent", run.EnvironmentVarialbes.Single().Value);
        }
    }
}
