using System;
using System.IO;

namespace GalbeMex.Tests.Library
{
    /// <summary>
    /// One log web service stand-in and one toolbox web service stand-in, on the same data folder,
    /// for the whole test run; the clients reach them through LogWebServiceURL, DesktopWebServiceURL
    /// and PackageUploadURL. The toolbox stand-in publishes into UpdatesFolder.
    /// </summary>
    public static class LogServiceStandIn
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "logservice_" + Guid.NewGuid().ToString("N"));
        public static readonly string UpdatesFolder = Path.Combine(Folder, "updates");
        private static readonly object host = Start();

        private static object Start()
        {
            const string url = "http://127.0.0.1:8781/toolbox/log.asmx";
            Environment.SetEnvironmentVariable("LogWebServiceURL", url);
            Environment.SetEnvironmentVariable("DesktopWebServiceURL", GalbeMex.Stubs.DesktopService.DefaultUrl);
            Environment.SetEnvironmentVariable("PackageUploadURL", new Uri(Path.Combine(Folder, "packages") + "/").AbsoluteUri);
            Directory.CreateDirectory(UpdatesFolder);
            GalbeMex.Stubs.DesktopService.Start(GalbeMex.Stubs.DesktopService.DefaultUrl, Folder, UpdatesFolder);
            return GalbeMex.Stubs.LogService.Start(url, Folder);
        }

        public static string Read(string argFile)
        {
            string path = Path.Combine(Folder, argFile);
            return host != null && File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }
}
