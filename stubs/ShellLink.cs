/*
 * Stand-in for the Windows shell link (.lnk) writer, which needs the Windows shell: Save writes
 * the shortcut's settings as "Name=value" lines to ShortCutFile.
 */
using System.IO;

namespace GalbeMex
{
    public static partial class Utils
    {
        public class ShellLink
        {
            public string ShortCutFile { get; set; }
            public string Target { get; set; }
            public string Arguments { get; set; }
            public string WorkingDirectory { get; set; }
            public string Description { get; set; }
            public string IconPath { get; set; }
            public int IconIndex { get; set; }

            public void Save()
            {
                File.WriteAllLines(ShortCutFile, new[] {
                    "Target=" + Target, "Arguments=" + Arguments, "WorkingDirectory=" + WorkingDirectory,
                    "Description=" + Description, "IconPath=" + IconPath, "IconIndex=" + IconIndex });
            }
        }
    }
}
