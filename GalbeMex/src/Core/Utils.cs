using System.IO;
using System.Runtime.InteropServices;

namespace GalbeMex.Core.Utils
{
    public static class Utils
    {
        /// <summary>
        /// The running framework's directory, ending with a directory separator.
        /// </summary>
        public static string GetFrameworkDirectory()
        {
            string directory = RuntimeEnvironment.GetRuntimeDirectory();
            return directory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? directory : directory + Path.DirectorySeparatorChar;
        }
    }
}
