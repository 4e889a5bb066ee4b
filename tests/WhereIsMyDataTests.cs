/*
 * Runs the WhereIsMyData window end to end through Gui.Run, against a folder that a new Fixture
 * prepares for each test, and checks what its lists, labels, menus and message boxes show. Actions
 * run inside a timer tick on the window's own thread. They work the controls by PerformClick, by
 * setting properties, or through Gui.Call on non-public handlers. They wait with Gui.WaitForScan
 * or Gui.WaitFor, which keep the message loop running. The last test calls the size and age
 * formatters directly on a form that is never shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using WhereIsMyData;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test runs WhereIsMyData's Program.Main as a user starts it (under xvfb-run) and works
    /// its window through its controls.
    /// </summary>
    public class WhereIsMyDataTests : IDisposable
    {
        /// <summary>
        /// A fresh Fixture per test, since xUnit creates a new instance of the class for every
        /// test; Dispose releases it.
        /// </summary>
        private readonly Fixture f = new Fixture();

        public void Dispose()
        {
            f.Dispose();
        }

        private static string PathText(Form1 form)
        {
            return Gui.Field<TextBox>(form, "txtPath").Text;
        }

        [Fact]
        public void MainWindowOpensWithItsMenuButtonsAndTabs()
        {
            List<string> tabs = null, menu = null;
            bool buttons = false;
            // Started with no arguments, the window has to open without any message box.
            List<string> messages = Gui.Run(new string[0], delegate (Form1 form)
            {
                tabs = Gui.Field<TabControl>(form, "tabControl1").TabPages.Cast<TabPage>().Select(t => t.Text).ToList();
                menu = Gui.Field<MenuStrip>(form, "menuStrip1").Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
                buttons = Gui.Field<Button>(form, "btnUp").Visible && Gui.Field<Button>(form, "btnHome").Visible;
            });
            Assert.Empty(messages);
            Assert.Equal(new[] { "Chart", "Tree", "Errors", "File types", "Find" }, tabs);
            Assert.Equal(new[] { "File", "Scan", "Help" }, menu);
            Assert.True(buttons);
        }

        [Fact]
        public void HelpOptionsShowTheCommandLineHelp()
        {
            foreach (string option in new[] { "/?", "/h", "-H" })
            {
                // Without an action, Run returns only when the program closes by itself after
                // showing its one help box.
                List<string> messages = Gui.Run(new[] { option });
                Assert.Single(messages);
                Assert.StartsWith("\r\nWIMD command line options:", messages[0]);
            }
        }

        [Fact]
        public void ScanOfAFolderFillsTheTreeAndFileTypes()
        {
            List<string> tree = null, types = null, errors = null;
            Gui.Run(new[] { f.Scan }, delegate (Form1 form)
            {
                Gui.WaitForScan(form);
                tree = Gui.Rows(form, "treeListView1");
                types = Gui.Rows(form, "fileTypeListView");
                errors = Gui.Rows(form, "errorListView");
            });
            // Only the root row shows, collapsed. Its 3000 + 15 + 1 = 3016 bytes show as 3016 /
            // 1024 ≈ 2.95, printed as 2.9 KB. The last cell is empty here but shows 1 when locked
            // cannot be read.
            Assert.Equal(new[] { "scan | 2.9 KB | 0 minutes | " }, tree);
            // big.bin's 3000 bytes also show as 2.9 KB. The other rows are the .log, .txt and
            // extension-less files.
            Assert.Equal(new[] { ".bin | 2.9 KB | 1", ".log | 10 B | 1", ".txt | 5 B | 1", "<No extention> | 1 B | 1" }, types);
            Assert.Empty(errors);
        }

        [Fact]
        public void ScanOfADriveShowsItsStatusAndCancelStopsIt()
        {
            // WimdScan.exe is run through the Fixture before the window opens.
            f.Mono("WimdScan.exe", "scan scan.wimd");
            string status = "", ended = null;
            // The expected messages come from: the folder that does not exist, a second click on
            // the drive, Open during the scan, and the cancel link. The path box still shows the
            // drive, so the Open dialog, though filled with scan.wimd, loads nothing over the
            // running scan.
            List<string> messages = Gui.Run(new string[0], delegate (Form1 form)
            {
                ToolStripMenuItem scan = Gui.Field<ToolStripMenuItem>(form, "scanToolStripMenuItem");
                ToolStripItem drive = scan.DropDownItems[1];
                // A drive that is gone by the time it is chosen.
                Gui.Call(form, "scanDriveToolStripMenuItem_Click", new ToolStripMenuItem(Path.Combine(f.Dir, "gone")), EventArgs.Empty);
                drive.PerformClick();
                Gui.WaitFor(() => (status = Gui.Field<Label>(form, "statusLabel").Text) == "Scanning...");
                drive.PerformClick();
                // A file is not opened over the scan.
                Gui.Field<ToolStripMenuItem>(form, "openToolStripMenuItem").PerformClick();
                Assert.Equal(new DirectoryInfo(drive.Text).Name, PathText(form));
                Gui.Call(Gui.Field<LinkLabel>(form, "cancelScanLink"), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
                Gui.WaitForScan(form);
                Gui.Wait(300);
                ended = Gui.Field<Label>(form, "statusLabel").Text;
            }, Path.Combine(f.Dir, "scan.wimd"));
            Assert.Equal(new[] { "Can not find directory.", "Scan is already in progress.", "Scan is already in progress.", "Scanning was interrupted!" }, messages);
            Assert.Equal("Scanning...", status);
            // After the interrupted scan, the status label is cleared.
            Assert.Equal("", ended);
        }

        /// <summary>
        /// A left click as the window system delivers it, so that Mono makes the Click event's
        /// arguments.
        /// </summary>
        private static void Click(Control control, Point at)
        {
            // lParam packs y in the high word and x in the low. 0x201 and 0x202 are WM_LBUTTONDOWN
            // and WM_LBUTTONUP, and wParam 1 marks the left button as held.
            IntPtr position = (IntPtr)((at.Y << 16) | at.X);
            Gui.Call(control, "WndProc", Message.Create(control.Handle, 0x201, (IntPtr)1, position));
            Gui.Call(control, "WndProc", Message.Create(control.Handle, 0x202, IntPtr.Zero, position));
        }

        [Fact]
        public void ChartSegmentsShowTheirSizeAndAClickSelectsThem()
        {
            string tip = null;
            bool shown = false;
            long painted = 0, drawn = 0;
            List<string> path = new List<string>();
            Gui.Run(new[] { f.Scan }, delegate (Form1 form)
            {
                PictureBox picture = Gui.Field<PictureBox>(form, "picture");
                // Each paint records rootFolder's Length, or -1 while there is none. The value
                // left after the scan and a 300 ms pause is the last paint's.
                picture.Paint += delegate { painted = Gui.Field<DirListItem>(form, "rootFolder")?.Length ?? -1; };
                Gui.WaitForScan(form);
                Gui.Wait(300);
                drawn = painted;
                // Without a window manager the window is never active: ShowAlways stands in for that.
                ToolTip toolTip = Gui.Field<ToolTip>(form, "pictureToolTip");
                toolTip.ShowAlways = true;
                // A point in the first ring, just past 3 o'clock: the first child, docs.
                Point at = new Point(picture.Width / 2 + 100, picture.Height / 2 + 2);
                Cursor.Position = picture.PointToScreen(at);
                // The 1.5-second pause gives the tooltip its delay to appear.
                Gui.Wait(1500);
                tip = toolTip.GetToolTip(picture);
                shown = Gui.Field<Control>(toolTip, "tooltip_window").Visible;
                // A click on the docs segment makes docs the shown folder. Up goes back to scan. A
                // second click on docs followed by Home also ends on scan.
                Click(picture, at);
                path.Add(PathText(form));
                Gui.Field<Button>(form, "btnUp").PerformClick();
                path.Add(PathText(form));
                Click(picture, at);
                Gui.Field<Button>(form, "btnHome").PerformClick();
                path.Add(PathText(form));
            });
            // The chart was drawn once the scan had ended, and the tip stays up under Mono.
            Assert.Equal(3016, drawn);
            Assert.Equal("docs (15 B)", tip);
            Assert.True(shown);
            Assert.Equal(new[] { "docs", "scan", "scan" }, path);
        }

        [Fact]
        public void TreeFoldersExpandAndADoubleClickSelectsTheItem()
        {
            List<string> expanded = null, collapsed = null, selected = null;
            Gui.Run(new[] { f.Scan }, delegate (Form1 form)
            {
                Gui.WaitForScan(form);
                Gui.Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                ListView tree = Gui.Field<ListView>(form, "treeListView1");
                tree.SelectedIndices.Add(0);
                // Right expands the selected root row and Left collapses it. The rows are read
                // after each key, and the third key expands the root again.
                Gui.Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Right));
                expanded = Gui.Rows(form, "treeListView1");
                Gui.Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Left));
                collapsed = Gui.Rows(form, "treeListView1");
                Gui.Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Right));
                tree.SelectedIndices.Clear();
                // The third Right rebuilds the same rows as the first, so an index found in
                // expanded points at docs. A double-click then leaves docs as the tree's only row.
                tree.SelectedIndices.Add(expanded.FindIndex(r => r.StartsWith("docs ")));
                Gui.Call(tree, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));
                selected = Gui.Rows(form, "treeListView1");
            });
            Assert.Equal("scan | 2.9 KB | 0 minutes | ", expanded[0]);
            // The child rows come in no fixed order, so they are sorted before they are compared.
            Assert.Equal(new[] { "big.bin | 2.9 KB | 0 minutes | ", "docs | 15 B | 0 minutes | ", "locked |  |  | ", "noext | 1 B | 0 minutes | " },
                expanded.Skip(1).OrderBy(r => r));
            Assert.Equal(expanded.Take(1), collapsed);
            Assert.Equal(new[] { "docs | 15 B | 0 minutes | " }, selected);
        }

        [Fact]
        public void AWimdScanFileOpensWithItsTreeAndErrors()
        {
            // With its permissions removed, locked cannot be read, so the scan written to
            // scan.wimd records an UnauthorizedAccessException.
            f.Sh("chmod 000 scan/locked");
            f.Mono("WimdScan.exe", "scan scan.wimd");
            List<string> tree = null, errors = null;
            Gui.Run(new[] { Path.Combine(f.Dir, "scan.wimd") }, delegate (Form1 form)
            {
                // The test waits until the error list has rows before it reads either list.
                Gui.WaitFor(() => Gui.Rows(form, "errorListView").Count > 0);
                tree = Gui.Rows(form, "treeListView1");
                errors = Gui.Rows(form, "errorListView");
            });
            Assert.Equal(new[] { "scan | 2.9 KB | 0 minutes | 1" }, tree);
            Assert.Equal(new[] { "scan/locked | System.UnauthorizedAccessException Access to the path '" + f.Scan + "/locked' is denied." }, errors);
        }

        [Fact]
        public void FindSearchesFromThreeTypedCharactersOrWithTheButton()
        {
            // Brace expansion creates 150 empty files, f1 to f150, in scan/many.
            f.Sh("mkdir scan/many && cd scan/many && touch f{1..150}");
            List<string> two = null, three = null, button = null, many = null;
            Gui.Run(new[] { f.Scan }, delegate (Form1 form)
            {
                Gui.WaitForScan(form);
                Gui.Field<TabControl>(form, "tabControl1").SelectedIndex = 4;
                TextBox search = Gui.Field<TextBox>(form, "txtSearch");
                // Two typed characters do not search and three do. With the button even "a"
                // searches, matching scan, a.txt and many.
                search.Text = "do";
                two = Gui.Rows(form, "olvSearch");
                search.Text = "doc";
                three = Gui.Rows(form, "olvSearch");
                search.Text = "a";
                Gui.Field<Button>(form, "btnSearch").PerformClick();
                button = Gui.Rows(form, "olvSearch");
                search.Text = "f";
                Gui.Field<Button>(form, "btnSearch").PerformClick();
                // "f" matches all 150 files, but the list shows only 101 rows.
                many = Gui.Rows(form, "olvSearch");
            });
            Assert.Empty(two);
            Assert.StartsWith(f.Scan + "/docs | 15 B | ", three.Single());
            Assert.Equal(new[] { f.Scan, f.Scan + "/docs/a.txt", f.Scan + "/many" }, button.Select(r => r.Split('|')[0].Trim()).OrderBy(p => p));
            Assert.Equal(101, many.Count);
        }

        [Fact]
        public void FileSaveWritesAWimdFileThatFileOpenLoads()
        {
            string saved = Path.Combine(f.Dir, "saved.wimd");
            List<string> scanned = null, opened = null;
            List<string> messages = Gui.Run(new[] { f.Scan }, delegate (Form1 form)
            {
                Gui.WaitForScan(form);
                scanned = Gui.Rows(form, "fileTypeListView");
                // Both file dialogs get the saved path, so Save writes it and Open loads it back
                // into the file-type list.
                Gui.Field<ToolStripMenuItem>(form, "saveToolStripMenuItem").PerformClick();
                Gui.Field<ToolStripMenuItem>(form, "openToolStripMenuItem").PerformClick();
                opened = Gui.Rows(form, "fileTypeListView");
            }, saved);
            Assert.Empty(messages);
            Assert.Equal(scanned, opened);
            string[] lines = Fixture.ReadWimd(saved);
            // A saved listing starts with the scanned path, followed by "Dir scan" for the root
            // folder.
            Assert.Equal(new[] { f.Scan, "Dir scan" }, lines.Take(2));
            Assert.Contains(lines, l => l.StartsWith("Fil ") && l.EndsWith(" 10 c.log"));
        }

        [Fact]
        public void ScanOptionScansSavesWithTheDateAndCloses()
        {
            // /SCAN replaces %date% with today's date as yyyy-MM-dd, and the program closes by
            // itself without showing a message box.
            List<string> messages = Gui.Run(new[] { "/SCAN", f.Scan, Path.Combine(f.Dir, "out-%date%.wimd") });
            Assert.Empty(messages);
            string[] lines = Fixture.ReadWimd(Path.Combine(f.Dir, "out-" + DateTime.Now.ToString("yyyy-MM-dd") + ".wimd"));
            Assert.Equal(new[] { f.Scan, "Dir scan" }, lines.Take(2));
            // The listing ends with "/Dir", which closes the root folder.
            Assert.Equal("/Dir", lines.Last());
            Assert.Contains(lines, l => l.StartsWith("Fil ") && l.EndsWith(" 3000 big.bin"));
        }

        [Fact]
        public void ShowInExplorerStartsExplorerWithTheFolderOrSelectsTheFile()
        {
            // An Explorer.exe on PATH that writes down its arguments.
            Directory.CreateDirectory(Path.Combine(f.Dir, "bin"));
            // The script appends one line of arguments per launch. Putting its folder first on
            // PATH makes it the Explorer.exe that gets started.
            File.WriteAllText(Path.Combine(f.Dir, "bin/Explorer.exe"), "#!/bin/sh\necho \"$@\" >> " + Path.Combine(f.Dir, "explorer.txt") + "\n");
            f.Sh("chmod +x bin/Explorer.exe");
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(f.Dir, "bin") + ":" + path);
            try
            {
                Gui.Run(new[] { f.Scan }, delegate (Form1 form)
                {
                    Gui.WaitForScan(form);
                    ContextMenuStrip menu = Gui.Field<ContextMenuStrip>(form, "contextMenuStrip1");
                    TabControl tabs = Gui.Field<TabControl>(form, "tabControl1");
                    foreach (string list in new[] { "treeListView1", "olvSearch" })
                    {
                        // The search text matters only on the Find tab, where "big" lists big.bin.
                        tabs.SelectedIndex = list == "olvSearch" ? 4 : 1;
                        Gui.Field<TextBox>(form, "txtSearch").Text = "big";
                        ListView view = Gui.Field<ListView>(form, list);
                        view.SelectedIndices.Add(0);
                        // The menu key opens the context menu; then its item is clicked.
                        Gui.Call(view, "WndProc", Message.Create(view.Handle, 0x7B, view.Handle, (IntPtr)(-1)));
                        Gui.Call(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(Gui.Field<ToolStripMenuItem>(form, "toolStripOpenExplorer")));
                        // The test waits for each launch's line before the next one, so the two
                        // lines come in order.
                        Gui.WaitFor(() => File.Exists(Path.Combine(f.Dir, "explorer.txt")) && File.ReadAllLines(Path.Combine(f.Dir, "explorer.txt")).Length == (list == "olvSearch" ? 2 : 1));
                    }
                });
            }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
            // Explorer is given the tree's root folder as it is, and the found file as "/select,"
            // followed by its path.
            Assert.Equal(new[] { f.Scan, "/select," + f.Scan + "/big.bin" }, File.ReadAllLines(Path.Combine(f.Dir, "explorer.txt")));
        }

        [Fact]
        public void HelpAboutShowsTheVersion()
        {
            List<string> messages = Gui.Run(new string[0], form => Gui.Field<ToolStripMenuItem>(form, "aboutToolStripMenuItem").PerformClick());
            Assert.Single(messages);
            // About shows its version in one message box.
            Assert.Equal("Version 1.0.0", messages[0]);
        }

        [Fact]
        public void AutoCompleteCellEditorOffersTheColumnsDistinctValuesSorted()
        {
            List<string> extensions = null, counts = null;
            Gui.Run(new[] { f.Scan }, delegate (Form1 form)
            {
                Gui.WaitForScan(form);
                ObjectListView types = Gui.Field<ObjectListView>(form, "fileTypeListView");
                // Each editor offers the column's distinct cell texts in sorted order. Every
                // extension occurs once, so the count column offers only "1".
                extensions = new AutoCompleteCellEditor(types, Gui.Field<OLVColumn>(form, "ftColExt")).Items.Cast<string>().ToList();
                counts = new AutoCompleteCellEditor(types, Gui.Field<OLVColumn>(form, "ftColCount")).Items.Cast<string>().ToList();
            });
            Assert.Equal(new[] { ".bin", ".log", ".txt", "<No extention>" }, extensions);
            Assert.Equal(new[] { "1" }, counts);
        }

        [Fact]
        public void SizesAndAgesAreShownInTheUnitThatFits()
        {
            // The form is created but never shown, and using disposes it at the end.
            using (Form1 form = new Form1(new string[0]))
            {
                long kb = 1024, tb = kb * kb * kb * kb;
                // The array mixes int and long, so it is long[] and each call gets a long. Values
                // under 10 keep one decimal and larger ones none: 1536 / 1024 = 1.5 KB, 2000000 /
                // 1048576 ≈ 1.9 MB and 2.0 TB, but 500 GB. PB is the largest unit, so 1500 PB
                // stays in it.
                Assert.Equal(new[] { "1023 B", "1.5 KB", "1.9 MB", "500 GB", "2.0 TB", "1500 PB" },
                    new[] { 1023, 1536, 2000000, 500 * kb * kb * kb, 2 * tb, 1500 * tb * kb }.Select(n => (string)Gui.Call(form, "FormatFileSize", n)));
                // Ages are rounded to one unit, singular for one: 1.6 hours shows as 2 hours, 1.2
                // days as 1 day, 200 days as 7 months and 1100 days as 3 years.
                Assert.Equal(new[] { "1 minute", "2 hours", "1 day", "7 months", "3 years" },
                    new[] { 1.0 / 24 / 60, 1.6 / 24, 1.2, 200, 1100 }.Select(d => (string)Gui.Call(form, "FormatFileAge", DateTime.Now.AddDays(-d))));
            }
        }
    }
}
