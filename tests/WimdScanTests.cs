/*
 * Runs WimdScan.exe under Mono through the Fixture helper and checks both its console output and
 * the listing it writes. The first test requires that fewer than two arguments print the usage
 * text and create no file. The second test requires a dated output file whose lines open and close
 * each folder with Dir and /Dir, skip the link, and report the unreadable folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class WimdScanTests
    {
        [Fact]
        public void FewerThanTwoArgumentsPrintTheUsage()
        {
            using (Fixture f = new Fixture())
            {
                Assert.Contains("Usage: WimdScan.exe <FolderToScan> <OutputFile>", f.Mono("WimdScan.exe", ""));
                Assert.Contains("Usage:", f.Mono("WimdScan.exe", "scan"));
                // Shows that no output file was created in the fixture folder by either call.
                Assert.Empty(Directory.GetFiles(f.Dir));
            }
        }

        [Fact]
        public void ScanWritesTheTreeToADatedGzipFile()
        {
            using (Fixture f = new Fixture())
            {
                // Mode 000 removes all permissions, so the scan meets one access error.
                f.Sh("chmod 000 scan/locked");
                // The %date% token must expand to today's date as yyyy-MM-dd, which is the name
                // opened on the next line.
                string console = f.Mono("WimdScan.exe", "scan out-%date%.wimd");
                string[] lines = Fixture.ReadWimd(Path.Combine(f.Dir, "out-" + DateTime.Now.ToString("yyyy-MM-dd") + ".wimd"));

                // Expected totals are 4 dirs, 4 files, 2.9 KB and 1 error; big.bin's 3000 bytes
                // alone come to about 2.93 KB at 1024 bytes per KB.
                Assert.Matches(@"Dirs +Files +Data +Errors *\n(.*\n)* +4 +4 +2\.9 KB +1 *\n$", console);
                Assert.Equal("scan", lines[0]);
                Assert.Equal("Dir scan", lines[1]);
                Assert.Equal("/Dir", lines.Last());
                // The link to docs is not entered; an unreadable folder gets one Err line.
                Assert.Single(lines, "Dir docs");
                Assert.DoesNotContain("Dir link", lines);
                // The Err line must sit between Dir locked and its closing /Dir, so the error is
                // nested inside the folder it concerns.
                int locked = Array.IndexOf(lines, "Dir locked");
                Assert.StartsWith("Err System.UnauthorizedAccessException ", lines[locked + 1]);
                Assert.Equal("/Dir", lines[locked + 2]);
                // Folders come before the files of their parent.
                Assert.True(Array.FindLastIndex(lines, l => l.StartsWith("Dir ")) < Array.FindIndex(lines, l => l.EndsWith(" big.bin")));
                // A Fil line holds a possibly negative number, then the byte size, then the name.
                Assert.Matches(@"^Fil -?\d+ 3000 big\.bin$", lines.Single(l => l.EndsWith(" big.bin")));
                Assert.Matches(@"^Fil -?\d+ 10 c\.log$", lines.Single(l => l.EndsWith(" c.log")));
            }
        }
    }
}
