/*
 * A Windows Forms window that lists files on a team server and checks them in, checks them out or
 * uploads them. btnConnect_Click picks a server, logs in through the shared WebHandler and copies
 * the connection settings into static fields. That handler's FilesChangedEvent delivers entries of
 * the form name|state, which MakeRows turns into table rows on the window's thread. A row button
 * or btnUpload_Click queues ServerCommandExecuter on the thread pool, which builds its own
 * WebHandler from the static settings, so the connect and login steps supply what it uses.
 * ActiveThreads counts running rebuilds and commands, a new file list is applied only while that
 * count is 0, and ThreadRows maps a worker's thread hash to its row for error marking.
 */
namespace WelteRix.TeamServer
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Threading;
	using System.Windows.Forms;
	using XPTable.Events;
	using XPTable.Models;
	using XPTable.Renderers;
	

	public class TeamServManager : System.Windows.Forms.Form
	{
		private System.Windows.Forms.StatusBar	statusBar1;
		private XPTable.Models.ImageColumn FileState;
		private XPTable.Models.TextColumn FileName;
		private XPTable.Models.ProgressBarColumn Progress;
		private XPTable.Models.ButtonColumn CheckOut;
		private XPTable.Models.ButtonColumn CheckIn;
		/// <summary>
		/// Rows of the last built table, set from FileNames by MakeRows.
		/// </summary>
		System.Collections.ArrayList Names=new System.Collections.ArrayList();
		/// <summary>
		/// Latest list from FilesChangedEvent, each entry a file name and a state joined by '|';
		/// btnRefresh_Click rebuilds from it without fetching anything.
		/// </summary>
		System.Collections.ArrayList FileNames=new System.Collections.ArrayList();
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The WebHandler used for login, logout, settings and file-list events; command workers
		/// make their own.
		/// </summary>
		private WebHandler wh=null;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnUpload;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		public static SelteMex.Logging.Logger log=null;
		/// <summary>
		/// Joined to a file name by plain concatenation in GetLocalPath, so it needs a trailing
		/// separator to name a file inside the folder; the default one has it.
		/// </summary>
		public static string SavePath="";

		/// <summary>
		/// Maps a worker's thread hash code, as text, to the index its row had when the command
		/// began; the catch blocks of ServerCommandExecuter use it to mark that row. It is locked
		/// on each add and remove.
		/// </summary>
		public static System.Collections.Specialized.NameValueCollection ThreadRows=new System.Collections.Specialized.NameValueCollection();
		/// <summary>
		/// Connection settings copied by btnConnect_Click and read by each ServerCommandExecuter to
		/// build its own WebHandler.
		/// </summary>
		public static string serverpath="";
		public static string server="";
		public static string user="";
		public static string pass="";
		/// <summary>
		/// Set after a successful login; workers pass it to their WebHandler and mark that handler
		/// logged in instead of logging in again.
		/// </summary>
		public static int UserId=0;
		public static int port=21;
		/// <summary>
		/// Count of running MakeRows and ServerCommandExecuter calls, changed with Interlocked;
		/// wh_FilesChangedEvent rebuilds the table only when it is 0.
		/// </summary>
		public static int ActiveThreads=0;
		public System.Windows.Forms.ImageList ilStates;
		private System.Windows.Forms.Panel pnlCmdInfo;
		private System.Windows.Forms.Panel pnlTools;
		private System.Windows.Forms.Button btnSettings;
		private System.Windows.Forms.RichTextBox rtbInfos;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.ImageList ilButtons;
		private System.Windows.Forms.Button btnDisConnect;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Splitter spt1;
		private System.Windows.Forms.Splitter spt2;
		private System.Windows.Forms.Splitter spt3;
		private System.Windows.Forms.StatusBarPanel stbStatus;
		/// <summary>
		/// Shared singleton whose CheckedOutFiles decides, in MakeRows, which files that are not
		/// checked in can be checked back in from here.
		/// </summary>
		private Global g=Global.Instance;
		private System.Windows.Forms.StatusBarPanel stbServer;
		private System.Windows.Forms.StatusBarPanel stbUser;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button btnMessages;
		private System.Windows.Forms.Button btnDataModify;
		/// <summary>
		/// Uses the given folder for local copies; otherwise it sets up the form the same way as
		/// the parameterless constructor.
		/// </summary>
		public TeamServManager(string pSavePath)
		{
			SavePath=pSavePath;
			log=new SelteMex.Logging.Logger(System.Windows.Forms.Application.StartupPath+"\\ProjSerManager_Log.html");
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.table1.HeaderRenderer = new XPTable.Renderers.GradientHeaderRenderer();
			// The progress bar is moved into the status bar and docked to its right edge.
			this.progressBar1.Parent=this.statusBar1;
			this.progressBar1.Dock=DockStyle.Right;
		}
		public TeamServManager()
		{
			// The default local folder is CheckedOut under the program folder, with a trailing
			// separator so file names are appended inside it.
			SavePath=System.Windows.Forms.Application.StartupPath+"\\CheckedOut\\";
			log=new SelteMex.Logging.Logger(System.Windows.Forms.Application.StartupPath+"\\ProjSerManager_Log.html");
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.table1.HeaderRenderer = new XPTable.Renderers.GradientHeaderRenderer();
			this.progressBar1.Parent=this.statusBar1;
			this.progressBar1.Dock=DockStyle.Right;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private XPTable.Models.Table FilesTable;
		private XPTable.Models.Table table1;
		public XPTable.Models.TableModel FilesTableModel;
		private XPTable.Models.ColumnModel FilesColumnModel;
		private XPTable.Models.ImageColumn icFileState;
		private XPTable.Models.TextColumn tcFileName;
		private XPTable.Models.ProgressBarColumn pcProgress;
		private XPTable.Models.ButtonColumn bcCheckOut;
		private XPTable.Models.ButtonColumn bcCheckIn;
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TeamServManager));
			this.ilStates = new System.Windows.Forms.ImageList(this.components);
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.stbStatus = new System.Windows.Forms.StatusBarPanel();
			this.stbServer = new System.Windows.Forms.StatusBarPanel();
			this.stbUser = new System.Windows.Forms.StatusBarPanel();
			this.pnlCmdInfo = new System.Windows.Forms.Panel();
			this.rtbInfos = new System.Windows.Forms.RichTextBox();
			this.pnlTools = new System.Windows.Forms.Panel();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.ilButtons = new System.Windows.Forms.ImageList(this.components);
			this.spt3 = new System.Windows.Forms.Splitter();
			this.btnSettings = new System.Windows.Forms.Button();
			this.spt2 = new System.Windows.Forms.Splitter();
			this.btnExit = new System.Windows.Forms.Button();
			this.btnUpload = new System.Windows.Forms.Button();
			this.spt1 = new System.Windows.Forms.Splitter();
			this.btnMessages = new System.Windows.Forms.Button();
			this.btnDataModify = new System.Windows.Forms.Button();
			this.btnDisConnect = new System.Windows.Forms.Button();
			this.btnConnect = new System.Windows.Forms.Button();
			this.FileState = new XPTable.Models.ImageColumn();
			this.FileName = new XPTable.Models.TextColumn();
			this.Progress = new XPTable.Models.ProgressBarColumn();
			this.CheckOut = new XPTable.Models.ButtonColumn();
			this.CheckIn = new XPTable.Models.ButtonColumn();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.FilesTable = new XPTable.Models.Table();
			this.table1 = new XPTable.Models.Table();
			this.FilesColumnModel = new XPTable.Models.ColumnModel();
			this.icFileState = new XPTable.Models.ImageColumn();
			this.tcFileName = new XPTable.Models.TextColumn();
			this.pcProgress = new XPTable.Models.ProgressBarColumn();
			this.bcCheckOut = new XPTable.Models.ButtonColumn();
			this.bcCheckIn = new XPTable.Models.ButtonColumn();
			this.FilesTableModel = new XPTable.Models.TableModel();
			((System.ComponentModel.ISupportInitialize)(this.stbStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbServer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbUser)).BeginInit();
			this.pnlCmdInfo.SuspendLayout();
			this.pnlTools.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.FilesTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.table1)).BeginInit();
			this.SuspendLayout();
			// 
			// ilStates
			// 
			this.ilStates.ImageSize = new System.Drawing.Size(16, 16);
			this.ilStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilStates.ImageStream")));
			this.ilStates.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 544);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						   this.stbStatus,
																						   this.stbServer,
																						   this.stbUser});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(712, 22);
			this.statusBar1.TabIndex = 1;
			this.statusBar1.Text = "Ready.";
			// 
			// stbStatus
			// 
			this.stbStatus.Icon = ((System.Drawing.Icon)(resources.GetObject("stbStatus.Icon")));
			this.stbStatus.Text = "Rendben.";
			// 
			// stbServer
			// 
			this.stbServer.Icon = ((System.Drawing.Icon)(resources.GetObject("stbServer.Icon")));
			this.stbServer.Text = "Nincs kapcsolat.";
			this.stbServer.Width = 150;
			// 
			// stbUser
			// 
			this.stbUser.Icon = ((System.Drawing.Icon)(resources.GetObject("stbUser.Icon")));
			this.stbUser.Text = "Nincs felhasználó.";
			this.stbUser.Width = 120;
			// 
			// pnlCmdInfo
			// 
			this.pnlCmdInfo.Controls.Add(this.rtbInfos);
			this.pnlCmdInfo.Controls.Add(this.pnlTools);
			this.pnlCmdInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCmdInfo.Location = new System.Drawing.Point(0, 0);
			this.pnlCmdInfo.Name = "pnlCmdInfo";
			this.pnlCmdInfo.Size = new System.Drawing.Size(712, 168);
			this.pnlCmdInfo.TabIndex = 2;
			// 
			// rtbInfos
			// 
			this.rtbInfos.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(232)), ((System.Byte)(238)), ((System.Byte)(249)));
			this.rtbInfos.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbInfos.Location = new System.Drawing.Point(0, 56);
			this.rtbInfos.Name = "rtbInfos";
			this.rtbInfos.Size = new System.Drawing.Size(712, 112);
			this.rtbInfos.TabIndex = 4;
			this.rtbInfos.Text = "";
			this.rtbInfos.TextChanged += new System.EventHandler(this.rtbInfos_TextChanged);
			// 
			// pnlTools
			// 
			this.pnlTools.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(232)), ((System.Byte)(238)), ((System.Byte)(249)));
			this.pnlTools.Controls.Add(this.btnRefresh);
			this.pnlTools.Controls.Add(this.spt3);
			this.pnlTools.Controls.Add(this.btnSettings);
			this.pnlTools.Controls.Add(this.spt2);
			this.pnlTools.Controls.Add(this.btnExit);
			this.pnlTools.Controls.Add(this.btnUpload);
			this.pnlTools.Controls.Add(this.spt1);
			this.pnlTools.Controls.Add(this.btnMessages);
			this.pnlTools.Controls.Add(this.btnDataModify);
			this.pnlTools.Controls.Add(this.btnDisConnect);
			this.pnlTools.Controls.Add(this.btnConnect);
			this.pnlTools.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTools.Location = new System.Drawing.Point(0, 0);
			this.pnlTools.Name = "pnlTools";
			this.pnlTools.Size = new System.Drawing.Size(712, 56);
			this.pnlTools.TabIndex = 3;
			// 
			// btnRefresh
			// 
			this.btnRefresh.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnRefresh.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnRefresh.ImageIndex = 4;
			this.btnRefresh.ImageList = this.ilButtons;
			this.btnRefresh.Location = new System.Drawing.Point(489, 0);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(80, 56);
			this.btnRefresh.TabIndex = 0;
			this.btnRefresh.Text = "Frissítés";
			this.btnRefresh.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// ilButtons
			// 
			this.ilButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ilButtons.ImageSize = new System.Drawing.Size(32, 32);
			this.ilButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilButtons.ImageStream")));
			this.ilButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// spt3
			// 
			this.spt3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.spt3.Dock = System.Windows.Forms.DockStyle.Left;
			this.spt3.Enabled = false;
			this.spt3.Location = new System.Drawing.Point(486, 0);
			this.spt3.Name = "spt3";
			this.spt3.Size = new System.Drawing.Size(3, 56);
			this.spt3.TabIndex = 8;
			this.spt3.TabStop = false;
			this.spt3.Visible = false;
			// 
			// btnSettings
			// 
			this.btnSettings.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSettings.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnSettings.ImageIndex = 3;
			this.btnSettings.ImageList = this.ilButtons;
			this.btnSettings.Location = new System.Drawing.Point(406, 0);
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Size = new System.Drawing.Size(80, 56);
			this.btnSettings.TabIndex = 2;
			this.btnSettings.Text = "Karbantarás";
			this.btnSettings.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
			// 
			// spt2
			// 
			this.spt2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.spt2.Dock = System.Windows.Forms.DockStyle.Left;
			this.spt2.Enabled = false;
			this.spt2.Location = new System.Drawing.Point(403, 0);
			this.spt2.Name = "spt2";
			this.spt2.Size = new System.Drawing.Size(3, 56);
			this.spt2.TabIndex = 7;
			this.spt2.TabStop = false;
			// 
			// btnExit
			// 
			this.btnExit.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnExit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnExit.ImageIndex = 5;
			this.btnExit.ImageList = this.ilButtons;
			this.btnExit.Location = new System.Drawing.Point(632, 0);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(80, 56);
			this.btnExit.TabIndex = 5;
			this.btnExit.Text = "Kilépés";
			this.btnExit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnUpload
			// 
			this.btnUpload.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnUpload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUpload.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnUpload.ImageIndex = 2;
			this.btnUpload.ImageList = this.ilButtons;
			this.btnUpload.Location = new System.Drawing.Point(323, 0);
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.Size = new System.Drawing.Size(80, 56);
			this.btnUpload.TabIndex = 1;
			this.btnUpload.Text = "File feltöltés";
			this.btnUpload.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			// 
			// spt1
			// 
			this.spt1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.spt1.Dock = System.Windows.Forms.DockStyle.Left;
			this.spt1.Enabled = false;
			this.spt1.Location = new System.Drawing.Point(320, 0);
			this.spt1.Name = "spt1";
			this.spt1.Size = new System.Drawing.Size(3, 56);
			this.spt1.TabIndex = 6;
			this.spt1.TabStop = false;
			// 
			// btnMessages
			// 
			this.btnMessages.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnMessages.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnMessages.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnMessages.ImageIndex = 7;
			this.btnMessages.ImageList = this.ilButtons;
			this.btnMessages.Location = new System.Drawing.Point(240, 0);
			this.btnMessages.Name = "btnMessages";
			this.btnMessages.Size = new System.Drawing.Size(80, 56);
			this.btnMessages.TabIndex = 9;
			this.btnMessages.Text = "Üzenetek";
			this.btnMessages.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnMessages.Visible = false;
			// 
			// btnDataModify
			// 
			this.btnDataModify.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnDataModify.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDataModify.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnDataModify.ImageIndex = 6;
			this.btnDataModify.ImageList = this.ilButtons;
			this.btnDataModify.Location = new System.Drawing.Point(160, 0);
			this.btnDataModify.Name = "btnDataModify";
			this.btnDataModify.Size = new System.Drawing.Size(80, 56);
			this.btnDataModify.TabIndex = 10;
			this.btnDataModify.Text = "Profil szerk.";
			this.btnDataModify.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnDataModify.Visible = false;
			// 
			// btnDisConnect
			// 
			this.btnDisConnect.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnDisConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDisConnect.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnDisConnect.ImageIndex = 1;
			this.btnDisConnect.ImageList = this.ilButtons;
			this.btnDisConnect.Location = new System.Drawing.Point(80, 0);
			this.btnDisConnect.Name = "btnDisConnect";
			this.btnDisConnect.Size = new System.Drawing.Size(80, 56);
			this.btnDisConnect.TabIndex = 1;
			this.btnDisConnect.Text = "Logout";
			this.btnDisConnect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnDisConnect.Click += new System.EventHandler(this.btnDisConnect_Click);
			// 
			// btnConnect
			// 
			this.btnConnect.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnConnect.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnConnect.ImageIndex = 0;
			this.btnConnect.ImageList = this.ilButtons;
			this.btnConnect.Location = new System.Drawing.Point(0, 0);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(80, 56);
			this.btnConnect.TabIndex = 4;
			this.btnConnect.Text = "Login";
			this.btnConnect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// FileState
			// 
			this.FileState.Image = ((System.Drawing.Image)(resources.GetObject("FileState.Image")));
			this.FileState.Text = "File Állapota";
			this.FileState.ToolTipText = "Checked In,Checked Out...";
			this.FileState.Width = 120;
			// 
			// FileName
			// 
			this.FileName.Text = "Filenév";
			this.FileName.Width = 180;
			// 
			// Progress
			// 
			this.Progress.Text = "Progress";
			this.Progress.Width = 200;
			// 
			// CheckOut
			// 
			this.CheckOut.Text = "Kicsekkolás";
			this.CheckOut.Width = 70;
			// 
			// CheckIn
			// 
			this.CheckIn.Text = "Becsekkolás";
			this.CheckIn.Width = 82;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 168);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(712, 3);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(384, 544);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(312, 23);
			this.progressBar1.TabIndex = 5;
			// 
			// FilesTable
			// 
			this.FilesTable.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(232)), ((System.Byte)(238)), ((System.Byte)(249)));
			this.FilesTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FilesTable.GridColor = System.Drawing.Color.DarkGray;
			this.FilesTable.GridLines = XPTable.Models.GridLines.Both;
			this.FilesTable.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FilesTable.Location = new System.Drawing.Point(0, 168);
			this.FilesTable.Name = "FilesTable";
			this.FilesTable.NoItemsText = "Kérem kapcsolódjon a Team Server-hez!";
			this.FilesTable.SelectionStyle = XPTable.Models.SelectionStyle.Grid;
			this.FilesTable.Size = new System.Drawing.Size(712, 376);
			this.FilesTable.TabIndex = 3;
			this.FilesTable.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.FilesTable_CellButtonClicked);
			// 
			// table1
			// 
			this.table1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(232)), ((System.Byte)(238)), ((System.Byte)(249)));
			this.table1.ColumnModel = this.FilesColumnModel;
			this.table1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.table1.GridColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.table1.GridLines = XPTable.Models.GridLines.Both;
			this.table1.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.table1.Location = new System.Drawing.Point(0, 171);
			this.table1.Name = "table1";
			this.table1.NoItemsText = "Kapcsolódj a Project Serverhez!";
			this.table1.Size = new System.Drawing.Size(712, 373);
			this.table1.TabIndex = 6;
			this.table1.TableModel = this.FilesTableModel;
			this.table1.Text = "table1";
			this.table1.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.FilesTable_CellButtonClicked);
			// 
			// FilesColumnModel
			// 
			this.FilesColumnModel.Columns.AddRange(new XPTable.Models.Column[] {
																				   this.icFileState,
																				   this.tcFileName,
																				   this.pcProgress,
																				   this.bcCheckOut,
																				   this.bcCheckIn});
			// 
			// icFileState
			// 
			this.icFileState.Image = ((System.Drawing.Image)(resources.GetObject("icFileState.Image")));
			this.icFileState.Text = "File Állapota";
			this.icFileState.Width = 120;
			// 
			// tcFileName
			// 
			this.tcFileName.Text = "Filenév";
			this.tcFileName.Width = 180;
			// 
			// pcProgress
			// 
			this.pcProgress.Text = "Progress";
			this.pcProgress.Width = 200;
			// 
			// bcCheckOut
			// 
			this.bcCheckOut.Text = "Kicsekkolás";
			this.bcCheckOut.Width = 80;
			// 
			// bcCheckIn
			// 
			this.bcCheckIn.Text = "Becsekkolás";
			this.bcCheckIn.Width = 82;
			// 
			// FilesTableModel
			// 
			this.FilesTableModel.RowHeight = 20;
			// 
			// TeamServManager
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(232)), ((System.Byte)(238)), ((System.Byte)(249)));
			this.ClientSize = new System.Drawing.Size(712, 566);
			this.Controls.Add(this.table1);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.pnlCmdInfo);
			this.Controls.Add(this.statusBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(720, 600);
			this.Name = "TeamServManager";
			this.Text = "VALVINEX Team Server Manager";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TeamServManager_Closing);
			this.Load += new System.EventHandler(this.ProjServManager_Load);
			((System.ComponentModel.ISupportInitialize)(this.stbStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbServer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbUser)).EndInit();
			this.pnlCmdInfo.ResumeLayout(false);
			this.pnlTools.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.FilesTable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.table1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			System.Windows.Forms.Application.Run(new TeamServManager());
		}

		private void ProjServManager_Load(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Rebuilds the file table from FileNames, stepping progressBar1 from 0 to 4 and writing
		/// each stage to rtbInfos. state is taken only to fit WaitCallback. A call from a pool
		/// thread re-enters itself on the window thread through Invoke, which blocks the pool
		/// thread until the rebuild ends.
		/// </summary>
		public void MakeRows(object state)
		{
			// The table and the log box belong to the window's thread, so a pool thread hands
			// the work over to it.
			if(this.InvokeRequired)
			{
				this.Invoke(new WaitCallback(this.MakeRows),new object[]{state});
				return;
			}
			try
			{
				this.table1.SuspendLayout();
				// Counted only on the window-thread pass, so the forwarded call is not counted
				// twice.
				Interlocked.Increment(ref ActiveThreads);

				progressBar1.Value=0;
				progressBar1.Maximum=4;
				this.Refresh();
				rtbInfos.Text+="Kapcsolódás:"+server+"...\n";
				progressBar1.Value=1;
				this.Refresh();
				// Rows are cleared before the null check, so a null list leaves the table empty.
				this.FilesTableModel.Rows.Clear();
				rtbInfos.Text+="Filenevek létezésének ellenörzése\n";
				progressBar1.Value=2;
				this.Refresh();
				if(FileNames!=null)
				{
					rtbInfos.Text+="Tábla elkészítése...\n";
					progressBar1.Value=3;
					this.Refresh();
					this.Names=this.FileNames;
					XPTable.Models.Row[] Rows=new XPTable.Models.Row[Names.Count];
					int Index=0;
					string FileName,FileState;
					Image Img = null;
					foreach(string Name in Names)
					{
						Rows[Index]=new XPTable.Models.Row();
						// Example: 'a.doc|Checked In' gives the name a.doc and the state Checked
						// In. An entry without '|' makes index 1 throw, and the catch below
						// reports it and resets the status panels.
						FileName=Name.Split(new char[]{'|'})[0];
						FileState=Name.Split(new char[]{'|'})[1];
						// Checked In gets image 0. Any other state gets image 1 when the file is
						// in CheckedOutFiles, otherwise image 2, and its Checked Out text is
						// replaced by the local label.
						if(FileState=="Checked In")
						{
							Img=this.ilStates.Images[0];
							FileState="Becsekkolt";
						}
						else
						{
							if(g.CheckedOutFiles.IndexOf(FileName)!=-1)
								Img=this.ilStates.Images[1];
							else
								Img=this.ilStates.Images[2];
							FileState=FileState.Replace("Checked Out","Kicsekkolt");
						}
						// Cells follow the column order: state, name, progress starting at 0,
						// check-out button, check-in button.
						Rows[Index].Cells.Add(new XPTable.Models.Cell(FileState,Img,new XPTable.Models.CellStyle()));
						Rows[Index].Cells.Add(new XPTable.Models.Cell(FileName));
						Rows[Index].Cells.Add(new XPTable.Models.Cell(0));
						Rows[Index].Cells.Add(new XPTable.Models.Cell("Kicsekkolás"));
						// Check-out is offered only for checked-in files.
						if(FileState=="Becsekkolt")
							Rows[Index].Cells[3].Enabled=true;
						else
							Rows[Index].Cells[3].Enabled=false;

						Rows[Index].Cells.Add(new XPTable.Models.Cell("Becsekkolás"));
						// Check-in is offered only for a file that is not checked in and is listed
						// in CheckedOutFiles. For example, 'b.doc|Checked Out' not in that list
						// gets image 2 and both buttons disabled.
						if(FileState=="Becsekkolt")
							Rows[Index].Cells[4].Enabled=false;
						else
						{
							if(g.CheckedOutFiles.IndexOf(FileName)!=-1)
								Rows[Index].Cells[4].Enabled=true;
							else
								Rows[Index].Cells[4].Enabled=false;
						}
						Index++;
					}
					// Added in one call after the loop rather than row by row.
					FilesTableModel.Rows.AddRange(Rows);
					rtbInfos.Text+="Befejezve!!!\n";
					progressBar1.Value=4;
					this.Refresh();
					progressBar1.Value=0;
					progressBar1.Maximum=100;
					this.Refresh();
				}
				else
				{
					// Reached when no list has arrived yet, for example on Refresh before any
					// FilesChangedEvent; reading wh.LastError while wh is still null throws, and
					// the catch below reports that.
					rtbInfos.Text+="Hiba:"+wh.LastError+"\n";
					rtbInfos.Text+="Kérem mielött a szervert használná telepítse a VALVINEX Team Servert!\n";
					progressBar1.Value=0;
					progressBar1.Maximum=4;
					this.Refresh();
					stbServer.Text="Nincs kapcsolat";
					stbUser.Text="Nincs felhasználó";
				}
			}
			catch(Exception ex)
			{
				rtbInfos.Text+="Hiba:"+ex.Message+"\n";
				progressBar1.Value=0;
				progressBar1.Maximum=4;
				this.Refresh();
				stbServer.Text="Nincs kapcsolat";
				stbUser.Text="Nincs felhasználó";
			}
			// Runs after either the normal path or the catch, so the count drops once per counted
			// call.
			Interlocked.Decrement(ref ActiveThreads);
			this.table1.ResumeLayout(false);
		}
		/// <summary>
		/// Any button other than the check-in one is treated as check-out. The cell itself goes to
		/// the worker so the worker can reach its row.
		/// </summary>
		private void FilesTable_CellButtonClicked(object sender, XPTable.Events.CellButtonEventArgs e)
		{
			if(e.Cell.Text=="Becsekkolás")
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.ServerCommandExecuter),new object[]{"Check In",e.Cell});
			else
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.ServerCommandExecuter),new object[]{"Check Out",e.Cell});
		}
		/// <summary>
		/// Runs one command on a pool thread. state is an object array holding the command name, a
		/// cell of the target row and, for Upload only, the full local path. A first NoEvent call
		/// must succeed, then the matching Do call is repeated until it returns false, and each
		/// pass copies CurProgress into the progress cell.
		/// </summary>
		public void ServerCommandExecuter(object state)
		{
			try
			{
				Interlocked.Increment(ref ActiveThreads);
				log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Thread started...");

				object[] objs=(object[])state;
				string cmd=objs[0].ToString();
				XPTable.Models.Cell cell=(XPTable.Models.Cell)objs[1];
				log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Command:"+cmd);
				log.WriteInfo(Thread.CurrentThread.GetHashCode(),"(Server)FileName:"+cell.Row.Cells[1].Text);
				//Columns 1)icon,2)filename,3)progressbar,4)checkout,5)checkin
				lock(ThreadRows) ThreadRows.Add(Thread.CurrentThread.GetHashCode().ToString(),cell.Row.Index.ToString());
				log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Added to ThreadRows");
				int CurProgress=0;
				long FileSize=0, TotalBytesLeft=0;
				// A fresh handler per command, separate from wh; it is not logged in here, only
				// given UserId and marked as logged in.
				WebHandler wh=new WebHandler(serverpath,server,user,pass,port);
				wh.UserId=UserId;
				wh.LogedIn=true;
				switch(cmd)
				{
					case "Check In":	
						// The row's buttons are disabled while the command runs, and image 3 marks
						// the row as busy.
						cell.Row.Cells[4].Enabled=false;
						cell.Row.Cells[3].Enabled=false;
						cell.Row.Cells[0].Text="Becsekkolás...";
						cell.Row.Cells[0].Image=this.ilStates.Images[3];
						log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check In Starting...");
						// The local copy is the source and the server name is the target;
						// check-out below passes them in the opposite order.
						if(wh.CheckInNoEvent(GetLocalPath(cell.Row.Cells[1].Text),cell.Row.Cells[1].Text))
						{
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check In (1) OK");
							while(wh.DoCheckIn(ref CurProgress,ref FileSize, ref TotalBytesLeft))
								cell.Row.Cells[2].Data=CurProgress;
							
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check In (2) OK");
							// After check-in only check-out is offered again, matching how
							// MakeRows builds the row.
							cell.Row.Cells[3].Enabled=true;
							cell.Row.Cells[4].Enabled=false;
							cell.Row.Cells[0].Text="Becsekkolt";
							cell.Row.Cells[0].Image=this.ilStates.Images[0];
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check In finished.");
						}
						else
						{
							// On failure the row is painted red, gets image 4, and wh.LastError is
							// shown in a box titled with the thread hash.
							cell.Row.Cells[0].Text="Becsekkolási hiba";
							cell.Row.BackColor=Color.Red;
							cell.Row.Cells[0].Image=this.ilStates.Images[4];
							System.Windows.Forms.MessageBox.Show(wh.LastError,"Hiba - "+Thread.CurrentThread.GetHashCode());
							log.WriteError("Error in (1):"+wh.LastError);
						}
						break;
					case "Check Out":													
						cell.Row.Cells[4].Enabled=false;
						cell.Row.Cells[3].Enabled=false;
						cell.Row.Cells[0].Text="Kicsekkolás...";
						cell.Row.Cells[0].Image=this.ilStates.Images[3];
						log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check Out Starting...");
						// Server name first, then the local path from GetLocalPath.
						if(wh.CheckOutNoEvent(cell.Row.Cells[1].Text,GetLocalPath(cell.Row.Cells[1].Text)))
						{
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check Out (1) OK");
							while(wh.DoCheckOut(ref CurProgress, ref FileSize, ref TotalBytesLeft))
								cell.Row.Cells[2].Data=CurProgress;
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check Out (2) OK");
							cell.Row.Cells[4].Enabled=true;
							cell.Row.Cells[3].Enabled=false;
							cell.Row.Cells[0].Text="Kicsekkolt";
							cell.Row.Cells[0].Image=this.ilStates.Images[1];
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Check Out finished.");
						}
						else
						{
							cell.Row.Cells[0].Text="Check Out error";
							cell.Row.BackColor=Color.Red;
							cell.Row.Cells[0].Image=this.ilStates.Images[4];
							System.Windows.Forms.MessageBox.Show(wh.LastError,"Hiba - "+Thread.CurrentThread.GetHashCode());							
							log.WriteError("Error in (1):"+wh.LastError);
						}
						break;
					case "Upload":
						// Only Upload carries this third element: the full path picked in the
						// dialog is the source, and the row's name is the server name.
						string FileName=objs[2].ToString();
						cell.Row.Cells[4].Enabled=false;
						cell.Row.Cells[3].Enabled=false;
						cell.Row.Cells[0].Text="Feltöltés...";
						cell.Row.Cells[0].Image=this.ilStates.Images[3];
						log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Upload Starting...");
						log.WriteInfo(Thread.CurrentThread.GetHashCode(),"(Upload)FileName:"+FileName);
						if(wh.CheckInNoEvent(FileName,cell.Row.Cells[1].Text))
						{
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Upload (1) OK");
							while(wh.DoCheckIn(ref CurProgress,ref FileSize, ref TotalBytesLeft))
								cell.Row.Cells[2].Data=CurProgress;
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Upload (2) OK");
							cell.Row.Cells[4].Enabled=false;
							cell.Row.Cells[3].Enabled=true;
							cell.Row.Cells[0].Text="Becsekkolt";
							cell.Row.Cells[0].Image=this.ilStates.Images[0];
							log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Upload finished.");
						}
						else
						{
							cell.Row.Cells[0].Text="Feltöltési hiba";
							cell.Row.BackColor=Color.Red;
							cell.Row.Cells[0].Image=this.ilStates.Images[4];
							System.Windows.Forms.MessageBox.Show(wh.LastError,"Hiba - "+Thread.CurrentThread.GetHashCode());
							log.WriteError("Error in (1):"+wh.LastError);
						}
						break;
				}
				lock(ThreadRows) ThreadRows.Remove(Thread.CurrentThread.GetHashCode().ToString());
				log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Removeded from ThreadRows");
				log.WriteInfo(Thread.CurrentThread.GetHashCode(),"Thread Ended...");
			}
			catch(ThreadAbortException thex)
			{
				try
				{
					// The row index stored in ThreadRows is the index at the time the command
					// started. Clearing or rebuilding the table since then can make it point
					// elsewhere or out of range, so the error is logged before the row is looked up.
					log.WriteError("Error: Thread aborted: "+thex.Message);
					XPTable.Models.Row row=FilesTableModel.Rows[Convert.ToInt32(ThreadRows[Thread.CurrentThread.GetHashCode().ToString()])];
					row.Cells[0].Text="Parancs elutasítva.";
					row.Cells[0].Image=this.ilStates.Images[4];
				}
				catch
				{
				}
				System.Windows.Forms.MessageBox.Show("Command canceled.","Fatal Error - "+Thread.CurrentThread.GetHashCode());
				lock(ThreadRows) ThreadRows.Remove(Thread.CurrentThread.GetHashCode().ToString());
			}
			catch(System.Exception ex)
			{
				try
				{
					log.WriteError("Error: Fatal Error: Msg:"+ex.Message+Environment.NewLine+"Src:"+ex.Source+Environment.NewLine+"StT:"+ex.StackTrace+Environment.NewLine+"InE:"+ex.InnerException+Environment.NewLine+"TaS:"+ex.TargetSite+Environment.NewLine+"HlL:"+ex.HelpLink);
					// Same row lookup as the abort case; any failure in it is swallowed so the
					// message box and the ThreadRows cleanup still run.
					XPTable.Models.Row row=FilesTableModel.Rows[Convert.ToInt32(ThreadRows[Thread.CurrentThread.GetHashCode().ToString()])];
					row.Cells[0].Text="Fatal Error.";
					row.Cells[0].Image=this.ilStates.Images[4];
					row.BackColor=Color.Red;
				}
				catch
				{
				}
				System.Windows.Forms.MessageBox.Show("Error Message: "+ex.Message,"Fatal Error - "+Thread.CurrentThread.GetHashCode());
				lock(ThreadRows) ThreadRows.Remove(Thread.CurrentThread.GetHashCode().ToString());
			}
			Interlocked.Decrement(ref ActiveThreads);
		}

		/// <summary>
		/// Builds the local path as SavePath plus name and rejects names that would leave that
		/// folder: empty, rooted, holding a '..' segment, resolving to the folder itself, or
		/// resolving outside it. Example with SavePath C:\app\CheckedOut\: 'a.doc' gives
		/// C:\app\CheckedOut\a.doc, while '..\x' or 'C:\x' throws ArgumentException.
		/// ServerCommandExecuter's general catch turns that exception into a Fatal Error row.
		/// </summary>
		private static string GetLocalPath(string name)
		{
			string path=SavePath+name;
			string full=System.IO.Path.GetFullPath(path);
			// An empty SavePath falls back to the current directory as the root.
			string root=System.IO.Path.GetFullPath(SavePath.Length==0?"."+System.IO.Path.DirectorySeparatorChar:SavePath);
			bool parentRef=Array.IndexOf(name.Split(new char[]{'\\','/'}),"..")!=-1;
			// The prefix test ignores case.
			if(name.Length==0 || System.IO.Path.IsPathRooted(name) || parentRef || full.Length<=root.Length || !full.StartsWith(root,StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Invalid file name: "+name);
			// The path is returned unresolved; the resolved form is used only for the checks.
			return path;
		}

		private void wh_ProgressChangedEvent(int CurProgress, long FileSize, long TotalBytesLeft)
		{
			// Shows bytes left and total size; for example, 500 left of 2000 gives 500\2000.
			statusBar1.Text=TotalBytesLeft+"\\"+FileSize;
			this.Refresh();
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			// No state is passed; the rows come from the last FileNames.
			ThreadPool.QueueUserWorkItem(new WaitCallback(MakeRows));
		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog()!=System.Windows.Forms.DialogResult.Cancel)
			{
				// Takes the file name part of the path as the name to show and use on the server.
				string FileName=System.IO.Path.GetFileName(openFileDialog1.FileName);
				this.FilesTableModel.Rows.Add(new XPTable.Models.Row(
					new XPTable.Models.Cell[]
						{
							new XPTable.Models.Cell("Upload starting...",this.ilStates.Images[3]),
							new XPTable.Models.Cell(FileName),
							new XPTable.Models.Cell(0),
							new XPTable.Models.Cell("Kicsekkolás"),
							new XPTable.Models.Cell("Becsekkolás")
						}
					));
				// The new row was just added, so the last row is this one, and the worker receives
				// its state cell.
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.ServerCommandExecuter),new object[]{"Upload",this.FilesTableModel.Rows[FilesTableModel.Rows.Count-1].Cells[0],openFileDialog1.FileName});
			}
		}

		/// <summary>
		/// Does nothing before the first connect. The progress dialog closes itself on success and
		/// stays open with the error on failure. In either case the table and status panels are
		/// reset afterwards.
		/// </summary>
		private void btnDisConnect_Click(object sender, System.EventArgs e)
		{
			if(wh!=null)
			{
				WelteRix.TeamServer.Dialogs.CommProgress progress=new WelteRix.TeamServer.Dialogs.CommProgress();
				progress.Show();
				progress.rtb.Text+="Kijelentkezés => Indítás..."+Environment.NewLine+"> ";
				progress.rtb.Text+="Kapcsolódás a szerverhez..."+Environment.NewLine+"> ";
				progress.Refresh();
				progress.rtb.Text+="Kijelentkezés a Team Serverbol..."+Environment.NewLine+"> ";
				progress.rtb.Text+="Kérem várjon!!!"+Environment.NewLine+"> ";
				progress.Refresh();
				if(wh.Logout())
				{
					progress.rtb.Text+="Kijelentkezés sikeres!!!"+Environment.NewLine+"> ";
					progress.Refresh();
					progress.Close();
				}
				else
				{
					progress.rtb.Text+="Hiba történt!!!"+Environment.NewLine+"> ";
					progress.rtb.Text+="Üzenet:"+wh.LastError+Environment.NewLine+"> ";
					progress.Refresh();
				}
				progress.rtb.Text+="Muvelet befejezve."+Environment.NewLine+"> ";
				progress.Refresh();
				progress.btnClose.Enabled=true;

				rtbInfos.Text+="Kapcsolat megszüntetése...\n";
				this.Refresh();
				this.FilesTableModel.Rows.Clear();
				rtbInfos.Text+="Befejezve.\n";
				this.Refresh();
				stbServer.Text="Nincs kapcsolat";
				stbUser.Text="Nincs felhasználó";
				this.Text="VALVINEX Team Server Manager";
			}
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			// Environment.Exit ends the process together with any running command workers.
			if(wh!=null && wh.LogedIn)
				wh.Logout();
			System.Environment.Exit(0);
		}

		/// <summary>
		/// The server settings go both to wh and to the static fields the workers read, before the
		/// login runs.
		/// </summary>
		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			try
			{
                ServerSelector ss = new ServerSelector();
				if(ss.ShowDialog()==System.Windows.Forms.DialogResult.OK)
				{
					// An existing WebHandler is reused with new settings, so its progress,
					// FilesChanged and NewMessage handlers are attached only once.
					if(wh!=null)
					{
						wh.server=ss.server;
						wh.user=ss.user;
						wh.pass=ss.pass;
						wh.port=ss.port;
						wh.ServerPath=ss.serverpath;
					}
					else
					{
						wh=new WebHandler(ss.serverpath,ss.server,ss.user,ss.pass,ss.port);
						wh.ProgressChangedEvent+=new ProgressChanged(wh_ProgressChangedEvent);
						wh.FilesChangedEvent+=new FilesChanged(wh_FilesChangedEvent);
						wh.NewMessageEvent+=new NewMessageDownloaded(wh_NewMessageEvent);
					}
					server=ss.server;
					user=ss.user;
					pass=ss.pass;
					port=ss.port;
					serverpath=ss.serverpath;
					this.stbServer.Text=server;
					this.stbUser.Text=user;
		
					WelteRix.TeamServer.Dialogs.CommProgress progress=new WelteRix.TeamServer.Dialogs.CommProgress();
					progress.Show();
					progress.rtb.Text+="Bejelentkezés => Indítás..."+Environment.NewLine+"> ";

					progress.rtb.Text+="Kapcsolódás a szerverhez..."+Environment.NewLine+"> ";
					progress.Refresh();

					// wh writes its trace to the window's info box; test mode in btnSettings_Click
					// can redirect it to a monitor window.
					wh.rtb=this.rtbInfos;
		
					progress.rtb.Text+="Bejelentkezés a Team Serverbe..."+Environment.NewLine+"> ";
					progress.rtb.Text+="Kérem várjon!!!"+Environment.NewLine+"> ";
					progress.Refresh();
					WelteRix.TeamServer.Dialogs.LoginForm login=new WelteRix.TeamServer.Dialogs.LoginForm();
					login.ShowDialog();
					// Login uses the name and password typed in the dialog, whatever button closed
					// it.
					if(wh.Login(login.txtName.Text,login.txtPass.Text))
					{
						progress.rtb.Text+="Bejelentkezés sikeres!!!"+Environment.NewLine+"> ";
						progress.Refresh();
						// Copied so command workers can act as this user.
						UserId=wh.UserId;
						this.Text="VALVINEX Team Server Manager - "+wh.LoginedUserName+"("+wh.UserId+")";
						progress.Close();
					}
					else
					{
						progress.rtb.Text+="Hiba történt!!!"+Environment.NewLine+"> ";
						progress.rtb.Text+="Üzenet:"+wh.LastError+Environment.NewLine+"> ";
						progress.Refresh();
					}
					progress.rtb.Text+="Muvelet befejezve."+Environment.NewLine+"> ";
					progress.Refresh();
					progress.btnClose.Enabled=true;
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Error: "+ex.Message,"Error");
				log.WriteError(ex.Message);
			}
		}

		private void wh_FilesChangedEvent(System.Collections.ArrayList Files)
		{
			// Raised on the polling thread: the window is touched only on its own thread.
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new FilesChanged(this.wh_FilesChangedEvent),new object[]{Files});
				return;
			}
			try
			{
				// A list that arrives while any rebuild or command runs is dropped, not queued,
				// and the table keeps its rows until the next event.
				if(ActiveThreads==0)
				{
					this.Refresh();
					FileNames=Files;
					ThreadPool.QueueUserWorkItem(new WaitCallback(this.MakeRows));
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Hiba Üzenet: "+ex.Message,"Hiba");				
			}
		}
		private void wh_NewMessageEvent(string Message)
		{
			// Raised on the polling thread: the box is shown on the window's thread, so polling goes on.
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new NewMessageDownloaded(this.wh_NewMessageEvent),new object[]{Message});
				return;
			}
			System.Windows.Forms.MessageBox.Show("Üzenet:"+Message,"wh_NewMessageEvent");
		}

		private void rtbInfos_TextChanged(object sender, System.EventArgs e)
		{
			// Every += to rtbInfos raises this handler, which focuses the box, moves the caret to
			// the end and scrolls so the newest line stays in view.
			this.rtbInfos.Focus();
			this.rtbInfos.Select(this.rtbInfos.TextLength,0);
			this.rtbInfos.ScrollToCaret();
		}

		private void btnSettings_Click(object sender, System.EventArgs e)
		{
			WelteRix.TeamServer.Dialogs.Settings STG=new WelteRix.TeamServer.Dialogs.Settings();
			STG.serverpath=serverpath;
			STG.server=server;
			STG.user=user;
			STG.pass=pass;
			STG.port=port;
			STG.UserId=UserId;
			if(wh!=null)
			{
				STG.txtUpdateW.Text=wh.TimeToWait.ToString();
				STG.tbLogL.Value=wh.LogLevel;
			}
			// The values go to the running WebHandler only; nothing is stored.
			if(STG.ShowDialog()==System.Windows.Forms.DialogResult.OK && wh!=null)
			{
				// An empty box leaves TimeToWait unchanged; non-numeric text makes Convert.ToInt32
				// throw, and this handler does not catch that.
				if(STG.txtUpdateW.Text!="")
					wh.TimeToWait=Convert.ToInt32(STG.txtUpdateW.Text);
				wh.LogLevel=STG.tbLogL.Value;
				// Test mode shows the polling trace in a ThreadMonitor window.
				if(STG.cbTestMode.Checked)
				{
					WelteRix.TeamServer.Dialogs.ThreadMonitor monitor=new WelteRix.TeamServer.Dialogs.ThreadMonitor();
					monitor.Show();
					wh.rtb=monitor.richTextBox1;
				}
			}
		}

		private void TeamServManager_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The process ends at once, so closing the window this way skips the logout that
			// btnExit_Click performs.
			System.Environment.Exit(0);
		}
	}
}
