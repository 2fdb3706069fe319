using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace WelteRix.TeamServer
{
	/// <summary>
	/// Lists the Team Servers saved by NewTeamServ (TeamServers\*.jts under the working
	/// directory). After OK the public fields hold the chosen server's data.
	/// </summary>
	public class ServerSelector : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox gbServers;
		private System.Windows.Forms.ListBox lbServers;
		private System.Windows.Forms.Button btnNew;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.Button btnCancel;

		public string serverpath = "";
		public string server = "";
		public string user = "";
		public string pass = "";
		public int port = 21;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ServerSelector()
		{
			InitializeComponent();
			LoadServers();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbServers = new System.Windows.Forms.GroupBox();
			this.lbServers = new System.Windows.Forms.ListBox();
			this.btnNew = new System.Windows.Forms.Button();
			this.btnConnect = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbServers.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbServers
			// 
			this.gbServers.Controls.Add(this.lbServers);
			this.gbServers.Controls.Add(this.btnNew);
			this.gbServers.Location = new System.Drawing.Point(8, 8);
			this.gbServers.Name = "gbServers";
			this.gbServers.Size = new System.Drawing.Size(312, 200);
			this.gbServers.TabIndex = 0;
			this.gbServers.TabStop = false;
			this.gbServers.Text = "Team Serverek";
			// 
			// lbServers
			// 
			this.lbServers.Location = new System.Drawing.Point(8, 24);
			this.lbServers.Name = "lbServers";
			this.lbServers.Size = new System.Drawing.Size(296, 134);
			this.lbServers.TabIndex = 0;
			this.lbServers.DoubleClick += new System.EventHandler(this.btnConnect_Click);
			// 
			// btnNew
			// 
			this.btnNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnNew.Location = new System.Drawing.Point(8, 168);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(296, 24);
			this.btnNew.TabIndex = 1;
			this.btnNew.Text = "Új Team Server";
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// btnConnect
			// 
			this.btnConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnConnect.Location = new System.Drawing.Point(120, 216);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(96, 24);
			this.btnConnect.TabIndex = 1;
			this.btnConnect.Text = "Kapcsolódás";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(224, 216);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Mégsem";
			// 
			// ServerSelector
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(234)), ((System.Byte)(245)));
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(328, 248);
			this.Controls.Add(this.gbServers);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ServerSelector";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Team Server választása";
			this.gbServers.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The list shows the file names without ".jts", which are the names NewTeamServ saved.
		/// </summary>
		private void LoadServers()
		{
			lbServers.Items.Clear();
			foreach(string file in Directory.GetFiles(Environment.CurrentDirectory + "\\TeamServers", "*.jts"))
				lbServers.Items.Add(Path.GetFileNameWithoutExtension(file));
		}

		private void btnNew_Click(object sender, System.EventArgs e)
		{
			NewTeamServ nts = new NewTeamServ();
			if(nts.ShowDialog() == DialogResult.OK)
			{
				LoadServers();
				lbServers.SelectedItem = nts.TSName;
			}
		}

		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			if(lbServers.SelectedIndex != -1)
			{
				// Read in the order NewTeamServ writes: name, home page, FTP server, user,
				// password, port.
				StreamReader sr = new StreamReader(Environment.CurrentDirectory + "\\TeamServers\\" + lbServers.SelectedItem + ".jts");
				sr.ReadLine();
				serverpath = sr.ReadLine();
				server = sr.ReadLine();
				user = sr.ReadLine();
				pass = sr.ReadLine();
				port = Convert.ToInt32(sr.ReadLine());
				sr.Close();
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
				MessageBox.Show("Válasszon egy Team Servert!", "Hiba");
		}
	}
}
