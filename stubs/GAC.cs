/*
 * Stand-in for the Windows Fusion API (IAssemblyCache) that installs an assembly into the global
 * assembly cache: InstallAssembly hands the file on to Mono's gacutil.
 */
using System.Diagnostics;

namespace System.GAC
{
    /// <summary>
    /// Installs by running gacutil -i on the quoted path and throws with gacutil's output on a
    /// non-zero exit; unlike Fusion, dwFlags and pRefData are ignored.
    /// </summary>
    public struct FUSION_INSTALL_REFERENCE
    {
        public uint dwFlags;
        public Guid guidScheme;
        public string szIdentifier;
        public string szNonCannonicalData;
    }

    public interface IAssemblyCache
    {
        void InstallAssembly(uint dwFlags, string pszManifestFilePath, FUSION_INSTALL_REFERENCE[] pRefData);
    }

    public static class AssemblyCache
    {
        public static readonly Guid FUSION_REFCOUNT_OPAQUE_STRING_GUID = new Guid("2ec93463-b0c3-45e1-8364-327e96aea856");

        public static IAssemblyCache CreateAssemblyCache()
        {
            return new GacUtil();
        }

        private class GacUtil : IAssemblyCache
        {
            public void InstallAssembly(uint dwFlags, string pszManifestFilePath, FUSION_INSTALL_REFERENCE[] pRefData)
            {
                var start = new ProcessStartInfo("gacutil", "-i \"" + pszManifestFilePath + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
                using (var process = Process.Start(start))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        throw new InvalidOperationException(output);
                }
            }
        }
    }
}
