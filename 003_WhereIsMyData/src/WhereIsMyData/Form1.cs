/*
 * A disk-usage viewer: a folder is scanned on a BackgroundWorker into a tree of DirListDir and
 * DirListFile items, which feed a ring chart, a tree list, an error list, a file-type summary and
 * a name search. A scan starts in InitBackgroundScan, which sets rootFolder and scanPath before
 * starting the worker; the worker fills the tree, the errors list and fileTypes, and
 * bgScan_RunWorkerCompleted pushes them into the list views. The chart is painted from
 * selectedFolder in picture_Paint, and mouse hit-testing in Hover inverts the same ring geometry
 * through Level and the items' Start/End spans. Results can be saved to and loaded from
 * gzip-compressed text files, or scanned and saved unattended from the command line through
 * autoExecTimer.
 */
using BrightIdeasSoftware;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace WhereIsMyData
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Command-line arguments, kept only when at least one was given; read once by
        /// autoExecTimer_Tick.
        /// </summary>
        string[] args;

        // Functional stuff
        string scanPath = "";
        /// <summary>
        /// Root of the current scan or loaded file; the Home button, Save and search all start
        /// here.
        /// </summary>
        DirListDir rootFolder;
        /// <summary>
        /// Item shown at the center of the chart; the chart, hover hit-testing and the tree's
        /// CanExpandGetter all read it, and it may be a file as well as a folder.
        /// </summary>
        DirListItem selectedFolder;
        /// <summary>
        /// Items whose scan failed, filled by the worker or by LoadFile and shown in errorListView.
        /// </summary>
        List<DirListItem> errors = new List<DirListItem>();
        /// <summary>
        /// Per-extension totals; every file found by a scan or a load is added here.
        /// </summary>
        FileTypes fileTypes = new FileTypes();
        /// <summary>
        /// Matches from SearchRecursive, capped just above 100 entries.
        /// </summary>
        List<DirListItem> searchResults = new List<DirListItem>();

        // View settings
        Color[] colors = new Color[4] { Color.FromArgb(147, 137, 83), Color.FromArgb(196, 189, 156), Color.FromArgb(221, 217, 195), Color.White };
        /// <summary>
        /// Age thresholds in days for chart colors: younger than fileAgeNew uses colors[0], older
        /// than fileAgeOld uses colors[2], anything between uses colors[1].
        /// </summary>
        int fileAgeNew = 30;    // 30 days
        /// <summary>
        /// Example: an item last written 200 days ago falls between 30 and 365 and is drawn in
        /// colors[1].
        /// </summary>
        int fileAgeOld = 365;   // 1 year
        /// <summary>
        /// Handed to CalculateLastWriteTime after each folder is finished, both in a scan and in a
        /// load.
        /// </summary>
        string[] ignoreFiles = { "Thumbs.db" };
        /// <summary>
        /// Handed to CalculateLastWriteTime together with ignoreFiles; empty here.
        /// </summary>
        string[] ignoreDirs = { };
        /// <summary>
        /// Time of the last progress report from the worker, used to throttle chart repaints to one
        /// per 0.2 seconds.
        /// </summary>
        DateTime whenDiagramUpdated = DateTime.MinValue;

        // Diagram parameters
        int centerRadius = 80;
        /// <summary>
        /// Pixel radius of the center disc and width of the first ring; Radius and Level derive all
        /// other ring sizes from these two values.
        /// </summary>
        int levelRadius = 40;
        /// <summary>
        /// In degrees; items whose share of the selected folder would be a narrower slice than this
        /// are neither drawn nor hit by the mouse.
        /// </summary>
        float minDisplayAngle = 1;

        // Mouse
        DirListItem hoverFolder;
        /// <summary>
        /// Chart center in pixels, recomputed on every paint and used by Hover to turn the mouse
        /// position into radius and angle.
        /// </summary>
        int origoX;
        int origoY;
        /// <summary>
        /// Last mouse position over the chart, updated on every move.
        /// </summary>
        int mouseX;
        int mouseY;
        /// <summary>
        /// Mouse position seen at the previous hoverTimer tick; a match with mouseX/mouseY means
        /// the mouse has rested.
        /// </summary>
        int mouseHoverX;
        int mouseHoverY;


        /// <summary>
        /// Builds the controls, adds one Scan menu entry per drive, and wires the ObjectListView
        /// delegates that decide expansion, icons and text for the lists.
        /// </summary>
        public Form1(string[] args)
        {
            InitializeComponent();

            statusLabel.Text = "";
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // The drive name, such as a root like "C:\", doubles as the menu text and as the
                // path later passed to InitBackgroundScan.
                ToolStripMenuItem button = new ToolStripMenuItem(drive.Name);
                button.Click += new EventHandler(this.scanDriveToolStripMenuItem_Click);
                this.scanToolStripMenuItem.DropDownItems.Add(button);
            }


            // EULA
            string eula = Application.UserAppDataRegistry.GetValue("EULA", "").ToString();
            // On first run the registry value is empty, so a new GUID is stored under "EULA";
            // later runs find it and leave it unchanged.
            if (eula == "")
            {
                eula = System.Guid.NewGuid().ToString();
                Application.UserAppDataRegistry.SetValue("EULA", eula);
            }


            // *** Tree list view setup

            // CanExpand getter
            this.treeListView1.CanExpandGetter = delegate (object x)
            {
                // Only folders with at least one child expand, and nothing expands until some item
                // has been selected.
                if (!(x is DirListDir)) return false;
                DirListDir dir = (DirListDir)x;
                if (dir.Children.Count == 0) return false;
                if (selectedFolder == null) return false;
                return true;
            };

            // Children getter
            this.treeListView1.ChildrenGetter = delegate (object x)
            {
                // Copies the child list into a fresh array for the tree view.
                DirListDir dir = (DirListDir)x;
                int n = dir.Children.Count;
                DirListItem[] Ch = new DirListItem[n];
                for (int k = 0; k < n; k++)
                {
                    Ch[k] = dir.Children[k];
                }
                return Ch;
            };

            // Get icon
            this.olvNameColumn.ImageGetter = this.olvSearchPath.ImageGetter = delegate (object x)
            {
                // An item with an error message gets the warning icon whatever its type; otherwise
                // folders and files get their own icons.
                DirListItem item = (DirListItem)x;
                if (item.Error != "")
                    return "warning_16";
                if (item is DirListDir)
                    return "folder_16";
                else
                    return "file_16";
            };

            // File size to string
            this.olvLengthColumn.AspectToStringConverter = delegate (object x)
            {
                // Zero length shows as a blank cell rather than "0 B".
                long ln = (long)x;
                if (ln == 0)
                    return "";
                else
                    return FormatFileSize(ln);
            };

            // File age to string
            this.olvLastWriteTimeColumn.AspectToStringConverter = delegate (object x)
            {
                // DateTime.MinValue marks an unknown time and shows as blank.
                DateTime dt = (DateTime)x;
                if (dt == DateTime.MinValue)
                    return "";
                else
                    return FormatFileAge(dt);
            };

            // ErrorInt2Str
            this.olvErrors.AspectToStringConverter = delegate (object x)
            {
                // Error counts of zero show blank, so only items with errors stand out.
                int e = (int)x;
                if (e == 0)
                    return "";
                else
                    return e.ToString();
            };

            // Path to string
            this.olvSearchPath.AspectGetter = this.olvErrPath.AspectGetter = delegate (object x)
            {
                // Rows show scanPath joined with the item's FullName; any other object shows its
                // type name.
                if (x is DirListItem || x is DirListDir)
                {
                    DirListItem y = (DirListItem)x;
                    return Path.Combine(this.scanPath, y.FullName);
                }
                else
                {
                    return x.GetType().ToString();
                }
            };

            // All errors
            this.olvErrPath.ImageGetter = delegate (object x)
            {
                // Every row in the error list is an error, so the warning icon is used
                // unconditionally.
                return "warning_16";
            };

            // Size to string
            this.olvSearchSize.AspectToStringConverter = this.ftColSize.AspectToStringConverter = delegate (object x)
            {
                long ln = (long)x;
                if (ln == 0)
                    return "";
                else
                    return FormatFileSize(ln);
            };

            // From command line args
            if (args.Length > 0)
            {
                // The auto-run is deferred to a timer tick so that it starts once the form is up
                // and the message loop is running.
                this.args = args;
                autoExecTimer.Enabled = true;
            }
        }




        /// <summary>
        /// The chart center depends on the picture size, so a resize forces a full repaint.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            picture.Invalidate();
        }

        private void scanDriveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem button = (ToolStripMenuItem)sender;
            InitBackgroundScan(button.Text);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves in the .wimd format written by SaveFile; cancelling the dialog saves nothing.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".wimd";
            saveFileDialog.Filter = "WhereIsMyData files (*.wimd)|*.wimd";
            DialogResult result = saveFileDialog.ShowDialog();
            if (result != DialogResult.OK) return;

            this.SaveFile(saveFileDialog.FileName);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Version " + System.Windows.Forms.Application.ProductVersion, "WhereIsMyData", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Moving up stops at the root, whose Parent is null.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (selectedFolder != null && selectedFolder.Parent != null)
                SelectDirListItem(selectedFolder.Parent);
        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            SelectDirListItem(rootFolder);
        }

        private void browseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog scanFolder = new FolderBrowserDialog();
            scanFolder.ShowNewFolderButton = false;
            DialogResult result = scanFolder.ShowDialog();
            if (result == DialogResult.OK)
            {
                this.InitBackgroundScan(scanFolder.SelectedPath);
            }

        }

        /// <summary>
        /// Opening is refused by LoadFile while a scan is running.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".wimd";
            openFileDialog.Filter = "WhereIsMyData files (*.wimd)|*.wimd";
            openFileDialog.Multiselect = false;
            DialogResult result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (!File.Exists(openFileDialog.FileName))
                {
                    MessageBox.Show("File not found.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                LoadFile(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Paints the chart for selectedFolder: every child subtree is drawn as pie slices in
        /// rings, then the center disc with the folder's total size is painted on top. Nothing is
        /// drawn before the item has a positive End.
        /// </summary>
        private void picture_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;

            PictureBox p = (PictureBox)sender;
            origoX = p.Width / 2;
            origoY = p.Height / 2;

            if (selectedFolder != null && selectedFolder.End > 0)
            {
                int n = selectedFolder.Children.Count;
                for (int k = 0; k < n; k++)
                {
                    DrawFiles(g, selectedFolder, selectedFolder.Children[k], 1);
                }


                Rectangle center = new Rectangle(origoX - centerRadius, origoY - centerRadius, centerRadius + centerRadius, centerRadius + centerRadius);
                Pen pen = new Pen(Color.FromArgb(10, 10, 10), 2);
                g.FillEllipse(Brushes.LightGray, center);
                g.DrawEllipse(pen, center);

                Font centerFont = new Font("Arial", 24);
                StringFormat centerFormat = new StringFormat();
                centerFormat.Alignment = StringAlignment.Center;
                centerFormat.LineAlignment = StringAlignment.Center;
                string centerText = FormatFileSize(selectedFolder.Length);
                g.DrawString(centerText, centerFont, Brushes.Black, center, centerFormat);
                pen.Dispose();
                centerFont.Dispose();
                centerFormat.Dispose();
            }
        }

        /// <summary>
        /// Draws item d and its descendants as slices of the ring at the given level. The angle
        /// comes from d's span relative to root: with root Start 0 and Length 1000, a child with
        /// Start 250 and Length 500 starts at 90 degrees and sweeps 180. Children are drawn before
        /// d, on larger rings, so d's smaller pie covers their inner parts.
        /// </summary>
        private void DrawFiles(Graphics g, DirListItem root, DirListItem d, int level)
        {
            float startAngle = 360f * (d.Start - root.Start) / root.Length;
            float sweepAngle = 360f * d.Length / root.Length;
            int r = Radius(level);

            // Example: in a 400 by 300 picture origoX is 200, so rings with a radius above 288
            // pixels are cut off along with all their descendants.
            if (r > 1.44f * Math.Max(origoX, origoY))
                return;             // No point in drawing items that are we cant see.



            int n = d.Children.Count;
            for (int k = 0; k < n; k++)
            {
                DrawFiles(g, root, d.Children[k], level + 1);
            }
            if (sweepAngle < minDisplayAngle) return;

            // Picks a color by age: type 0 new, 1 middle, 2 old; an unknown time (MinValue)
            // overrides them all with type 3.
            int type = 1;
            DateTime now = DateTime.Now;
            TimeSpan diff = now.Subtract(d.LastWriteTime);
            double days = diff.TotalDays;
            if (days < this.fileAgeNew) { type = 0; }
            if (days > this.fileAgeOld) { type = 2; }
            if (d.LastWriteTime == DateTime.MinValue) { type = 3; }

            SolidBrush brush = new SolidBrush(colors[type]);
            Rectangle rec = new Rectangle(origoX - r, origoY - r, 2 * r, 2 * r);
            Pen pen = new Pen(Color.Black, 1);
            // File slices get white borders, folder slices black.
            if (d is DirListFile) pen.Color = Color.White;

            // An item as large as the selected folder fills the whole ring, so a full circle is
            // drawn instead of a 360-degree pie.
            if (d.Length == selectedFolder.Length)
            {
                g.FillEllipse(brush, rec);
                g.DrawEllipse(pen, rec);
            }
            else
            {
                g.FillPie(brush, rec, startAngle, sweepAngle);
                g.DrawPie(pen, rec, startAngle, sweepAngle);
            }
            brush.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Outer radius of ring n, chosen so that every ring has the same area as the first ring.
        /// With centerRadius 80 and levelRadius 40: n 0 gives 80, n 1 gives 120, n 2 gives 150, n 3
        /// gives 174.
        /// </summary>
        private int Radius(int n)
        {
            double c1 = System.Math.PI * centerRadius * centerRadius;
            double c2 = System.Math.PI * (centerRadius + levelRadius) * (centerRadius + levelRadius);
            double area = n * (c2 - c1) + c1;
            double radius = System.Math.Sqrt(area / System.Math.PI);
            return System.Convert.ToInt32(radius);
        }

        /// <summary>
        /// Inverse of Radius: the ring index for a distance from the center. Example: 100 pixels
        /// gives (10000 - 6400) / 8000 + 1 = 1.45, floored to 1; any distance under 80 gives 0, the
        /// center disc.
        /// </summary>
        private int Level(double radius)
        {
            double c1 = System.Math.PI * centerRadius * centerRadius;
            double c2 = System.Math.PI * (centerRadius + levelRadius) * (centerRadius + levelRadius);
            double area = System.Math.PI * radius * radius;
            double level = (area - c1) / (c2 - c1) + 1.0d;
            return (int)Math.Floor(level);
        }

        /// <summary>
        /// Scales by 1024 until the value is under 1000, with one decimal below 10. Examples: 500
        /// gives "500 B", 1536 gives "1.5 KB", 500000 gives "488 KB". A value between 1000 and 1023
        /// of a unit moves on to the next one, so 1047552 bytes gives "1.0 MB". Past PB the number
        /// just grows.
        /// </summary>
        private string FormatFileSize(long bytes)
        {
            string[] units = { " KB", " MB", " GB", " TB", " PB" };

            if (bytes < 1024)
                return bytes.ToString() + " B";

            float d = bytes;
            for (int x = 0; x < units.Length; x++)
            {
                d /= 1024;
                if (d < 10)
                    return d.ToString("0.0") + units[x];
                if (d < 1000)
                    return d.ToString("0") + units[x];
            }

            return d.ToString("0") + units[units.Length - 1];
        }

        /// <summary>
        /// Picks the largest fitting unit: minutes under an hour, hours under a day, days under
        /// 100, months (30.4 days) under 1000 days, then years. Example: 150 days gives 4.93, shown
        /// as "5 months".
        /// </summary>
        private string FormatFileAge(DateTime date)
        {
            if (date == DateTime.MinValue)
                return "N/A";

            DateTime now = DateTime.Now;
            TimeSpan difference = now.Subtract(date);
            string txt = "";

            if (difference.TotalMinutes < 60)
            {
                double m = difference.TotalMinutes;
                txt = m.ToString("0") + " minutes";
            }
            else if (difference.TotalHours < 24)
            {
                double h = difference.TotalHours;
                txt = h.ToString("0") + " hours";
            }
            else if (difference.TotalDays < 100)
            {
                double d = difference.TotalDays;
                txt = d.ToString("0") + " days";
            }
            else if (difference.TotalDays < 1000)
            {
                double whole = difference.TotalDays / 30.4f;
                txt = whole.ToString("0") + " months";
            }
            else
            {
                txt = (difference.TotalDays / 365.25f).ToString("0") + " years";
            }

            // Makes a count of one singular by dropping the trailing "s", so "1 days" becomes "1
            // day".
            if (txt.StartsWith("1 ")) txt = txt.Substring(0, txt.Length - 1);
            return txt;
        }

        private void picture_MouseMove(object sender, MouseEventArgs e)
        {
            mouseX = e.X;
            mouseY = e.Y;
        }

        /// <summary>
        /// With the timer's default interval, a tooltip update happens only when the mouse has
        /// stayed on the same pixel across two consecutive ticks.
        /// </summary>
        private void hoverTimer_Tick(object sender, EventArgs e)
        {
            // Hover
            if (mouseX == mouseHoverX && mouseY == mouseHoverY)
                Hover();

            mouseHoverY = mouseY;
            mouseHoverX = mouseX;

        }

        /// <summary>
        /// Hover is run first so hoverFolder matches the exact click position; only the left button
        /// changes the selection.
        /// </summary>
        private void picture_Click(object sender, EventArgs e)
        {
            Hover();

            // Select
            if (hoverFolder != null)
            {
                MouseEventArgs ex = (MouseEventArgs)e;
                if (ex.Button == MouseButtons.Left)
                    SelectDirListItem(hoverFolder);
            }
        }

        /// <summary>
        /// Turns the mouse position into ring level and a position inside the selected folder's
        /// span, then shows a tooltip for the item found there. Angles are measured clockwise from
        /// the right, matching the chart's screen coordinates. Example: Start 0, Length 1000, mouse
        /// straight below the center gives an angle of a quarter turn and pos 250.
        /// </summary>
        private void Hover() {
            if (selectedFolder != null && selectedFolder.Length > 0)
            {
                double a = mouseX - origoX;
                double b = mouseY - origoY;
                double radius = Math.Sqrt(a * a + b * b);
                double angle = Math.Acos(a / radius);
                // Acos only yields 0 to pi; points above the center (negative b) are mapped to the
                // other half of the circle.
                if (b < 0) angle = 2 * Math.PI - angle;
                int level = Level(radius);
                double pos = selectedFolder.Start + selectedFolder.Length * angle / (2 * Math.PI);

                DirListItem d = FindDirListItemUnderMouse(selectedFolder, pos, level);
                if (d != null)
                {
                    // The same text is not set again: under Mono every SetToolTip restarts the
                    // tooltip's delay, so a tip set on each tick would never show.
                    string tip = d.Name + " (" + FormatFileSize(d.Length) + ")";
                    if (pictureToolTip.GetToolTip(picture) != tip) pictureToolTip.SetToolTip(picture, tip);
                    hoverFolder = d;
                }
                else
                {
                    // Clearing hoverFolder also makes a later click or context menu on empty space
                    // do nothing.
                    hoverFolder = null;
                    pictureToolTip.SetToolTip(picture, "");
                }
            }

        } 

        /// <summary>
        /// Walks down level rings from d, at each step taking the first child whose End lies past
        /// pos; this relies on children spans being in increasing order. Level 0 returns the
        /// current item, so the center disc hits the selected folder itself.
        /// </summary>
        private DirListItem FindDirListItemUnderMouse(DirListItem d, double pos, int level)
        {
            if (level == 0) return d;
            // Items too narrow to be drawn can't be hit either, matching the minDisplayAngle check
            // in DrawFiles.
            if (360f * d.Length / selectedFolder.Length < minDisplayAngle) return null;
            int n = d.Children.Count;
            for (int k = 0; k < n; k++)
            {
                if (d.Children[k].End > pos)
                    return FindDirListItemUnderMouse(d.Children[k], pos, level - 1);
            }
            return null;
        }

        private void picture_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void picture_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }




        /// <summary>
        /// Empties the error, search and file-type collections as well as their views, before a
        /// scan or load refills them.
        /// </summary>
        private void ClearListViews() {

            if (this.selectedFolder != null)
                this.treeListView1.SetObjects(new DirListItem[] { this.selectedFolder });
            errors.Clear();
            this.errorListView.SetObjects(this.errors);
            searchResults.Clear();
            this.olvSearch.SetObjects(this.searchResults);
            fileTypes.Clear();
            this.fileTypeListView.SetObjects(this.fileTypes.Items);
        }

        /// <summary>
        /// Pushes the current collections into the views without clearing them.
        /// </summary>
        private void UpdateListViews() {
            if (this.selectedFolder != null)
                this.treeListView1.SetObjects(new DirListItem[] { this.selectedFolder });
            this.errorListView.SetObjects(this.errors);
            this.olvSearch.SetObjects(this.searchResults);
            this.fileTypeListView.SetObjects(this.fileTypes.Items);
        }



        /// <summary>
        /// Starts a scan of path after checking that it exists and that no scan is running. A new
        /// empty root is selected first, while the worker is still idle, so the tree view is
        /// rebuilt around it.
        /// </summary>
        private void InitBackgroundScan(string path)
        {
            if (!Directory.Exists(path))
            {
                MessageBox.Show("Can not find directory.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.scanBgWorker.IsBusy)
            {
                MessageBox.Show("Scan is already in progress.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DirectoryInfo d = new DirectoryInfo(path);
            this.rootFolder = new DirListDir(d.Name);
            SelectDirListItem(this.rootFolder);
            scanPath = path;

            // The old lists are cleared only after the new root is selected, so the tree view
            // shows the new root and not the previous one.
            ClearListViews();

            cancelScanLink.Visible = true;
            this.scanBgWorker.RunWorkerAsync(path);
        }

        /// <summary>
        /// Runs on the worker thread: scans the whole tree under scanPath into rootFolder and flags
        /// cancellation for the completion handler.
        /// </summary>
        private void bgScan_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker w = (BackgroundWorker)sender;
            DirectoryInfo d = new DirectoryInfo(scanPath);
            // The worker reads scanPath and rootFolder, so both must be set before
            // RunWorkerAsync.
            w.ReportProgress(0, rootFolder);
            this.bgScan_ScanRecursive(w, d, this.rootFolder);

            if (w.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The progress value and state are ignored; every report just repaints the chart from the
        /// tree as built so far.
        /// </summary>
        private void bgScan_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Update diagram
            this.picture.Invalidate();
        }

        /// <summary>
        /// Runs on the worker thread: adds each subfolder and file of di to parent, recursing into
        /// subfolders before files are added. Any exception while listing marks parent with the
        /// exception type and message and adds it to errors; children added before the failure stay
        /// in the tree.
        /// </summary>
        private void bgScan_ScanRecursive(BackgroundWorker bw, DirectoryInfo di, DirListDir parent)
        {
            if (bw.CancellationPending) return;
            // Reports at most one repaint every 0.2 seconds however many folders are visited.
            if (DateTime.Now.Subtract(this.whenDiagramUpdated).TotalSeconds > 0.2)
            {
                bw.ReportProgress(0);
                this.whenDiagramUpdated = DateTime.Now;
            }

            try
            {
                // Folders
                DirectoryInfo[] subs = di.GetDirectories();
                foreach (DirectoryInfo sub in subs)
                {
                    if (bw.CancellationPending) break;
                    // Reparse points are neither added nor scanned, so links and junctions are not
                    // followed.
                    if ((sub.Attributes & FileAttributes.ReparsePoint) == 0) // Skip reparse (symbolic links)
                    {
                        DirListDir newDir = parent.NewChildDirectory(sub);
                        bgScan_ScanRecursive(bw, sub, newDir);
                    }
                }

                // On cancel, the current folder's files are not added and it is not finished.
                if (bw.CancellationPending) return;


                // Files
                FileInfo[] files = di.GetFiles();
                foreach (FileInfo file in files)
                {
                    if (bw.CancellationPending) break;
                    DirListFile newFile = parent.NewChildFile(file);
                    fileTypes.Add(newFile);
                    if (newFile.Errors > 0) errors.Add(newFile);
                }


                // Finish parent
                parent.MoveEnd(parent.End);
                parent.CalculateLastWriteTime(ignoreDirs, ignoreFiles);
            }
            catch (Exception e)
            {
                string msg = e.GetType().ToString() + " " + e.Message;
                parent.SetError(msg);
                errors.Add(parent);
            }

        }



        /// <summary>
        /// Runs on the UI thread after the worker ends, whether it completed or was cancelled:
        /// hides the cancel link, clears the status and shows the collected lists.
        /// </summary>
        private void bgScan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.cancelScanLink.Visible = false;
            this.statusLabel.Text = "";
            this.picture.Invalidate();
            UpdateListViews();

            if (e.Cancelled)
            {
                MessageBox.Show("Scanning was interrupted!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }




        /// <summary>
        /// Makes d the chart center and path text. The tree view is rebuilt only when no scan is
        /// running, since the worker is still changing the tree.
        /// </summary>
        private void SelectDirListItem(DirListItem d)
        {
            if (d == null) return;

            this.selectedFolder = d;

            this.txtPath.Text = d.Name;
            this.picture.Invalidate();

            if (!this.scanBgWorker.IsBusy)
            {
                // Only rebuild the tree when no background scan is running
                this.treeListView1.SelectedItem = null;
                this.treeListView1.SetObjects(new DirListItem[] { d });
                this.treeListView1.RebuildAll(false);
            }
        }



        /// <summary>
        /// Writes the tree as gzip-compressed text: the scan path on the first line, then one line
        /// per item as produced by SaveFileRecursive.
        /// </summary>
        private void SaveFile(string path)
        {
            statusLabel.Text = "Saving...";
            this.Cursor = Cursors.WaitCursor;

            FileStream fs = File.Create(path);
            GZipStream gz = new GZipStream(fs, CompressionMode.Compress);
            StreamWriter writer = new StreamWriter(gz);
            try
            {
                // First line is original scan path
                writer.WriteLine(scanPath);

                // Save data
                SaveFileRecursive(writer, rootFolder);
            }
            finally
            {
                // The status and cursor come back first: a full disk only fails when the writer
                // closes.
                statusLabel.Text = "";
                this.Cursor = Cursors.Default;
                // Close
                writer.Close();
                gz.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Writes d depth-first. A folder is "Dir name", an optional "Err message" line, its
        /// children, then "/Dir"; a file is "Fil time length name" with time from
        /// DateTime.ToBinary. The name comes last so names with spaces survive. Only folders get an
        /// "Err" line.
        /// </summary>
        private void SaveFileRecursive(StreamWriter sw, DirListItem d)
        {
            if (d is DirListDir)
            {
                sw.WriteLine("Dir " + d.Name);
                if (d.Error != "") sw.WriteLine("Err " + d.Error);
                int n = d.Children.Count;
                for (int k = 0; k < n; k++)
                {
                    SaveFileRecursive(sw, d.Children[k]);
                }
                sw.WriteLine("/Dir");
            }

            if (d is DirListFile)
            {
                DirListFile f = (DirListFile)d;
                sw.WriteLine("Fil " + f.LastWriteTime.ToBinary().ToString() + " " + f.Length.ToString() + " " + f.Name);
            }
        }

        /// <summary>
        /// Rebuilds the tree from a file written by SaveFile, keeping a current folder that
        /// descends on each "Dir" line and climbs back on each "/Dir".
        /// </summary>
        private void LoadFile(string path)
        {
            // The worker fills the lists that a load clears, so no file is loaded during a scan.
            if (this.scanBgWorker.IsBusy)
            {
                MessageBox.Show("Scan is already in progress.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ClearListViews();

            // Load data

            statusLabel.Text = "Loading...";
            // Lets the status text paint before the window becomes busy reading.
            Application.DoEvents();
            this.Cursor = Cursors.WaitCursor;

            FileStream fs = File.OpenRead(path);
            GZipStream gz = new GZipStream(fs, CompressionMode.Decompress);
            StreamReader reader = new StreamReader(gz);
            DirListDir dRoot;
            try
            {
                // First line is original scan path
                scanPath = reader.ReadLine();

                // 2md line is the first Dir
                string line = reader.ReadLine();
                // Substring(4) drops the "Dir " prefix from the root line.
                dRoot = new DirListDir(line.Substring(4));

                // Then recevice all other lines
                DirListDir dParent = dRoot;
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();

                    // Null means "/Dir", which closes the current folder; the parent itself means
                    // an "Err" line; a new folder is descended into; a file is added to the current
                    // folder.
                    DirListItem d = dParent.NewChildItem(line);

                    if (d == null)
                    {
                        // A folder is finished only once its "/Dir" line is read, as a scan does
                        // after adding all children.
                        dParent.MoveEnd(dParent.End);
                        dParent.CalculateLastWriteTime(ignoreDirs, ignoreFiles);
                        dParent = dParent.Parent;
                    }
                    else if (d == dParent)
                    {
                        errors.Add(dParent);
                    }
                    else if (d is DirListDir)
                    {
                        dParent = (DirListDir)d;
                    }
                    else if (d is DirListFile)
                    {
                        fileTypes.Add((DirListFile)d);
                    }
                }
            }
            finally
            {
                reader.Close();
                gz.Close();
                fs.Close();
                this.Cursor = Cursors.Default;
                statusLabel.Text = "";
            }
            // rootFolder is replaced only once the whole file has been read and the streams
            // closed.
            rootFolder = dRoot;
            SelectDirListItem(dRoot);

            UpdateListViews();
        }

        /// <summary>
        /// Double-clicking a tree row recenters the chart on that item.
        /// </summary>
        private void treeListView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.treeListView1.SelectedObject != null)
            {
                DirListItem d = (DirListItem)this.treeListView1.SelectedObject;
                this.SelectDirListItem(d);
            }
        }

        /// <summary>
        /// Only requests a stop; the recursive scan checks CancellationPending and
        /// bgScan_RunWorkerCompleted reports the interruption.
        /// </summary>
        private void cancelScanLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.scanBgWorker.CancelAsync();
        }

        /// <summary>
        /// Toggles "Scanning..." on and off every 500 ms while the worker runs, giving a blinking
        /// status.
        /// </summary>
        private void scanStatusTimer_Tick(object sender, EventArgs e)
        {
            if (this.scanBgWorker.IsBusy)
            {
                if (this.statusLabel.Text == "Scanning...")
                    this.statusLabel.Text = "";
                else
                    this.statusLabel.Text = "Scanning...";
            }
        }

        /// <summary>
        /// Runs once, since the timer disables itself first. One .wimd argument loads it, one
        /// folder argument scans it, and "/scan folder output" scans, waits, saves and closes.
        /// Example: output "scans\%date%.wimd" has %date% replaced with the current date as
        /// yyyy-MM-dd.
        /// </summary>
        private void autoExecTimer_Tick(object sender, EventArgs e)
        {
            autoExecTimer.Enabled = false;
            // Came with commandline arguments
            // Load file or scan folder
            if (args.Length == 1 && File.Exists(args[0]) && args[0].ToLower().EndsWith(".wimd"))
            {
                LoadFile(args[0]);
            }
            else if (args.Length == 1 && Directory.Exists(args[0]))
            {
                InitBackgroundScan(args[0]);
            }
            else if (args.Length == 3 && args[0].ToLower() == "/scan" && Directory.Exists(args[1]))
            {
                InitBackgroundScan(args[1]);
                // The wait pumps messages because the worker's progress and completion are
                // delivered on the UI thread; IsBusy turns false only once they are handled.
                while (scanBgWorker.IsBusy)
                {
                    Thread.Sleep(100);
                    Application.DoEvents();
                }
                string savePath = args[2];
                DateTime dt = DateTime.Now;
                string d = dt.ToString("yyyy-MM-dd");
                savePath = savePath.Replace("%date%", d);
                SaveFile(savePath);
                this.Close();
            }
        }

        /// <summary>
        /// Finds the item for the menu: the hovered chart item, or the selected row of whichever
        /// list was right-clicked. TreeListView derives from ObjectListView, so the tree matches
        /// both checks and gets the same selection.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ContextMenuStrip cms = (ContextMenuStrip)sender;
            // Find current file
            DirListItem d = null;
            if (cms.SourceControl is PictureBox) d = this.hoverFolder;
            if (cms.SourceControl is TreeListView)
            {
                TreeListView t = (TreeListView)cms.SourceControl;
                if (t.SelectedObject != null) d = (DirListItem)t.SelectedObject;
            }
            if (cms.SourceControl is ObjectListView)
            {
                ObjectListView o = (ObjectListView)cms.SourceControl;
                if (o.SelectedObject != null) d = (DirListItem)o.SelectedObject;
            }


            if (d == null) return;

            if (e.ClickedItem == toolStripOpenExplorer)
            {
                // An item with an error opens its parent folder, folders open themselves, and
                // files open their folder with the file selected.
                if (d.Error != "" && d.Parent != null)
                {
                    string path = Path.Combine(this.scanPath, d.Parent.FullName);
                    System.Diagnostics.Process.Start("Explorer.exe", "\"" + path + "\"");
                }
                else if (d is DirListDir)
                {
                    string path = Path.Combine(this.scanPath, d.FullName);
                    System.Diagnostics.Process.Start("Explorer.exe", "\"" + path + "\"");
                }
                else if (d is DirListFile)
                {
                    string path = Path.Combine(this.scanPath, d.FullName);
                    System.Diagnostics.Process.Start("Explorer.exe", "/select,\"" + path + "\"");
                }

            }
        }

        /// <summary>
        /// Searches from rootFolder on request with no minimum length; empty text matches every
        /// name.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            searchResults.Clear();
            SearchRecursive(this.txtSearch.Text.ToLower(), rootFolder);
            this.olvSearch.SetObjects(searchResults);
        }

        /// <summary>
        /// Depth-first, case-insensitive substring match on item names. It stops as soon as the
        /// list holds more than 100 items, so at most 101 results are returned.
        /// </summary>
        private void SearchRecursive(string searchFor, DirListItem d)
        {
            if (d == null) return;
            if (d.Name.ToLower().Contains(searchFor))
            {
                searchResults.Add(d);
                if (searchResults.Count > 100) return;
            }
            int n = d.Children.Count;
            for (int k = 0; k < n; k++)
            {
                SearchRecursive(searchFor, d.Children[k]);
                if (searchResults.Count > 100) return;
            }
        }

        /// <summary>
        /// Searching as you type starts only from three characters, so short prefixes don't flood
        /// the result list.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            if (this.txtSearch.Text.Length > 2)
            {
                searchResults.Clear();
                SearchRecursive(this.txtSearch.Text.ToLower(), rootFolder);
                this.olvSearch.SetObjects(searchResults);
            }
        }


    }
}
