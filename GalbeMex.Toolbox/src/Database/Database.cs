/*
 * The toolbox's data types: packages of the update server's catalogue (StorePackage), the ones a
 * computer has installed (ClientPackage, kept in packages.xml), the package editor's packages and
 * the software, customer, computer and licence records of the vendor's web service. They cross WCF
 * (data contracts) and are kept as XML (XmlSerializer).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GalbeMex.Toolbox
{
    /// <summary>
    /// The toolbox's data types, and the readers of the installer's XML files into package lists.
    /// </summary>
    public class Database
    {
        /// <summary>
        /// packages.xml, the installed packages of this computer, read from its file.
        /// </summary>
        public static List<ClientPackage> ClientXmlToClientPackageXml(string argFileName)
        {
            // Reads the whole file into memory and hands the text to ClientPackage's reader, so a
            // missing file throws here. Nothing is repaired: callers that want one entry per
            // software must still call RepairClientPackageList.
            return ClientPackage.ClientXmlToClientPackageXmlFromString(File.ReadAllText(argFileName));
        }

        /// <summary>
        /// Reads no file: it passes the XML text straight to StorePackage's static reader.
        /// </summary>
        public static List<StorePackage> ClientXmlToStorePackageXmlFromString(string argXml)
        {
            return StorePackage.ClientXmlToStorePackageXmlFromString(argXml);
        }

        /// <summary>
        /// KnownType lets the data contract serializer carry ClientPackage and EditorPackage
        /// wherever StorePackage is declared. XmlInclude names only ClientPackage, so ClientPackage
        /// is the only subclass that XmlSerializer can write through a StorePackage-typed list.
        /// </summary>
        [DataContract(Namespace = "http://database.toolbox.example")]
        [KnownType(typeof(ClientPackage))]
        [KnownType(typeof(EditorPackage))]
        [XmlInclude(typeof(ClientPackage))]
        public class StorePackage
        {
            [DataMember] public string Name { get; set; }
            [DataMember] public string GroupName { get; set; }
            [DataMember] public string SoftwareName { get; set; }
            [DataMember] public int SoftwareId { get; set; }
            /// <summary>
            /// RepairClientPackageList compares this with the &gt; operator, so that type's
            /// operator decides which entry counts as newest.
            /// </summary>
            [DataMember] public GalbeMex.Version Version { get; set; }
            [DataMember] public int Type { get; set; }
            [DataMember] public bool Hidden { get; set; }
            [DataMember] public bool Exclusive { get; set; }
            [DataMember] public bool Automatic { get; set; }

            /// <summary>
            /// The update server's catalogue ({CustomerId}.xml, public.xml) as a package list.
            /// </summary>
            public static List<StorePackage> ClientXmlToStorePackageXmlFromString(string argXml)
            {
                // XmlSerializer's default root for List<StorePackage> is ArrayOfStorePackage.
                // Malformed or differently rooted text throws InvalidOperationException.
                using (var reader = new StringReader(argXml))
                    return (List<StorePackage>)new XmlSerializer(typeof(List<StorePackage>)).Deserialize(reader);
            }
        }

        [DataContract(Namespace = "http://database.toolbox.example")]
        public class ClientPackage : StorePackage
        {
            [DataMember] public DateTime Installed { get; set; }

            /// <summary>
            /// packages.xml, the installed packages of this computer, as a package list.
            /// </summary>
            public static List<ClientPackage> ClientXmlToClientPackageXmlFromString(string argXml)
            {
                // The expected root here is ArrayOfClientPackage, so every entry is read as a
                // ClientPackage with its Installed time.
                using (var reader = new StringReader(argXml))
                    return (List<ClientPackage>)new XmlSerializer(typeof(List<ClientPackage>)).Deserialize(reader);
            }

            /// <summary>
            /// Drops entries without a name and keeps one entry a software: the newest version.
            /// </summary>
            public static void RepairClientPackageList(List<ClientPackage> argPackages)
            {
                // Works in place on the caller's list. Null entries and nameless entries are
                // removed first, so the grouping below never touches a null.
                argPackages.RemoveAll(p => p == null || string.IsNullOrEmpty(p.Name));
                // The groups are fixed before any removal. Example: A(SoftwareId 5, v1), B(5, v3)
                // and C(7, v2) give the groups 5:{A,B} and 7:{C}; A is removed and B and C stay.
                foreach (var group in argPackages.GroupBy(p => p.SoftwareId).ToList())
                {
                    // Starts from the group's first entry and switches only when a later one is
                    // strictly greater, so when versions are equal the earliest entry in list
                    // order wins.
                    var newest = group.Aggregate((a, b) => b.Version > a.Version ? b : a);
                    // No == is overloaded for these types, so != compares references. Entries with
                    // identical contents are still removed, as long as they are not the chosen
                    // object.
                    argPackages.RemoveAll(p => p.SoftwareId == group.Key && p != newest);
                }
            }
        }

        [DataContract(Namespace = "http://database.toolbox.example")]
        public class EditorPackage : StorePackage
        {
            [DataMember] public int Id { get; set; }
            [DataMember] public int Status { get; set; }
            [DataMember] public string Comment { get; set; }
            [DataMember] public string VersionInfo { get; set; }
            [DataMember] public string InstallXml { get; set; }
            [DataMember] public string UninstallXml { get; set; }
            [DataMember] public string UpdateXml { get; set; }
            [DataMember] public DateTime Modified { get; set; }
            /// <summary>
            /// The data contract serializer does not run field initializers, so after a WCF
            /// transfer that lacks this member the list is null rather than empty.
            /// </summary>
            [DataMember] public List<File> Files { get; set; } = new List<File>();
            [DataMember] public Software Software { get; set; }

            /// <summary>
            /// Has no setter and no DataMember, so neither WCF nor XmlSerializer carries it. The
            /// values 200, 100 and 0 get fixed labels, and any other value gives its number as
            /// text, for example 50 gives "50".
            /// </summary>
            public string StatusString
            {
                get
                {
                    switch (Status)
                    {
                        case 200: return "Fejlesztés alatt";
                        case 100: return "Tesztelés alatt";
                        case 0: return "Lezárt";
                        default: return Status.ToString();
                    }
                }
            }

            /// <summary>
            /// Inside EditorPackage the name File means this nested class, not System.IO.File.
            /// </summary>
            [DataContract(Namespace = "http://database.toolbox.example")]
            public class File
            {
                [DataMember] public int Id { get; set; }
                [DataMember] public string PackageFileName { get; set; }
                [DataMember] public string ComputerFileName { get; set; }
                [DataMember] public DateTime PackageFileDateTime { get; set; }
                [DataMember] public long PackageFileSize { get; set; }
                [DataMember] public string PackageFileHash { get; set; }

                /// <summary>
                /// XmlSerializer needs this public parameterless constructor, because another
                /// constructor is declared.
                /// </summary>
                public File() { }

                /// <summary>
                /// The date, size and hash keep their defaults: DateTime.MinValue, 0 and null.
                /// </summary>
                public File(int argId, string argPackageFileName, string argComputerFileName)
                {
                    Id = argId;
                    PackageFileName = argPackageFileName;
                    ComputerFileName = argComputerFileName;
                }
            }
        }

        [DataContract(Namespace = "http://database.toolbox.example")]
        public class SoftwareGroup
        {
            [DataMember] public int Id { get; set; }
            [DataMember] public string Name { get; set; }

            /// <summary>
            /// Lists and combo boxes that call ToString show the group's name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        [DataContract(Namespace = "http://database.toolbox.example")]
        public class Software
        {
            [DataMember] public int Id { get; set; }
            [DataMember] public int SoftwareGroupId { get; set; }
            [DataMember] public string Name { get; set; }
            [DataMember] public int DefaultPackageId { get; set; }
            [DataMember] public int PublicPackageId { get; set; }
            /// <summary>
            /// The constructor below sets only SoftwareGroupId, so this stays null until it is
            /// assigned.
            /// </summary>
            [DataMember] public SoftwareGroup SoftwareGroup { get; set; }

            /// <summary>
            /// XmlSerializer needs this parameterless constructor alongside the one with arguments.
            /// </summary>
            public Software() { }

            public Software(int argId, int argSoftwareGroupId, string argName, int argDefaultPackageId, int argPublicPackageId)
            {
                Id = argId;
                SoftwareGroupId = argSoftwareGroupId;
                Name = argName;
                DefaultPackageId = argDefaultPackageId;
                PublicPackageId = argPublicPackageId;
            }

            /// <summary>
            /// The software's name is what list controls display.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        [DataContract(Namespace = "http://database.toolbox.example")]
        public class Customer
        {
            [DataMember] public int Id { get; set; }
            [DataMember] public string Name { get; set; }
            [DataMember] public string TaxNumber { get; set; }
            /// <summary>
            /// As with EditorPackage.Files, this is null rather than empty when a WCF message omits
            /// it.
            /// </summary>
            [DataMember] public List<Computer> Computers { get; set; } = new List<Computer>();
        }

        [DataContract(Namespace = "http://database.toolbox.example")]
        public class Computer
        {
            [DataMember] public int Id { get; set; }
            [DataMember] public int CustomerId { get; set; }
            [DataMember] public Guid Guid { get; set; }
            [DataMember] public string Name { get; set; }
            [DataMember] public DateTime DateTime { get; set; }
        }

        [DataContract(Namespace = "http://database.toolbox.example")]
        public class Licence
        {
            [DataMember] public int Id { get; set; }
            [DataMember] public int SoftwareId { get; set; }
            [DataMember] public int Count { get; set; }
        }
    }
}
