using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace Tests
{
    /// <summary>
    /// A folder to scan and run programs in: scan/ holds docs/a.txt (5 bytes), docs/deep/c.log
    /// (10 bytes), big.bin (3000 bytes), noext (1 byte), an empty folder locked/ and a symbolic
    /// link "link" to docs.
    /// </summary>
    public class Fixture : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "wimd-" + Guid.NewGuid().ToString("N"));

        public Fixture()
        {
            Sh("mkdir -p scan/docs/deep scan/locked && printf hello > scan/docs/a.txt && printf 1234567890 > scan/docs/deep/c.log"
                + " && head -c 3000 /dev/zero > scan/big.bin && printf x > scan/noext && ln -s docs scan/link && chmod 777 .");
        }

        public string Scan
        {
            get { return Path.Combine(Dir, "scan"); }
        }

        public string Sh(string command)
        {
            Directory.CreateDirectory(Dir);
            return Run("bash", "-c \"" + command.Replace("\"", "\\\"") + "\"");
        }

        public string Run(string file, string args)
        {
            ProcessStartInfo si = new ProcessStartInfo(file, args);
            si.WorkingDirectory = Dir;
            si.UseShellExecute = false;
            si.RedirectStandardOutput = true;
            si.RedirectStandardError = true;
            using (Process p = Process.Start(si))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Runs a built exe of the solution with mono; as nobody when this is root, so that a
        /// folder with no permissions is unreadable to it.
        /// </summary>
        public string Mono(string exe, string args)
        {
            string command = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + " " + args;
            if (Environment.UserName == "root")
                return Run("setpriv", "--reuid=65534 --regid=65534 --clear-groups mono " + command);
            return Run("mono", command);
        }

        public static string[] ReadWimd(string path)
        {
            using (StreamReader r = new StreamReader(new GZipStream(File.OpenRead(path), CompressionMode.Decompress)))
                return r.ReadToEnd().TrimEnd('\n').Split('\n');
        }

        public void Dispose()
        {
            Sh("chmod -R 777 . && rm -rf \"" + Dir + "\"");
        }
    }
}
