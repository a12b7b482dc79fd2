/*
 * Keeps five static caches keyed by record id, and the Update methods refill them from the web
 * service client. Fill clears and reloads a cache under that cache's own lock, so readers holding
 * the same lock never see it half filled. After a reload, softwares are linked to their groups and
 * editor packages to their softwares by id. Computers are not fetched but collected from the
 * cached customers. GetCustomer and GetComputer fall back to a new record with the asked id and an
 * empty name.
 */
using System.Collections.Generic;
using System.Linq;

namespace GalbeMex.Toolbox.Desktop
{
    /// <summary>
    /// The developer tools' caches of the vendor web service's records, by id. The Update calls fill
    /// them from the web service; a caller locks a cache while it reads it. The bool argument of an
    /// Update call also refreshes the cache that the records hang on (groups, customers, softwares).
    /// </summary>
    internal class Database : GalbeMex.Toolbox.Database
    {
        public static readonly Dictionary<int, SoftwareGroup> softwareGroups = new Dictionary<int, SoftwareGroup>();
        public static readonly Dictionary<int, Software> softwares = new Dictionary<int, Software>();
        public static readonly Dictionary<int, EditorPackage> editorPackages = new Dictionary<int, EditorPackage>();
        public static readonly Dictionary<int, Customer> customers = new Dictionary<int, Customer>();
        public static readonly Dictionary<int, Computer> computers = new Dictionary<int, Computer>();

        /// <summary>
        /// Items that share an id overwrite one another, so the last one wins. The item sequence is
        /// enumerated while the lock is held.
        /// </summary>
        private static void Fill<T>(Dictionary<int, T> argCache, IEnumerable<T> argItems, System.Func<T, int> argId)
        {
            lock (argCache)
            {
                argCache.Clear();
                foreach (T item in argItems)
                    argCache[argId(item)] = item;
            }
        }

        public static void UpdateSoftwareGroups()
        {
            using (DesktopClient client = Program.GetWebServiceClient())
                Fill(softwareGroups, client.ReadSoftwareGroups(), g => g.Id);
        }

        public static void UpdateSoftwares(bool argUpdateSoftwareGroups)
        {
            if (argUpdateSoftwareGroups)
                UpdateSoftwareGroups();
            using (DesktopClient client = Program.GetWebServiceClient())
                Fill(softwares, client.ReadSoftwares(), s => s.Id);
            // Groups are locked before softwares, the same dependency-first order UpdatePackages
            // uses. A software whose SoftwareGroupId is not cached keeps the SoftwareGroup it
            // already had.
            lock (softwareGroups)
                lock (softwares)
                    foreach (Software software in softwares.Values)
                        software.SoftwareGroup = softwareGroups.TryGetValue(software.SoftwareGroupId, out var group) ? group : software.SoftwareGroup;
        }

        public static void UpdatePackages(bool argUpdateSoftwares)
        {
            // Passing true means a package refresh also refreshes groups before softwares.
            if (argUpdateSoftwares)
                UpdateSoftwares(true);
            using (DesktopClient client = Program.GetWebServiceClient())
                Fill(editorPackages, client.ReadEditorPackages(false), p => p.Id);
            // A package whose SoftwareId is missing from the softwares cache keeps its current
            // Software.
            lock (softwares)
                lock (editorPackages)
                    foreach (EditorPackage package in editorPackages.Values)
                        package.Software = softwares.TryGetValue(package.SoftwareId, out var software) ? software : package.Software;
        }

        public static void UpdateCustomers()
        {
            using (DesktopClient client = Program.GetWebServiceClient())
                Fill(customers, client.ReadCustomers(), c => c.Id);
        }

        public static void UpdateComputers(bool argUpdateCustomers)
        {
            if (argUpdateCustomers)
                UpdateCustomers();
            // ToList runs the SelectMany query while customers is locked, and Fill then takes the
            // computers lock to store the result.
            lock (customers)
                Fill(computers, customers.Values.SelectMany(c => c.Computers).ToList(), c => c.Id);
        }

        public static Customer GetCustomer(int argId)
        {
            // The fallback record is not added to the cache, so each miss returns a new object.
            lock (customers)
                return customers.TryGetValue(argId, out var customer) ? customer : new Customer { Id = argId, Name = "" };
        }

        public static Computer GetComputer(int argId)
        {
            lock (computers)
                return computers.TryGetValue(argId, out var computer) ? computer : new Computer { Id = argId, Name = "" };
        }
    }
}
