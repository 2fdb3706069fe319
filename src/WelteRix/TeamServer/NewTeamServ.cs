/*
 * A dialog that collects a team server's name, homepage address and FTP login, then checks for,
 * installs or saves that setup. Save requires every field, writes the values one per line to a
 * .jts file named after the server, and closes with OK. The check requests teamserv.php under the
 * homepage address and treats any non-empty reply as an existing installation. The install button
 * starts disabled and is enabled only when a check finds no reply. It then hands the FTP details
 * to a modal SoftwareInstal dialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.IO;
using System.Text;
using Microsoft.Win32;
using XPTable.Models;
using UtilityLibrary.WinControls;

namespace WelteRix.TeamServer {
	public class NewTeamServ : Form {
		private GroupBox gbFTP;
		public TextBox txtUser;
		private Label lblServer;
		private Label lblUser;
		public TextBox txtServer;
		private Label lblPass;
		private Label lblPort;
		public TextBox txtPass;
		public NumericTextBox txtPort;
		private Label lblServerPl;
		private Label lblUserPl;
		private Label lblPassPl;
		private Label lblPortPl;
		private GroupBox gbTeamServ;
		private Label lblTSName;
		private GroupBox gbServer;
		private Label lblSState;
		private Label lblSSValue;
		private Button btnGetState;
		private Button btnInstallSoftware;
		private Button btnCancel;
		private Button btnSave;
		public TextBox txtTSName;
		private Label lblHomelapPl;
		private Label lblHomelap;
		private Label lblTSNamePl;
		public TextBox txtHomelap;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays empty until a save succeeds, so a caller that gets OK can read the saved name
		/// here.
		/// </summary>
		public string TSName = "";
		
		public NewTeamServ() {
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent() {
			this.txtUser = new TextBox();
			this.gbFTP = new GroupBox();
			this.txtPort = new NumericTextBox();
			this.lblPass = new Label();
			this.lblPort = new Label();
			this.txtPass = new TextBox();
			this.lblPassPl = new Label();
			this.lblPortPl = new Label();
			this.txtServer = new TextBox();
			this.lblUserPl = new Label();
			this.lblUser = new Label();
			this.lblServerPl = new Label();
			this.lblServer = new Label();
			this.gbTeamServ = new GroupBox();
			this.txtTSName = new TextBox();
			this.lblHomelapPl = new Label();
			this.lblHomelap = new Label();
			this.lblTSNamePl = new Label();
			this.lblTSName = new Label();
			this.txtHomelap = new TextBox();
			this.gbServer = new GroupBox();
			this.btnGetState = new Button();
			this.lblSSValue = new Label();
			this.lblSState = new Label();
			this.btnInstallSoftware = new Button();
			this.btnCancel = new Button();
			this.btnSave = new Button();
			this.gbFTP.SuspendLayout();
			this.gbTeamServ.SuspendLayout();
			this.gbServer.SuspendLayout();
			this.SuspendLayout();
			
			//txtUser
			//
			this.txtUser.Location = new System.Drawing.Point(96, 56);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(168, 20);
			this.txtUser.TabIndex = 0;
			this.txtUser.Text = "";
			//
			//gbFTP
			//
			this.gbFTP.Controls.Add(this.txtPort);
			this.gbFTP.Controls.Add(this.lblPass);
			this.gbFTP.Controls.Add(this.lblPort);
			this.gbFTP.Controls.Add(this.txtPass);
			this.gbFTP.Controls.Add(this.lblPassPl);
			this.gbFTP.Controls.Add(this.lblPortPl);
			this.gbFTP.Controls.Add(this.txtServer);
			this.gbFTP.Controls.Add(this.lblUserPl);
			this.gbFTP.Controls.Add(this.lblUser);
			this.gbFTP.Controls.Add(this.lblServerPl);
			this.gbFTP.Controls.Add(this.lblServer);
			this.gbFTP.Controls.Add(this.txtUser);
			this.gbFTP.Location = new System.Drawing.Point(8, 104);
			this.gbFTP.Name = "gbFTP";
			this.gbFTP.Size = new System.Drawing.Size(512, 152);
			this.gbFTP.TabIndex = 1;
			this.gbFTP.TabStop = false;
			this.gbFTP.Text = "FTP Server adatai";
			//
			//txtPort
			//
			this.txtPort.Location = new System.Drawing.Point(96, 120);
			this.txtPort.Name = "txtPort";
			this.txtPort.SetRange = new System.Drawing.Size(0, 65535);
			this.txtPort.Size = new System.Drawing.Size(168, 20);
			this.txtPort.TabIndex = 2;
			this.txtPort.Text = "21";
			//
			//lblPass
			//
			this.lblPass.Location = new System.Drawing.Point(8, 88);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new System.Drawing.Size(80, 23);
			this.lblPass.TabIndex = 1;
			this.lblPass.Text = "Jelszó:";
			//
			//lblPort
			//
			this.lblPort.Location = new System.Drawing.Point(8, 120);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(80, 23);
			this.lblPort.TabIndex = 1;
			this.lblPort.Text = "Port:";
			//
			//txtPass
			//
			this.txtPass.Location = new System.Drawing.Point(96, 88);
			this.txtPass.Name = "txtPass";
			this.txtPass.PasswordChar = '*';
			this.txtPass.Size = new System.Drawing.Size(168, 20);
			this.txtPass.TabIndex = 0;
			this.txtPass.Text = "";
			//
			//lblPassPl
			//
			this.lblPassPl.Location = new System.Drawing.Point(272, 88);
			this.lblPassPl.Name = "lblPassPl";
			this.lblPassPl.Size = new System.Drawing.Size(232, 23);
			this.lblPassPl.TabIndex = 1;
			this.lblPassPl.Text = "A bejelentkezéshez.";
			//
			//lblPortPl
			//
			this.lblPortPl.Location = new System.Drawing.Point(272, 120);
			this.lblPortPl.Name = "lblPortPl";
			this.lblPortPl.Size = new System.Drawing.Size(232, 23);
			this.lblPortPl.TabIndex = 1;
			this.lblPortPl.Text = "Legtöbbször a 21-es portra van szükség.";
			//
			//txtServer
			//
			this.txtServer.Location = new System.Drawing.Point(96, 24);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(168, 20);
			this.txtServer.TabIndex = 0;
			this.txtServer.Text = "";
			//
			//lblUserPl
			//
			this.lblUserPl.Location = new System.Drawing.Point(272, 56);
			this.lblUserPl.Name = "lblUserPl";
			this.lblUserPl.Size = new System.Drawing.Size(232, 23);
			this.lblUserPl.TabIndex = 1;
			this.lblUserPl.Text = "A bejelentkezéshez.";
			//
			//lblUser
			//
			this.lblUser.Location = new System.Drawing.Point(8, 56);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(80, 23);
			this.lblUser.TabIndex = 1;
			this.lblUser.Text = "User név:";
			//
			//lblServerPl
			//
			this.lblServerPl.Location = new System.Drawing.Point(272, 24);
			this.lblServerPl.Name = "lblServerPl";
			this.lblServerPl.Size = new System.Drawing.Size(232, 23);
			this.lblServerPl.TabIndex = 1;
			this.lblServerPl.Text = "PL.: ftp.extra.hu";
			//
			//lblServer
			//
			this.lblServer.Location = new System.Drawing.Point(8, 24);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(80, 23);
			this.lblServer.TabIndex = 1;
			this.lblServer.Text = "FTP Server:";
			//
			//gbTeamServ
			//
			this.gbTeamServ.Controls.Add(this.txtTSName);
			this.gbTeamServ.Controls.Add(this.lblHomelapPl);
			this.gbTeamServ.Controls.Add(this.lblHomelap);
			this.gbTeamServ.Controls.Add(this.lblTSNamePl);
			this.gbTeamServ.Controls.Add(this.lblTSName);
			this.gbTeamServ.Controls.Add(this.txtHomelap);
			this.gbTeamServ.Location = new System.Drawing.Point(8, 8);
			this.gbTeamServ.Name = "gbTeamServ";
			this.gbTeamServ.Size = new System.Drawing.Size(512, 88);
			this.gbTeamServ.TabIndex = 2;
			this.gbTeamServ.TabStop = false;
			this.gbTeamServ.Text = "Team Server adatai";
			//
			//txtTSName
			//
			this.txtTSName.Location = new System.Drawing.Point(96, 24);
			this.txtTSName.Name = "txtTSName";
			this.txtTSName.Size = new System.Drawing.Size(168, 20);
			this.txtTSName.TabIndex = 0;
			this.txtTSName.Text = "";
			//
			//lblHomelapPl
			//
			this.lblHomelapPl.Location = new System.Drawing.Point(272, 56);
			this.lblHomelapPl.Name = "lblHomelapPl";
			this.lblHomelapPl.Size = new System.Drawing.Size(232, 23);
			this.lblHomelapPl.TabIndex = 1;
			this.lblHomelapPl.Text = "A szerverhez tartozó homelap címe.";
			//
			//lblHomelap
			//
			this.lblHomelap.Location = new System.Drawing.Point(8, 56);
			this.lblHomelap.Name = "lblHomelap";
			this.lblHomelap.Size = new System.Drawing.Size(80, 23);
			this.lblHomelap.TabIndex = 1;
			this.lblHomelap.Text = "Homelap cím:";
			//
			//lblTSNamePl
			//
			this.lblTSNamePl.Location = new System.Drawing.Point(272, 24);
			this.lblTSNamePl.Name = "lblTSNamePl";
			this.lblTSNamePl.Size = new System.Drawing.Size(232, 23);
			this.lblTSNamePl.TabIndex = 1;
			this.lblTSNamePl.Text = "PL.: Sample Team Server";
			//
			//lblTSName
			//
			this.lblTSName.Location = new System.Drawing.Point(8, 24);
			this.lblTSName.Name = "lblTSName";
			this.lblTSName.Size = new System.Drawing.Size(80, 23);
			this.lblTSName.TabIndex = 1;
			this.lblTSName.Text = "Név:";
			//
			//txtHomelap
			//
			this.txtHomelap.Location = new System.Drawing.Point(96, 56);
			this.txtHomelap.Name = "txtHomelap";
			this.txtHomelap.Size = new System.Drawing.Size(168, 20);
			this.txtHomelap.TabIndex = 0;
			this.txtHomelap.Text = "";
			//
			//gbServer
			//
			this.gbServer.Controls.Add(this.btnGetState);
			this.gbServer.Controls.Add(this.lblSSValue);
			this.gbServer.Controls.Add(this.lblSState);
			this.gbServer.Controls.Add(this.btnInstallSoftware);
			this.gbServer.Location = new System.Drawing.Point(8, 264);
			this.gbServer.Name = "gbServer";
			this.gbServer.Size = new System.Drawing.Size(512, 88);
			this.gbServer.TabIndex = 3;
			this.gbServer.TabStop = false;
			this.gbServer.Text = "Team Server Software";
			//
			//btnGetState
			//
			this.btnGetState.FlatStyle = FlatStyle.Flat;
			this.btnGetState.Location = new System.Drawing.Point(408, 24);
			this.btnGetState.Name = "btnGetState";
			this.btnGetState.Size = new System.Drawing.Size(96, 24);
			this.btnGetState.TabIndex = 2;
			this.btnGetState.Text = "Vizsgálat";
			this.btnGetState.Click += new System.EventHandler(this.btnGetState_Click);
			//
			//lblSSValue
			//
			this.lblSSValue.Location = new System.Drawing.Point(112, 24);
			this.lblSSValue.Name = "lblSSValue";
			this.lblSSValue.Size = new System.Drawing.Size(288, 23);
			this.lblSSValue.TabIndex = 1;
			this.lblSSValue.Text = "Kattintson a vizsgálra.";
			//
			//lblSState
			//
			this.lblSState.Location = new System.Drawing.Point(8, 24);
			this.lblSState.Name = "lblSState";
			this.lblSState.Size = new System.Drawing.Size(96, 23);
			this.lblSState.TabIndex = 0;
			this.lblSState.Text = "A Server állapota:";
			//
			//btnInstallSoftware
			//
			this.btnInstallSoftware.Enabled = false;
			this.btnInstallSoftware.FlatStyle = FlatStyle.Flat;
			this.btnInstallSoftware.Location = new System.Drawing.Point(8, 56);
			this.btnInstallSoftware.Name = "btnInstallSoftware";
			this.btnInstallSoftware.Size = new System.Drawing.Size(496, 24);
			this.btnInstallSoftware.TabIndex = 2;
			this.btnInstallSoftware.Text = "Software telepítése";
			this.btnInstallSoftware.Click += new EventHandler(this.btnInstallSoftware_Click);
			//
			//btnCancel
			//
			this.btnCancel.FlatStyle = FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(424, 360);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Mégsem";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			//btnSave
			//
			this.btnSave.FlatStyle = FlatStyle.Flat;
			this.btnSave.Location = new System.Drawing.Point(320, 360);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(96, 24);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "Mentés";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			//
			//NewTeamServ
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(234)), ((System.Byte)(245)));
			this.ControlBox = false;
			this.ClientSize = new System.Drawing.Size(528, 390);
			this.Controls.Add(this.gbServer);
			this.Controls.Add(this.gbTeamServ);
			this.Controls.Add(this.gbFTP);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSave);
			this.Name = "NewTeamServ";
			this.Text = "Új Team Server";
			this.gbFTP.ResumeLayout(false);
			this.gbTeamServ.ResumeLayout(false);
			this.gbServer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		void btnSave_Click(object sender, EventArgs e) {
			// Each field only has to be non-empty, so text made only of spaces still passes.
			if(txtTSName.Text != "" && txtHomelap.Text != "" && txtServer.Text != "" && txtUser.Text != "" && txtPass.Text != "" && txtPort.Text != "") {
				try {
					// The port is read before the file is opened, so a port text that does not
					// parse shows the failure message and leaves no half-written file.
					int port = Convert.ToInt32(txtPort.Text);
					// The file goes to the TeamServers folder under the current directory, for
					// example name Alpha gives TeamServers\Alpha.jts. FileMode.Create overwrites
					// an existing file of that name. If the folder is absent, the exception leads
					// to the failure message.
					FileStream file = new FileStream(Environment.CurrentDirectory + "\\TeamServers\\" + txtTSName.Text + ".jts", System.IO.FileMode.Create);
					StreamWriter sw = new StreamWriter(file);
					// The lines are written in a fixed order: name, homepage, FTP server, user,
					// password, port. Code that reads a .jts file depends on this order.
					sw.WriteLine(txtTSName.Text);
					sw.WriteLine(txtHomelap.Text);
					sw.WriteLine(txtServer.Text);
					sw.WriteLine(txtUser.Text);
					sw.WriteLine(txtPass.Text);
					sw.WriteLine(port);
					sw.Close();
					file.Close();
					// Set only after the file is closed, so a failed save leaves the empty
					// default.
					TSName = txtTSName.Text;
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
				catch(Exception) {
					MessageBox.Show("Mentés sikertelen!");
				}
			}
			else
				MessageBox.Show("A mentéshez töltse ki a formot!", "Hiba");
		}
		
		void btnCancel_Click(object sender, EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Returns the response body read as UTF-8. Any exception, from a malformed address, a
		/// network failure or an error status, returns an empty string. Callers therefore cannot
		/// tell an empty page from a failure.
		/// </summary>
		public string GetDataFromServer(string QueryString) {
			WebResponse myResp = null;
			try {
				WebRequest myReq = WebRequest.Create(QueryString);
				myResp = myReq.GetResponse();
				StreamReader sr = new StreamReader(myResp.GetResponseStream(),System.Text.Encoding.UTF8);
				string s = sr.ReadToEnd();
				myReq.Abort();
				myResp.Close();
				sr.Close();
				return s;
			}
			catch(Exception) {
				if(myResp != null)
					myResp.Close();
				return "";
			}
		}

		void btnGetState_Click(object sender, EventArgs e) {
			if(txtTSName.Text != "" && txtHomelap.Text != "" && txtServer.Text != "" && txtUser.Text != "" && txtPass.Text != "" && txtPort.Text != "") {
				// The homepage text is used exactly as typed, so a trailing slash gives a double
				// slash before teamserv.php.
				if(GetDataFromServer(txtHomelap.Text + "/teamserv.php") != "") {
					lblSSValue.Text = "A Sample Team Server Software telepítve van.";
					btnInstallSoftware.Enabled = false;
				}
				else {
					lblSSValue.Text = "A Sample Team Server Software nincs telepítve.";
					// Enabling the button here is the only way to reach the install step.
					btnInstallSoftware.Enabled = true;
				}
			}
			else
				MessageBox.Show("A vizsgálathoz töltse ki a formot!", "Hiba");
		}

		void btnInstallSoftware_Click(object sender, EventArgs e) {
			// The port box may have been cleared since the check.
			if(txtPort.Text == "") {
				MessageBox.Show("A telepítéshez töltse ki a formot!", "Hiba");
				return;
			}
			SoftwareInstal nsi = new SoftwareInstal();
			nsi.server = txtServer.Text;
			nsi.user = txtUser.Text;
			nsi.pass = txtPass.Text;
			// Convert.ToInt32 throws on text that does not parse.
			nsi.port = Convert.ToInt32(txtPort.Text);
			nsi.serverpath = txtHomelap.Text;
			nsi.ShowDialog();
		}
	}
}
