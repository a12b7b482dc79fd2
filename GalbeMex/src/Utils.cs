/*
 * Keeps each shared value in its own file named after the value, so a value set by one process is
 * what the next get returns in any other. A value that was never set reads as an empty string, and
 * setters create the folder first. GetComputerGuid builds on this store to create an identity once
 * and return the same one afterwards. Most of the other helpers turn a failure into a fallback
 * result instead of throwing: the bare host name when the domain can't be read, a "Hiba" message,
 * or the caller's default.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace GalbeMex
{
    /// <summary>
    /// Machine-wide values that the desktop and the service process share, one file a value in the
    /// common application data folder (read anew on each call), and small registry and file helpers.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Resolves to GalbeMex\Toolbox under the machine's CommonApplicationData folder, which is
        /// the same for every user, so all processes on the computer share these files.
        /// </summary>
        private static readonly string valuesDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GalbeMex", "Toolbox");

        private static string GetValue(string argName)
        {
            string file = Path.Combine(valuesDirectory, argName);
            // Trim drops a trailing newline or spaces in the file. A missing file and an empty
            // file both give "", so callers can't tell them apart.
            return File.Exists(file) ? File.ReadAllText(file).Trim() : "";
        }

        private static void SetValue(string argName, string argValue)
        {
            Directory.CreateDirectory(valuesDirectory);
            // A null value is written as an empty file, which GetValue reads back as "", the same
            // as never set.
            File.WriteAllText(Path.Combine(valuesDirectory, argName), argValue ?? "");
        }

        public static string GetFQDN()
        {
            string host = Dns.GetHostName();
            string domain = "";
            // Reading the domain can throw on some platforms; the empty catch leaves domain empty,
            // so only the host name is returned.
            try { domain = IPGlobalProperties.GetIPGlobalProperties().DomainName; } catch { }
            // Example: host "pc1" and domain "corp.local" give "pc1.corp.local". A host that
            // already ends in ".corp.local", compared without regard to case, is returned
            // unchanged so the domain is not added twice.
            if (string.IsNullOrEmpty(domain) || host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase))
                return host;
            return host + "." + domain;
        }

        public static string GetCustomerId()
        {
            return GetValue("CustomerId");
        }

        public static void SetCustomerId(string argCustomerId)
        {
            SetValue("CustomerId", argCustomerId);
        }

        public static string GetCustomerName()
        {
            return GetValue("CustomerName");
        }

        public static void SetCustomerName(string argCustomerName)
        {
            SetValue("CustomerName", argCustomerName);
        }

        /// <summary>
        /// The computer's identity; created and stored on first use.
        /// </summary>
        public static Guid GetComputerGuid()
        {
            Guid guid;
            // TryParse fails for a missing, empty or unreadable file, so a new Guid is made and
            // stored; every later call parses the stored one and returns it unchanged.
            if (!Guid.TryParse(GetValue("ComputerGuid"), out guid))
            {
                guid = Guid.NewGuid();
                SetValue("ComputerGuid", guid.ToString());
            }
            return guid;
        }

        public static string GetComputerGuidString()
        {
            return GetComputerGuid().ToString();
        }

        /// <summary>
        /// MD5 of the file as hex digits; an error message starting with "Hiba" when it can't be read.
        /// </summary>
        public static string ComputeFileHash(string argFileName)
        {
            try
            {
                using (var md5 = MD5.Create())
                using (var stream = File.OpenRead(argFileName))
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing file or denied access, becomes this text
                // result, so callers get a string either way and must check for the prefix.
                return "Hiba: " + ex.Message;
            }
        }

        public static int RegistryGetIntValue(string argKeyName, string argValueName, int argDefault)
        {
            try
            {
                // argKeyName must be a full path starting with a root name such as
                // HKEY_LOCAL_MACHINE. With null as the default, both a missing key and a missing
                // value give null here, and an unknown root throws into the catch.
                object value = Registry.GetValue(argKeyName, argValueName, null);
                // Convert.ToInt32 takes a DWORD as it is and parses a string of digits; text that
                // is not a number throws and falls back to argDefault.
                return value == null ? argDefault : Convert.ToInt32(value);
            }
            catch
            {
                return argDefault;
            }
        }

        public static string RegistryGetStringValue(string argKeyName, string argValueName, string argDefault)
        {
            try
            {
                object value = Registry.GetValue(argKeyName, argValueName, null);
                // ToString gives a string value unchanged and a DWORD as its decimal digits.
                return value == null ? argDefault : value.ToString();
            }
            catch
            {
                return argDefault;
            }
        }
    }
}
