using System.Collections.Generic;
using System.IO;
using GalbeMex.Toolbox.Database;

namespace GalbeMex.Toolbox.Service
{
    /// <summary>
    /// Reads the installer's XML files (packages.xml, the update server's catalogue) into package lists.
    /// </summary>
    internal static class Database
    {
        public static List<ClientPackage> ClientXmlToClientPackageXml(string argFileName)
        {
            return ClientPackage.ClientXmlToClientPackageXmlFromString(File.ReadAllText(argFileName));
        }

        public static List<StorePackage> ClientXmlToStorePackageXmlFromString(string argXml)
        {
            return StorePackage.ClientXmlToStorePackageXmlFromString(argXml);
        }
    }
}
