using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace GalbeMex.Tests.Service
{
    /// <summary>
    /// Starts the update server (python3's http.server on tests/data/updates) and the toolbox
    /// service in this process, with %programfiles% in a temp folder.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public const string UpdateServerUrl = "http://127.0.0.1:8780/";
        public readonly string ProgramFiles = Path.Combine(Path.GetTempPath(), "pf_" + Guid.NewGuid().ToString("N"));
        public readonly GalbeMex.Toolbox.Service.RemotingClient Settings;
        public readonly GalbeMex.Toolbox.Installer.RemotingClient Installer;
        private readonly Process updateServer;
        internal readonly GalbeMex.Toolbox.Service.Service Service;

        public static string RepositoryFile(string argPath)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "GalbeMex.sln"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, argPath);
        }

        public ServiceFixture()
        {
            Directory.CreateDirectory(ProgramFiles);
            Environment.SetEnvironmentVariable("programfiles", ProgramFiles);
            Environment.SetEnvironmentVariable("temp", Path.GetTempPath());
            Library.LogServiceStandIn.Read("");
            updateServer = Process.Start(new ProcessStartInfo("sh", "-c \"exec python3 -m http.server 8780 --bind 127.0.0.1 --directory " + RepositoryFile("tests/data/updates") + " >/dev/null 2>&1\"") { UseShellExecute = false });
            for (int i = 0; i < 100; i++, System.Threading.Thread.Sleep(100))
                try { new System.Net.Sockets.TcpClient("127.0.0.1", 8780).Close(); break; } catch (System.Net.Sockets.SocketException) { }
            // As the service's Program does at start; it also loads every setting before one is saved.
            GalbeMex.Diag.Log.WriteSystemInfo(GalbeMex.Toolbox.Service.Properties.Settings.Default, 't');
            Service = new GalbeMex.Toolbox.Service.Service();
            // Opened off the test thread: WCF hosts dispatch to the synchronization context they open on.
            System.Threading.Tasks.Task.Run(() => Service.Start(new string[0])).Wait();
            Settings = new GalbeMex.Toolbox.Service.RemotingClient();
            Installer = new GalbeMex.Toolbox.Installer.RemotingClient();
            // Mono's NetTcp client connects when its channel is made and the listener takes one
            // connection at a time, so each client opens its channel at once.
            Installer.IsWorkInProgress();
            Settings.SetSetting("UpdaterServerURL", UpdateServerUrl);
            Settings.SetSetting("CustomerId", "");
            System.Threading.Thread.Sleep(500);
        }

        public void Dispose()
        {
            Service.StopThreads();
            if (!updateServer.HasExited) updateServer.Kill();
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
