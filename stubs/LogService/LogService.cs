/*
 * Stand-in for the log web service (a server outside this project; SOAP over HTTP, namespace
 * http://logservice.example/): a self-hosted endpoint with the client's contract that keeps what it
 * receives as files in the folder it is given: computers.txt (registered computers), log.txt (log
 * rows) and reports/<computer guid>/<time>.report.xml and .packages.xml (finished jobs).
 *
 * The same program hosts the vendor's toolbox web service stand-in (DesktopService.cs) on the same
 * data folder.
 *
 * Start: mono LogService.exe [folder] [update server folder]
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using GalbeMex.LogWebService;

namespace GalbeMex.Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class LogService : LogSoap
    {
        public const string DefaultUrl = "http://127.0.0.1:8781/toolbox/log.asmx";
        private readonly string folder;

        public LogService(string argFolder)
        {
            folder = argFolder;
            Directory.CreateDirectory(Path.Combine(folder, "reports"));
        }

        private void Append(string argFile, params object[] argFields)
        {
            string line = string.Join("\t", argFields).Replace("\r", "\\r").Replace("\n", "\\n");
            File.AppendAllText(Path.Combine(folder, argFile), line + Environment.NewLine);
        }

        public void RegisterComputer(string argCustomerTaxNumber, string argComputerGuid, string argFQDN, string argInfo)
        {
            Append("computers.txt", DateTime.Now.ToString("s"), argCustomerTaxNumber, argComputerGuid, argFQDN, argInfo);
        }

        public void WriteLog2(WriteLog2Request request)
        {
            var row = request.Body;
            Append("log.txt", row.argDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), row.argMachineGuid, row.argProgram, row.argSource, row.argType, row.argLevel, row.argCode, row.argMessage);
        }

        public void WriteReport2(string argComputerGuid, string argReport, string argPackages)
        {
            string dir = Path.Combine(folder, "reports", argComputerGuid);
            Directory.CreateDirectory(dir);
            string name = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"));
            File.WriteAllText(name + ".report.xml", argReport);
            File.WriteAllText(name + ".packages.xml", argPackages);
        }

        public static ServiceHost Start(string argUrl, string argFolder)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            var host = new ServiceHost(new LogService(argFolder));
            host.AddServiceEndpoint(typeof(LogSoap), binding, argUrl);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "logservice");
            string updatesFolder = Path.GetFullPath(args.Length > 1 ? args[1] : "updates");
            Start(DefaultUrl, folder);
            DesktopService.Start(DesktopService.DefaultUrl, folder, updatesFolder);
            Console.WriteLine("Log service stand-in on " + DefaultUrl + " and toolbox web service stand-in on " + DesktopService.DefaultUrl + ", keeping their data in " + folder + ", publishing into " + updatesFolder);
            System.Threading.Thread.Sleep(Timeout.Infinite);
        }
    }
}
