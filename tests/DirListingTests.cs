/*
 * Checks how DirListDir.NewChildItem reads WIMD listing lines, given one at a time to the folder
 * that is current. A "Dir" line opens a child folder, a "Fil" line adds a file whose bytes follow
 * the previous file's, an "Err" line records an error on the folder, and "/Dir" closes it. The
 * other tests check that the newest-file search skips ignored names and matching paths, and how
 * FileTypes groups extensions.
 */
using System;
using System.Linq;
using WhereIsMyData;
using Xunit;

namespace Tests
{
    public class DirListingTests
    {
        [Fact]
        public void WimdLinesBuildTheTreeWithSpansErrorsAndNamesWithSpaces()
        {
            DateTime time = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Local);
            DirListDir root = new DirListDir("root");
            DirListDir sub = (DirListDir)root.NewChildItem("Dir sub");
            // The file line holds the time as DateTime.ToBinary, then the size, then the name,
            // which keeps its space ("a b.txt").
            DirListFile file = (DirListFile)sub.NewChildItem("Fil " + time.ToBinary() + " 4096 a b.txt");
            // An error line returns the same folder, so later lines still go to sub.
            Assert.Same(sub, sub.NewChildItem("Err System.IO.IOException Broken"));
            // A closing line returns null rather than a folder.
            Assert.Null(sub.NewChildItem("/Dir"));
            sub.MoveEnd(sub.End);
            DirListFile second = (DirListFile)root.NewChildItem("Fil " + time.ToBinary() + " 10 c");

            Assert.Equal("a b.txt", file.Name);
            Assert.Equal(time, file.LastWriteTime);
            Assert.Equal(Tuple.Create(0L, 4096L), Tuple.Create(file.Start, file.End));
            // Spans run on across folders: the second file starts where the first ended, at 4096,
            // and its 10 bytes end at 4106, which is also root's Length.
            Assert.Equal(Tuple.Create(4096L, 4106L), Tuple.Create(second.Start, second.End));
            Assert.Equal(4106, root.Length);
            Assert.Equal("System.IO.IOException Broken", sub.Error);
            // root counts the one error that was recorded on its child sub.
            Assert.Equal(1, root.Errors);
            Assert.Equal(System.IO.Path.Combine("sub", "a b.txt"), file.FullName);
            // An unknown tag throws; Assert.Throws passes only for exactly Exception, not for a
            // subclass.
            Assert.Throws<Exception>(() => root.NewChildItem("Xyz 1"));
        }

        [Fact]
        public void LastWriteTimeIsTheNewestFileThatIsNotIgnored()
        {
            DirListDir root = new DirListDir("root");
            DirListDir sub = (DirListDir)root.NewChildItem("Dir sub");
            sub.NewChildItem("Fil " + new DateTime(2024, 1, 1).ToBinary() + " 1 new.txt");
            sub.NewChildItem("Fil " + new DateTime(2025, 1, 1).ToBinary() + " 1 Thumbs.db");
            // Thumbs.db is the newest file (2025), but it is ignored by name, so new.txt (2024) is
            // the newest, and it is also newer than root's mid.txt (2022).
            sub.CalculateLastWriteTime(new string[0], new[] { "Thumbs.db" });
            root.NewChildItem("Fil " + new DateTime(2022, 1, 1).ToBinary() + " 1 mid.txt");
            root.CalculateLastWriteTime(new string[0], new[] { "Thumbs.db" });
            Assert.Equal("new.txt", sub.LastWriteFile.Name);
            Assert.Equal(new DateTime(2024, 1, 1), root.LastWriteTime);
            // With "^su" in the first list the sub folder is left out, so root's newest file falls
            // back to mid.txt.
            root.CalculateLastWriteTime(new[] { "^su" }, new string[0]);
            Assert.Equal("mid.txt", root.LastWriteFile.Name);
        }

        [Fact]
        public void FileTypesLumpMissingLongAndUnderscoredExtensions()
        {
            DirListDir root = new DirListDir("root");
            FileTypes types = new FileTypes();
            // "Fil 0 5 name" gives a time of 0 and a size of 5 bytes.
            foreach (string name in new[] { "a.txt", "b.txt", "c.TXT", "noext", "d.backup", "e.v_1" })
                types.Add((DirListFile)root.NewChildItem("Fil 0 5 " + name));
            // ".TXT" and ".txt" stay apart, so the grouping is case-sensitive. "noext" falls under
            // "<No extention>", and ".backup" and ".v_1" are lumped into "<Other>", giving 10
            // bytes in 2 files. Ordinal order keeps the expected sequence fixed.
            Assert.Equal(new[] { ".TXT 5 1", ".txt 10 2", "<No extention> 5 1", "<Other> 10 2" },
                types.Items.Select(t => t.Extention + " " + t.Size + " " + t.Count).OrderBy(t => t, StringComparer.Ordinal));
        }
    }
}
