/*
 * Stand-in for the vendor's toolbox web service that the desktop's developer tools call (the
 * Desktop contract, SOAP over HTTP). It keeps software groups, softwares, editor packages and
 * customers in data.xml of the folder it is given (a new folder gets a copy of seed/), the
 * packages' files and scripts under packages/<name>/, publishes a package as <name>.zip and an
 * entry of public.xml in the update server's folder, and reads the computers and their installed
 * packages from what the log service stand-in received (computers.txt, reports/).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using static GalbeMex.Toolbox.Database;

namespace GalbeMex.Stubs
{
    /// <summary>
    /// Each call loads data.xml afresh, changes the lists, and writes the whole file back. The host
    /// uses one service instance with single concurrency, so calls don't overlap. New ids are one
    /// more than the largest existing id, so an empty list gives 1. Linked fills the software and
    /// group references that XML doesn't store, before packages are returned or published.
    /// public.xml keeps one entry for each software. Computers come from tab-separated lines of
    /// computers.txt (time, tax number, guid, name), matched to a customer's tax number with dashes
    /// removed. A computer's id is the 1-based position where its guid first appears in that file,
    /// and the newest report is the last file by name. The operations this class does not handle
    /// throw NotSupportedException.
    /// </summary>
    public class DesktopData
    {
        public List<SoftwareGroup> SoftwareGroups = new List<SoftwareGroup>();
        public List<Software> Softwares = new List<Software>();
        public List<EditorPackage> Packages = new List<EditorPackage>();
        public List<Customer> Customers = new List<Customer>();
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class DesktopService : Desktop
    {
        public const string DefaultUrl = "http://127.0.0.1:8781/toolbox/desktop.svc";
        private readonly string folder;
        private readonly string updatesFolder;
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(DesktopData));

        public DesktopService(string argFolder, string argUpdatesFolder)
        {
            folder = argFolder;
            updatesFolder = argUpdatesFolder;
            // A new data folder starts from seed/ beside the program: the software group, the update
            // server's softwares (Hello, Tools, Broken), the package tools_2.0.0.0 with its scripts
            // and file, and one customer.
            if (!File.Exists(DataFile))
                CopyFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed"), folder);
        }

        private static void CopyFiles(string argFrom, string argTo)
        {
            foreach (string file in Directory.GetFiles(argFrom, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(argTo, file.Substring(argFrom.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        private string DataFile { get { return Path.Combine(folder, "data.xml"); } }

        private string PackageDirectory(string argName)
        {
            return Path.Combine(folder, "packages", argName.Replace('\\', '/'));
        }

        private DesktopData Load()
        {
            if (!File.Exists(DataFile)) return new DesktopData();
            using (var reader = File.OpenRead(DataFile))
                return (DesktopData)serializer.Deserialize(reader);
        }

        private void Save(DesktopData argData)
        {
            using (var writer = File.Create(DataFile))
                serializer.Serialize(writer, argData);
        }

        /// <summary>
        /// The records with the software (and its group) that they hang on.
        /// </summary>
        private static List<Software> Linked(DesktopData argData)
        {
            argData.Softwares.ForEach(s => s.SoftwareGroup = argData.SoftwareGroups.FirstOrDefault(g => g.Id == s.SoftwareGroupId));
            argData.Packages.ForEach(p => p.Software = argData.Softwares.FirstOrDefault(s => s.Id == p.SoftwareId));
            return argData.Softwares;
        }

        public List<SoftwareGroup> ReadSoftwareGroups()
        {
            return Load().SoftwareGroups;
        }

        public List<Software> ReadSoftwares()
        {
            return Linked(Load());
        }

        public int WriteSoftware(int argId, int argSoftwareGroupId, string argName, int argDefaultPackageId, int argPublicPackageId)
        {
            DesktopData data = Load();
            data.Softwares.RemoveAll(s => s.Id == argId);
            int id = argId != 0 ? argId : data.Softwares.Select(s => s.Id).DefaultIfEmpty().Max() + 1;
            data.Softwares.Add(new Software(id, argSoftwareGroupId, argName, argDefaultPackageId, argPublicPackageId));
            Save(data);
            return id;
        }

        public List<EditorPackage> ReadEditorPackages(bool argReadFiles)
        {
            DesktopData data = Load();
            Linked(data);
            if (!argReadFiles) data.Packages.ForEach(p => p.Files.Clear());
            return data.Packages;
        }

        public EditorPackage ReadEditorPackage(Guid argComputerGuid, int argPackageId, string argPackageName)
        {
            DesktopData data = Load();
            Linked(data);
            return data.Packages.Single(p => p.Id == argPackageId);
        }

        public int CreatePackage(EditorPackage argSourcePackage, EditorPackage argPackage)
        {
            DesktopData data = Load();
            argPackage.Id = data.Packages.Select(p => p.Id).DefaultIfEmpty().Max() + 1;
            argPackage.Status = 200;
            argPackage.Modified = DateTime.Now;
            argPackage.Files = argPackage.Files ?? new List<EditorPackage.File>();
            EditorPackage source = argSourcePackage == null ? null : data.Packages.FirstOrDefault(p => p.Id == argSourcePackage.Id);
            Directory.CreateDirectory(Path.Combine(PackageDirectory(argPackage.Name), "files"));
            if (source != null)
            {
                argPackage.InstallXml = source.InstallXml;
                argPackage.UninstallXml = source.UninstallXml;
                argPackage.UpdateXml = source.UpdateXml;
                argPackage.VersionInfo = source.VersionInfo;
                argPackage.Files = source.Files;
                CopyFiles(Path.Combine(PackageDirectory(source.Name), "files"), Path.Combine(PackageDirectory(argPackage.Name), "files"));
            }
            data.Packages.Add(argPackage);
            Save(data);
            return argPackage.Id;
        }

        public EditorPackage DeletePackageFile(int argPackageId, string argPackageName, string argPackageFileName)
        {
            DesktopData data = Load();
            EditorPackage package = data.Packages.Single(p => p.Id == argPackageId);
            File.Delete(Path.Combine(PackageDirectory(argPackageName), "files", argPackageFileName.Replace('\\', '/')));
            package.Files.RemoveAll(f => f.PackageFileName == argPackageFileName);
            Save(data);
            return package;
        }

        public void CreatePackageDirectory(string argDirectory)
        {
            Directory.CreateDirectory(PackageDirectory(argDirectory));
        }

        public void WritePackageScripts(string argPackageName, string argInstallXml, string argUninstallXml, string argUpdateXml, string argVersionInfo)
        {
            string directory = PackageDirectory(argPackageName);
            File.WriteAllText(Path.Combine(directory, "install.xml"), argInstallXml ?? "");
            File.WriteAllText(Path.Combine(directory, "uninstall.xml"), argUninstallXml ?? "");
            File.WriteAllText(Path.Combine(directory, "update.xml"), argUpdateXml ?? "");
            File.WriteAllText(Path.Combine(directory, "version_info.html"), argVersionInfo ?? "");
        }

        public void ZipPackage(string argPackageName)
        {
            string zip = Path.Combine(updatesFolder, argPackageName + ".zip");
            File.Delete(zip);
            ZipFile.CreateFromDirectory(PackageDirectory(argPackageName), zip);
        }

        /// <summary>
        /// Keeps the package and publishes it: its entry in the update server's public.xml.
        /// </summary>
        public void WritePackage(Guid argComputerGuid, EditorPackage argPackage)
        {
            DesktopData data = Load();
            argPackage.Modified = DateTime.Now;
            foreach (EditorPackage.File file in argPackage.Files)
            {
                var info = new FileInfo(Path.Combine(PackageDirectory(argPackage.Name), "files", file.PackageFileName.Replace('\\', '/')));
                if (!info.Exists) continue;
                file.PackageFileSize = info.Length;
                file.PackageFileDateTime = info.LastWriteTime;
                file.PackageFileHash = GalbeMex.Utils.ComputeFileHash(info.FullName);
            }
            data.Packages.RemoveAll(p => p.Id == argPackage.Id);
            data.Packages.Add(argPackage);
            Save(data);

            Linked(data);
            var catalogueSerializer = new XmlSerializer(typeof(List<StorePackage>));
            string catalogue = Path.Combine(updatesFolder, "public.xml");
            var entries = File.Exists(catalogue) ? StorePackage.ClientXmlToStorePackageXmlFromString(File.ReadAllText(catalogue)) : new List<StorePackage>();
            entries.RemoveAll(p => p.SoftwareId == argPackage.SoftwareId);
            entries.Add(new StorePackage
            {
                Name = argPackage.Name + ".zip", GroupName = argPackage.Software?.SoftwareGroup?.Name, SoftwareName = argPackage.Software?.Name,
                SoftwareId = argPackage.SoftwareId, Version = argPackage.Version, Type = argPackage.Type,
                Hidden = argPackage.Hidden, Exclusive = argPackage.Exclusive, Automatic = argPackage.Automatic
            });
            using (var writer = File.Create(catalogue))
                catalogueSerializer.Serialize(writer, entries);
        }

        /// <summary>
        /// The customers, each with the computers registered under its tax number (computers.txt).
        /// </summary>
        public List<Customer> ReadCustomers()
        {
            List<Customer> customers = Load().Customers;
            string registered = Path.Combine(folder, "computers.txt");
            var lines = File.Exists(registered) ? File.ReadAllLines(registered).Select(l => l.Split('\t')).Where(f => f.Length >= 4).ToList() : new List<string[]>();
            var guids = lines.Select(f => f[2]).Distinct().ToList();
            foreach (Customer customer in customers)
                customer.Computers = guids
                    .Select(g => new { Id = guids.IndexOf(g) + 1, Line = lines.Last(f => f[2] == g) })
                    .Where(c => c.Line[1].Replace("-", "") == customer.TaxNumber)
                    .Select(c => new Computer { Id = c.Id, CustomerId = customer.Id, Guid = Guid.Parse(c.Line[2]), Name = c.Line[3], DateTime = DateTime.Parse(c.Line[0]) })
                    .ToList();
            return customers;
        }

        /// <summary>
        /// The packages.xml of each computer's newest report, by customer and computer id (0: any).
        /// </summary>
        public Dictionary<int, Dictionary<int, List<ClientPackage>>> ReadInstalledPackages(int argCustomerId, int argComputerId)
        {
            var result = new Dictionary<int, Dictionary<int, List<ClientPackage>>>();
            foreach (Customer customer in ReadCustomers().Where(c => argCustomerId == 0 || c.Id == argCustomerId))
            {
                var computers = new Dictionary<int, List<ClientPackage>>();
                foreach (Computer computer in customer.Computers.Where(c => argComputerId == 0 || c.Id == argComputerId))
                {
                    string reports = Path.Combine(folder, "reports", computer.Guid.ToString());
                    string newest = Directory.Exists(reports) ? Directory.GetFiles(reports, "*.packages.xml").OrderBy(f => f).LastOrDefault() : null;
                    if (newest != null)
                        computers[computer.Id] = ClientPackage.ClientXmlToClientPackageXmlFromString(File.ReadAllText(newest));
                }
                result[customer.Id] = computers;
            }
            return result;
        }

        public void DeleteSoftware(int argId) { throw new NotSupportedException(); }
        public List<GalbeMex.Diag.Log.Row> ReadLog(int argStartRow, int argEndRow, string argStartDateTime, string argEndDateTime, string argCustomerTaxNumber, string argComputerGuid, string argProgram, string argSource, int argType, int argLevel, string argMessage) { throw new NotSupportedException(); }
        public string ReadComputerInfo(string argComputerGuid) { throw new NotSupportedException(); }
        public void DeleteComputer(Guid argComputerGuid) { throw new NotSupportedException(); }
        public List<Licence> ReadLicences(int argCustomerId) { throw new NotSupportedException(); }
        public void WriteLicences(int argCustomerId, List<Licence> argLicences) { throw new NotSupportedException(); }
        public void UpdateLicences() { throw new NotSupportedException(); }

        public static ServiceHost Start(string argUrl, string argFolder, string argUpdatesFolder)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            var host = new ServiceHost(new DesktopService(argFolder, argUpdatesFolder));
            host.AddServiceEndpoint(typeof(Desktop), binding, argUrl);
            host.Open();
            return host;
        }
    }
}
