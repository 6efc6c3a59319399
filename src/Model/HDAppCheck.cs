using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Model
{
    /// <summary>
    /// App check against tampering: Init fingerprints the running build (a SHA-256 of the game's
    /// own assembly together with the app version), and GetCode gives that fingerprint, which
    /// every checked request carries so the server can tell an altered build from a released one.
    /// </summary>
    public static class HDAppCheck
    {
        static string s_code;

        public static void Init()
        {
            s_code = Compute();
        }

        /// <summary>
        /// The build's check code (32 upper-case hex digits); computed on first use when Init has
        /// not run yet.
        /// </summary>
        public static string GetCode()
        {
            if (string.IsNullOrEmpty(s_code))
                s_code = Compute();
            return s_code;
        }

        static string Compute()
        {
            Assembly assembly = typeof(HDAppCheck).Assembly;
            byte[] build = null;
            try
            {
                if (!string.IsNullOrEmpty(assembly.Location) && File.Exists(assembly.Location))
                    build = File.ReadAllBytes(assembly.Location);
            }
            catch (IOException)
            {
                build = null;
            }
            catch (UnauthorizedAccessException)
            {
                build = null;
            }
            if (build == null)
            {
                // No file to read (e.g. loaded from memory): the module's build id stands in for it.
                build = assembly.ManifestModule.ModuleVersionId.ToByteArray();
            }

            byte[] version = Encoding.UTF8.GetBytes(string.Format("{0}|", Common.Version));
            byte[] input = new byte[version.Length + build.Length];
            Buffer.BlockCopy(version, 0, input, 0, version.Length);
            Buffer.BlockCopy(build, 0, input, version.Length, build.Length);

            byte[] hash;
            using (SHA256 sha = SHA256.Create())
            {
                hash = sha.ComputeHash(input);
            }

            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < 16; i++)
                sb.Append(hash[i].ToString("X2"));
            return sb.ToString();
        }
    }
}
