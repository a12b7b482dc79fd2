using System;
using System.IO;

namespace GalbeMex.Tests.Library
{
    /// <summary>
    /// One log web service stand-in for the whole test run; Log's clients reach it through LogWebServiceURL.
    /// </summary>
    public static class LogServiceStandIn
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "logservice_" + Guid.NewGuid().ToString("N"));
        private static readonly object host = Start();

        private static object Start()
        {
            const string url = "http://127.0.0.1:8781/toolbox/log.asmx";
            Environment.SetEnvironmentVariable("LogWebServiceURL", url);
            return GalbeMex.Stubs.LogService.Start(url, Folder);
        }

        public static string Read(string argFile)
        {
            string path = Path.Combine(Folder, argFile);
            return host != null && File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }
}
