namespace WhereIsMyData
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnHome = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.hoverTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.browseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.scanBgWorker = new System.ComponentModel.BackgroundWorker();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.pictureToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.statusLabel = new System.Windows.Forms.Label();
            this.cancelScanLink = new System.Windows.Forms.LinkLabel();
            this.scanStatusTimer = new System.Windows.Forms.Timer(this.components);
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.errorListView = new BrightIdeasSoftware.ObjectListView();
            this.olvErrPath = new BrightIdeasSoftware.OLVColumn();
            this.olvErrMessage = new BrightIdeasSoftware.OLVColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripOpenExplorer = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.treeListView1 = new BrightIdeasSoftware.TreeListView();
            this.olvNameColumn = new BrightIdeasSoftware.OLVColumn();
            this.olvLengthColumn = new BrightIdeasSoftware.OLVColumn();
            this.olvLastWriteTimeColumn = new BrightIdeasSoftware.OLVColumn();
            this.olvErrors = new BrightIdeasSoftware.OLVColumn();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.picture = new System.Windows.Forms.PictureBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.fileTypeListView = new BrightIdeasSoftware.ObjectListView();
            this.ftColExt = new BrightIdeasSoftware.OLVColumn();
            this.ftColSize = new BrightIdeasSoftware.OLVColumn();
            this.ftColCount = new BrightIdeasSoftware.OLVColumn();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.olvSearch = new BrightIdeasSoftware.ObjectListView();
            this.olvSearchPath = new BrightIdeasSoftware.OLVColumn();
            this.olvSearchSize = new BrightIdeasSoftware.OLVColumn();
            this.olvSearchAge = new BrightIdeasSoftware.OLVColumn();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lblSearch = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.autoExecTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorListView)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListView1)).BeginInit();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileTypeListView)).BeginInit();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvSearch)).BeginInit();
            this.SuspendLayout();
            // 
            // btnHome
            // 
            this.btnHome.Image = global::WhereIsMyData.Resource1.icoHome;
            this.btnHome.Location = new System.Drawing.Point(53, 27);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(35, 34);
            this.btnHome.TabIndex = 13;
            this.btnHome.UseVisualStyleBackColor = true;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnUp
            // 
            this.btnUp.Image = global::WhereIsMyData.Resource1.icoUp;
            this.btnUp.Location = new System.Drawing.Point(12, 27);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(35, 34);
            this.btnUp.TabIndex = 11;
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // hoverTimer
            // 
            this.hoverTimer.Enabled = true;
            this.hoverTimer.Tick += new System.EventHandler(this.hoverTimer_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.scanToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(425, 24);
            this.menuStrip1.TabIndex = 22;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // scanToolStripMenuItem
            // 
            this.scanToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.browseToolStripMenuItem});
            this.scanToolStripMenuItem.Name = "scanToolStripMenuItem";
            this.scanToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.scanToolStripMenuItem.Text = "Scan";
            // 
            // browseToolStripMenuItem
            // 
            this.browseToolStripMenuItem.Name = "browseToolStripMenuItem";
            this.browseToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.browseToolStripMenuItem.Text = "Browse";
            this.browseToolStripMenuItem.Click += new System.EventHandler(this.browseToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.Enabled = false;
            this.txtPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPath.Location = new System.Drawing.Point(94, 27);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(319, 29);
            this.txtPath.TabIndex = 23;
            // 
            // scanBgWorker
            // 
            this.scanBgWorker.WorkerReportsProgress = true;
            this.scanBgWorker.WorkerSupportsCancellation = true;
            this.scanBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgScan_DoWork);
            this.scanBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgScan_ProgressChanged);
            this.scanBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgScan_RunWorkerCompleted);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "folder_16");
            this.imageList.Images.SetKeyName(1, "file_16");
            this.imageList.Images.SetKeyName(2, "piechart_16");
            this.imageList.Images.SetKeyName(3, "tree_16");
            this.imageList.Images.SetKeyName(4, "warning_16");
            this.imageList.Images.SetKeyName(5, "find_16");
            this.imageList.Images.SetKeyName(6, "extentions_16");
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(12, 460);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(52, 13);
            this.statusLabel.TabIndex = 28;
            this.statusLabel.Text = "Scanning";
            // 
            // cancelScanLink
            // 
            this.cancelScanLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelScanLink.AutoSize = true;
            this.cancelScanLink.Location = new System.Drawing.Point(345, 460);
            this.cancelScanLink.Name = "cancelScanLink";
            this.cancelScanLink.Size = new System.Drawing.Size(68, 13);
            this.cancelScanLink.TabIndex = 29;
            this.cancelScanLink.TabStop = true;
            this.cancelScanLink.Text = "Cancel Scan";
            this.cancelScanLink.Visible = false;
            this.cancelScanLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.cancelScanLink_LinkClicked);
            // 
            // scanStatusTimer
            // 
            this.scanStatusTimer.Enabled = true;
            this.scanStatusTimer.Interval = 500;
            this.scanStatusTimer.Tick += new System.EventHandler(this.scanStatusTimer_Tick);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.errorListView);
            this.tabPage2.ImageKey = "warning_16";
            this.tabPage2.Location = new System.Drawing.Point(4, 23);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(393, 363);
            this.tabPage2.TabIndex = 3;
            this.tabPage2.Text = "Errors";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // errorListView
            // 
            this.errorListView.AllColumns.Add(this.olvErrPath);
            this.errorListView.AllColumns.Add(this.olvErrMessage);
            this.errorListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvErrPath,
            this.olvErrMessage});
            this.errorListView.ContextMenuStrip = this.contextMenuStrip1;
            this.errorListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorListView.Location = new System.Drawing.Point(0, 0);
            this.errorListView.Name = "errorListView";
            this.errorListView.ShowGroups = false;
            this.errorListView.Size = new System.Drawing.Size(393, 363);
            this.errorListView.SmallImageList = this.imageList;
            this.errorListView.TabIndex = 0;
            this.errorListView.UseCompatibleStateImageBehavior = false;
            this.errorListView.View = System.Windows.Forms.View.Details;
            // 
            // olvErrPath
            // 
            this.olvErrPath.AspectName = "Name";
            this.olvErrPath.FillsFreeSpace = true;
            this.olvErrPath.Text = "Path";
            this.olvErrPath.Width = 229;
            // 
            // olvErrMessage
            // 
            this.olvErrMessage.AspectName = "Error";
            this.olvErrMessage.Text = "Error";
            this.olvErrMessage.Width = 187;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripOpenExplorer});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(162, 26);
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // toolStripOpenExplorer
            // 
            this.toolStripOpenExplorer.Name = "toolStripOpenExplorer";
            this.toolStripOpenExplorer.Size = new System.Drawing.Size(161, 22);
            this.toolStripOpenExplorer.Text = "Show in Explorer";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.treeListView1);
            this.tabPage3.ImageKey = "tree_16";
            this.tabPage3.Location = new System.Drawing.Point(4, 23);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(393, 363);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Tree";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // treeListView1
            // 
            this.treeListView1.AllColumns.Add(this.olvNameColumn);
            this.treeListView1.AllColumns.Add(this.olvLengthColumn);
            this.treeListView1.AllColumns.Add(this.olvLastWriteTimeColumn);
            this.treeListView1.AllColumns.Add(this.olvErrors);
            this.treeListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvNameColumn,
            this.olvLengthColumn,
            this.olvLastWriteTimeColumn,
            this.olvErrors});
            this.treeListView1.ContextMenuStrip = this.contextMenuStrip1;
            this.treeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListView1.Location = new System.Drawing.Point(3, 3);
            this.treeListView1.MultiSelect = false;
            this.treeListView1.Name = "treeListView1";
            this.treeListView1.OwnerDraw = true;
            this.treeListView1.ShowGroups = false;
            this.treeListView1.Size = new System.Drawing.Size(387, 357);
            this.treeListView1.SmallImageList = this.imageList;
            this.treeListView1.TabIndex = 0;
            this.treeListView1.UseCompatibleStateImageBehavior = false;
            this.treeListView1.View = System.Windows.Forms.View.Details;
            this.treeListView1.VirtualMode = true;
            this.treeListView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeListView1_MouseDoubleClick);
            // 
            // olvNameColumn
            // 
            this.olvNameColumn.AspectName = "Name";
            this.olvNameColumn.FillsFreeSpace = true;
            this.olvNameColumn.Text = "Name";
            this.olvNameColumn.Width = 202;
            // 
            // olvLengthColumn
            // 
            this.olvLengthColumn.AspectName = "Length";
            this.olvLengthColumn.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.olvLengthColumn.Text = "Size";
            this.olvLengthColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.olvLengthColumn.Width = 62;
            // 
            // olvLastWriteTimeColumn
            // 
            this.olvLastWriteTimeColumn.AspectName = "LastWriteTime";
            this.olvLastWriteTimeColumn.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.olvLastWriteTimeColumn.Text = "Age";
            this.olvLastWriteTimeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.olvLastWriteTimeColumn.Width = 57;
            // 
            // olvErrors
            // 
            this.olvErrors.AspectName = "Errors";
            this.olvErrors.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.olvErrors.Text = "Err";
            this.olvErrors.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.olvErrors.Width = 40;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.picture);
            this.tabPage1.ImageKey = "piechart_16";
            this.tabPage1.Location = new System.Drawing.Point(4, 23);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(393, 363);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Chart";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // picture
            // 
            this.picture.ContextMenuStrip = this.contextMenuStrip1;
            this.picture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picture.Location = new System.Drawing.Point(3, 3);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(387, 357);
            this.picture.TabIndex = 0;
            this.picture.TabStop = false;
            this.picture.Click += new System.EventHandler(this.picture_Click);
            this.picture.Paint += new System.Windows.Forms.PaintEventHandler(this.picture_Paint);
            this.picture.MouseEnter += new System.EventHandler(this.picture_MouseEnter);
            this.picture.MouseLeave += new System.EventHandler(this.picture_MouseLeave);
            this.picture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picture_MouseMove);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.ImageList = this.imageList;
            this.tabControl1.Location = new System.Drawing.Point(12, 67);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(401, 390);
            this.tabControl1.TabIndex = 27;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.fileTypeListView);
            this.tabPage4.ImageKey = "extentions_16";
            this.tabPage4.Location = new System.Drawing.Point(4, 23);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(393, 363);
            this.tabPage4.TabIndex = 4;
            this.tabPage4.Text = "File types";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // fileTypeListView
            // 
            this.fileTypeListView.AllColumns.Add(this.ftColExt);
            this.fileTypeListView.AllColumns.Add(this.ftColSize);
            this.fileTypeListView.AllColumns.Add(this.ftColCount);
            this.fileTypeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ftColExt,
            this.ftColSize,
            this.ftColCount});
            this.fileTypeListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileTypeListView.Location = new System.Drawing.Point(0, 0);
            this.fileTypeListView.Name = "fileTypeListView";
            this.fileTypeListView.ShowGroups = false;
            this.fileTypeListView.Size = new System.Drawing.Size(393, 363);
            this.fileTypeListView.TabIndex = 0;
            this.fileTypeListView.UseCompatibleStateImageBehavior = false;
            this.fileTypeListView.View = System.Windows.Forms.View.Details;
            // 
            // ftColExt
            // 
            this.ftColExt.AspectName = "Extention";
            this.ftColExt.Text = "Extention";
            this.ftColExt.Width = 243;
            // 
            // ftColSize
            // 
            this.ftColSize.AspectName = "Size";
            this.ftColSize.Text = "Size";
            // 
            // ftColCount
            // 
            this.ftColCount.AspectName = "Count";
            this.ftColCount.Text = "Count";
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.olvSearch);
            this.tabPage5.Controls.Add(this.btnSearch);
            this.tabPage5.Controls.Add(this.txtSearch);
            this.tabPage5.Controls.Add(this.lblSearch);
            this.tabPage5.ImageKey = "find_16";
            this.tabPage5.Location = new System.Drawing.Point(4, 23);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(393, 363);
            this.tabPage5.TabIndex = 5;
            this.tabPage5.Text = "Find";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // olvSearch
            // 
            this.olvSearch.AllColumns.Add(this.olvSearchPath);
            this.olvSearch.AllColumns.Add(this.olvSearchSize);
            this.olvSearch.AllColumns.Add(this.olvSearchAge);
            this.olvSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.olvSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvSearchPath,
            this.olvSearchSize,
            this.olvSearchAge});
            this.olvSearch.ContextMenuStrip = this.contextMenuStrip1;
            this.olvSearch.Location = new System.Drawing.Point(0, 37);
            this.olvSearch.MultiSelect = false;
            this.olvSearch.Name = "olvSearch";
            this.olvSearch.ShowGroups = false;
            this.olvSearch.Size = new System.Drawing.Size(393, 326);
            this.olvSearch.SmallImageList = this.imageList;
            this.olvSearch.TabIndex = 3;
            this.olvSearch.UseCompatibleStateImageBehavior = false;
            this.olvSearch.View = System.Windows.Forms.View.Details;
            // 
            // olvSearchPath
            // 
            this.olvSearchPath.AspectName = "FullName";
            this.olvSearchPath.FillsFreeSpace = true;
            this.olvSearchPath.Text = "Path";
            this.olvSearchPath.Width = 254;
            // 
            // olvSearchSize
            // 
            this.olvSearchSize.AspectName = "Length";
            this.olvSearchSize.Text = "Size";
            // 
            // olvSearchAge
            // 
            this.olvSearchAge.AspectName = "LastWriteTime";
            this.olvSearchAge.Text = "Age";
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.Location = new System.Drawing.Point(65, 10);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(234, 20);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // lblSearch
            // 
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new System.Drawing.Point(3, 13);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new System.Drawing.Size(56, 13);
            this.lblSearch.TabIndex = 0;
            this.lblSearch.Text = "Search for";
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Location = new System.Drawing.Point(305, 8);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // autoExecTimer
            // 
            this.autoExecTimer.Tick += new System.EventHandler(this.autoExecTimer_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(425, 482);
            this.Controls.Add(this.cancelScanLink);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.txtPath);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "WhereIsMyData";
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorListView)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListView1)).EndInit();
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fileTypeListView)).EndInit();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvSearch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.Button btnUp;
        /// <summary>
        /// Ticks every 100 ms by default; Hover runs only after the mouse has stayed still for a
        /// tick.
        /// </summary>
        private System.Windows.Forms.Timer hoverTimer;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem scanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem browseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.TextBox txtPath;
        /// <summary>
        /// Reports progress and supports cancelling. DoWork runs the recursive scan on a pool
        /// thread while the UI thread paints.
        /// </summary>
        private System.ComponentModel.BackgroundWorker scanBgWorker;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolTip pictureToolTip;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.LinkLabel cancelScanLink;
        /// <summary>
        /// Ticks every 500 ms and blinks "Scanning..." while the worker is busy.
        /// </summary>
        private System.Windows.Forms.Timer scanStatusTimer;
        private System.Windows.Forms.TabPage tabPage2;
        private BrightIdeasSoftware.ObjectListView errorListView;
        private System.Windows.Forms.TabPage tabPage3;
        /// <summary>
        /// Runs in virtual mode with delegates set in the constructor, so rows come from the item
        /// tree instead of being copied.
        /// </summary>
        private BrightIdeasSoftware.TreeListView treeListView1;
        private BrightIdeasSoftware.OLVColumn olvNameColumn;
        private BrightIdeasSoftware.OLVColumn olvLengthColumn;
        private BrightIdeasSoftware.OLVColumn olvLastWriteTimeColumn;
        private BrightIdeasSoftware.OLVColumn olvErrors;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.TabControl tabControl1;
        private BrightIdeasSoftware.OLVColumn olvErrPath;
        private BrightIdeasSoftware.OLVColumn olvErrMessage;
        /// <summary>
        /// Disabled at design time; the constructor turns it on only when command-line arguments
        /// are given.
        /// </summary>
        private System.Windows.Forms.Timer autoExecTimer;
        /// <summary>
        /// The chart, tree, search and errors views share this menu, so the click handler finds its
        /// item from SourceControl.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripOpenExplorer;
        private System.Windows.Forms.TabPage tabPage4;
        private BrightIdeasSoftware.ObjectListView fileTypeListView;
        private BrightIdeasSoftware.OLVColumn ftColExt;
        private BrightIdeasSoftware.OLVColumn ftColSize;
        private BrightIdeasSoftware.OLVColumn ftColCount;
        private System.Windows.Forms.TabPage tabPage5;
        private BrightIdeasSoftware.ObjectListView olvSearch;
        private BrightIdeasSoftware.OLVColumn olvSearchPath;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label lblSearch;
        private System.Windows.Forms.Button btnSearch;
        private BrightIdeasSoftware.OLVColumn olvSearchSize;
        private BrightIdeasSoftware.OLVColumn olvSearchAge;
    }
}
