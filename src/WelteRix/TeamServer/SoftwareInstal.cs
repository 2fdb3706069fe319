/*
 * Installs server-side PHP files and a database setup over FTP from a dialog whose caller first
 * fills the public server, user, pass, port and serverpath fields. A successful FTP test in
 * btnValidateFTP_Click enables the install button. Install then runs on InstallerThread: it makes
 * sure /wwwroot and its Files folder exist, uploads two scripts, and writes and uploads a
 * generated settings file holding the SQL credentials and setup statements. Finally it requests
 * InstallSQL.php over HTTP and treats "ok ret" in the reply as success. Progress and closing go
 * through OnFormThread, and LastError carries the HTTP failure text from GetDataFromServer to
 * Install.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Net;

namespace WelteRix.TeamServer
{
	public class SoftwareInstal : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox gbMySQL;
		
		/// <summary>
		/// Replaced by the connection test and again by Install; the outer catch in Install
		/// disconnects whichever instance is current.
		/// </summary>
		private FTPLib.FTP ftp;
		private System.Windows.Forms.Label lblSqlServer;
		private System.Windows.Forms.Label lblSqlUser;
		private System.Windows.Forms.Label lblSqlPass;
		private System.Windows.Forms.Label lblSqlDBName;
		private System.Windows.Forms.TextBox txtSqlServer;
		private System.Windows.Forms.TextBox txtSqlUser;
		private System.Windows.Forms.TextBox txtSqlPass;
		private System.Windows.Forms.TextBox txtSqlDBName;
		private System.Windows.Forms.GroupBox gbAdmin;
		private System.Windows.Forms.ProgressBar progressBar1;
		
		private System.Threading.Thread InstallerThread;
		private System.Windows.Forms.Button btnValidateFTP;
		private System.Windows.Forms.Button btnInstall;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblAUser;
		private System.Windows.Forms.Label lblAPass;
		private System.Windows.Forms.TextBox txtAUser;
		private System.Windows.Forms.TextBox txtAPass;
		private System.Windows.Forms.Label lblAEMail;
		private System.Windows.Forms.TextBox txtAEMail;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SoftwareInstal()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Application.EnableVisualStyles();
		}
		
		/// <summary>
		/// Set by the caller before the form is shown; serverpath is the HTTP base that Install
		/// puts in front of "/InstallSQL.php", and port defaults to 21.
		/// </summary>
		public string serverpath = "";
		public string server = "";
		public string user = "";
		public string pass = "";
		public int port = 21;
		private string LastError = "";



		/// <summary>
		/// Reads the whole response body as UTF-8. On any exception it stores the message in
		/// LastError and returns "", so an empty result means either a failure or an empty body,
		/// and Install shows LastError in that case.
		/// </summary>
		public string GetDataFromServer(string QueryString)
		{
			WebRequest MyRequest;
			WebResponse MyResponse=null;
			string Result="";
			try
			{
				MyRequest = WebRequest.Create(QueryString);
				MyResponse = MyRequest.GetResponse();
				StreamReader sIn = new System.IO.StreamReader(MyResponse.GetResponseStream(), System.Text.Encoding.UTF8);
				Result = sIn.ReadToEnd();
				MyRequest.Abort();
				MyResponse.Close();
				sIn.Close();
			}
			catch(Exception Ex)
			{ 
				LastError=Ex.Message;
				Result="";
				if(MyResponse!=null)
					MyResponse.Close();
			}
			return Result;
		}

		/// <summary>
		/// Makes text fit inside a PHP double-quoted literal. Backslashes are replaced first so the
		/// ones added later are not doubled again; for example a"b$c becomes a\"b\$c, and null
		/// becomes "".
		/// </summary>
		private string EscapePhp(string value)
		{
			if(value==null)
				return "";
			return value.Replace("\\","\\\\").Replace("\"","\\\"").Replace("$","\\$");
		}

		/// <summary>
		/// Doubles single quotes and backslashes for a quoted SQL value, so O'Neil becomes O''Neil
		/// and null becomes "".
		/// </summary>
		private string EscapeSql(string value)
		{
			if(value==null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}


#region Kiegészítő
/// <summary>
/// These statements are written unescaped into PHP double-quoted strings, which works only while
/// they contain no double quote or $. DefSQL3 is an INSERT prefix that Install completes with three
/// quoted values, and EndSQL adds '0' as the fourth value and closes it, giving for example VALUES
/// ('admin', 'x', 'a@b', '0');
/// </summary>
private string DefSQL = "CREATE TABLE `CheckedOutFiles` (`FileName` varchar(200) NOT NULL default '',`Name` varchar(200) NOT NULL,`CheckOutDate` date default NULL,PRIMARY KEY  (`FileName`))";
private string DefSQL2 ="CREATE TABLE `users` (`Id` int(11) NOT NULL auto_increment,`Username` varchar(200) NOT NULL,`Password` varchar(200) NOT NULL,`EMail` varchar(300) NOT NULL,`Level` varchar(20) NOT NULL,`LoginID` varchar(300) NOT NULL,PRIMARY KEY  (`Id`))";
private string DefSQL3 = "INSERT INTO `users` (`Username`, `Password`, `EMail`, `Level`) VALUES (";
private string DefSQL4 = "CREATE TABLE `Messages` (`Id` INT NOT NULL AUTO_INCREMENT PRIMARY KEY ,`Message` VARCHAR( 500 ) NOT NULL ,`From` VARCHAR( 200 ) NOT NULL ,`To` VARCHAR( 200 ) NOT NULL)";
private string EndSQL =", '0');";

#endregion
		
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbMySQL = new System.Windows.Forms.GroupBox();
			this.txtSqlServer = new System.Windows.Forms.TextBox();
			this.lblSqlServer = new System.Windows.Forms.Label();
			this.lblSqlUser = new System.Windows.Forms.Label();
			this.lblSqlPass = new System.Windows.Forms.Label();
			this.lblSqlDBName = new System.Windows.Forms.Label();
			this.txtSqlUser = new System.Windows.Forms.TextBox();
			this.txtSqlPass = new System.Windows.Forms.TextBox();
			this.txtSqlDBName = new System.Windows.Forms.TextBox();
			this.gbAdmin = new System.Windows.Forms.GroupBox();
			this.lblAUser = new System.Windows.Forms.Label();
			this.lblAPass = new System.Windows.Forms.Label();
			this.txtAUser = new System.Windows.Forms.TextBox();
			this.txtAPass = new System.Windows.Forms.TextBox();
			this.lblAEMail = new System.Windows.Forms.Label();
			this.txtAEMail = new System.Windows.Forms.TextBox();
			this.btnValidateFTP = new System.Windows.Forms.Button();
			this.btnInstall = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.gbMySQL.SuspendLayout();
			this.gbAdmin.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbMySQL
			// 
			this.gbMySQL.Controls.Add(this.txtSqlServer);
			this.gbMySQL.Controls.Add(this.lblSqlServer);
			this.gbMySQL.Controls.Add(this.lblSqlUser);
			this.gbMySQL.Controls.Add(this.lblSqlPass);
			this.gbMySQL.Controls.Add(this.lblSqlDBName);
			this.gbMySQL.Controls.Add(this.txtSqlUser);
			this.gbMySQL.Controls.Add(this.txtSqlPass);
			this.gbMySQL.Controls.Add(this.txtSqlDBName);
			this.gbMySQL.Location = new System.Drawing.Point(8, 8);
			this.gbMySQL.Name = "gbMySQL";
			this.gbMySQL.Size = new System.Drawing.Size(368, 168);
			this.gbMySQL.TabIndex = 0;
			this.gbMySQL.TabStop = false;
			this.gbMySQL.Text = "MySQL  Server adatai";
			// 
			// txtSqlServer
			// 
			this.txtSqlServer.Location = new System.Drawing.Point(128, 24);
			this.txtSqlServer.Name = "txtSqlServer";
			this.txtSqlServer.Size = new System.Drawing.Size(232, 20);
			this.txtSqlServer.TabIndex = 1;
			this.txtSqlServer.Text = "xyz.zyx.sql";
			// 
			// lblSqlServer
			// 
			this.lblSqlServer.Location = new System.Drawing.Point(16, 24);
			this.lblSqlServer.Name = "lblSqlServer";
			this.lblSqlServer.TabIndex = 0;
			this.lblSqlServer.Text = "Szerver cím:";
			// 
			// lblSqlUser
			// 
			this.lblSqlUser.Location = new System.Drawing.Point(16, 56);
			this.lblSqlUser.Name = "lblSqlUser";
			this.lblSqlUser.TabIndex = 0;
			this.lblSqlUser.Text = "Felhasználónév:";
			// 
			// lblSqlPass
			// 
			this.lblSqlPass.Location = new System.Drawing.Point(16, 88);
			this.lblSqlPass.Name = "lblSqlPass";
			this.lblSqlPass.TabIndex = 0;
			this.lblSqlPass.Text = "Jelszó:";
			// 
			// lblSqlDBName
			// 
			this.lblSqlDBName.Location = new System.Drawing.Point(16, 136);
			this.lblSqlDBName.Name = "lblSqlDBName";
			this.lblSqlDBName.TabIndex = 0;
			this.lblSqlDBName.Text = "Adatbázis név:";
			// 
			// txtSqlUser
			// 
			this.txtSqlUser.Location = new System.Drawing.Point(128, 56);
			this.txtSqlUser.Name = "txtSqlUser";
			this.txtSqlUser.Size = new System.Drawing.Size(232, 20);
			this.txtSqlUser.TabIndex = 1;
			this.txtSqlUser.Text = "Xyz";
			// 
			// txtSqlPass
			// 
			this.txtSqlPass.Location = new System.Drawing.Point(128, 88);
			this.txtSqlPass.Name = "txtSqlPass";
			this.txtSqlPass.PasswordChar = '*';
			this.txtSqlPass.Size = new System.Drawing.Size(232, 20);
			this.txtSqlPass.TabIndex = 1;
			this.txtSqlPass.Text = "";
			// 
			// txtSqlDBName
			// 
			this.txtSqlDBName.Location = new System.Drawing.Point(128, 136);
			this.txtSqlDBName.Name = "txtSqlDBName";
			this.txtSqlDBName.Size = new System.Drawing.Size(232, 20);
			this.txtSqlDBName.TabIndex = 1;
			this.txtSqlDBName.Text = "XyzDB";
			// 
			// gbAdmin
			// 
			this.gbAdmin.Controls.Add(this.lblAUser);
			this.gbAdmin.Controls.Add(this.lblAPass);
			this.gbAdmin.Controls.Add(this.txtAUser);
			this.gbAdmin.Controls.Add(this.txtAPass);
			this.gbAdmin.Controls.Add(this.lblAEMail);
			this.gbAdmin.Controls.Add(this.txtAEMail);
			this.gbAdmin.Location = new System.Drawing.Point(8, 184);
			this.gbAdmin.Name = "gbAdmin";
			this.gbAdmin.Size = new System.Drawing.Size(368, 120);
			this.gbAdmin.TabIndex = 1;
			this.gbAdmin.TabStop = false;
			this.gbAdmin.Text = "Adminisztrátor Adatai";
			// 
			// lblAUser
			// 
			this.lblAUser.Location = new System.Drawing.Point(16, 24);
			this.lblAUser.Name = "lblAUser";
			this.lblAUser.TabIndex = 3;
			this.lblAUser.Text = "Felhasználónév:";
			// 
			// lblAPass
			// 
			this.lblAPass.Location = new System.Drawing.Point(16, 56);
			this.lblAPass.Name = "lblAPass";
			this.lblAPass.TabIndex = 2;
			this.lblAPass.Text = "Jelszó:";
			// 
			// txtAUser
			// 
			this.txtAUser.Location = new System.Drawing.Point(128, 24);
			this.txtAUser.Name = "txtAUser";
			this.txtAUser.Size = new System.Drawing.Size(232, 20);
			this.txtAUser.TabIndex = 5;
			this.txtAUser.Text = "Xyz";
			// 
			// txtAPass
			// 
			this.txtAPass.Location = new System.Drawing.Point(128, 56);
			this.txtAPass.Name = "txtAPass";
			this.txtAPass.PasswordChar = '*';
			this.txtAPass.Size = new System.Drawing.Size(232, 20);
			this.txtAPass.TabIndex = 4;
			this.txtAPass.Text = "";
			// 
			// lblAEMail
			// 
			this.lblAEMail.Location = new System.Drawing.Point(16, 88);
			this.lblAEMail.Name = "lblAEMail";
			this.lblAEMail.TabIndex = 2;
			this.lblAEMail.Text = "E-Mail:";
			// 
			// txtAEMail
			// 
			this.txtAEMail.Location = new System.Drawing.Point(128, 88);
			this.txtAEMail.Name = "txtAEMail";
			this.txtAEMail.Size = new System.Drawing.Size(232, 20);
			this.txtAEMail.TabIndex = 4;
			this.txtAEMail.Text = "";
			// 
			// btnValidateFTP
			// 
			this.btnValidateFTP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnValidateFTP.Location = new System.Drawing.Point(8, 336);
			this.btnValidateFTP.Name = "btnValidateFTP";
			this.btnValidateFTP.Size = new System.Drawing.Size(368, 23);
			this.btnValidateFTP.TabIndex = 2;
			this.btnValidateFTP.Text = "FTP Kapcsolat ellenörzése";
			this.btnValidateFTP.Click += new System.EventHandler(this.btnValidateFTP_Click);
			// 
			// btnInstall
			// 
			this.btnInstall.Enabled = false;
			this.btnInstall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnInstall.Location = new System.Drawing.Point(8, 364);
			this.btnInstall.Name = "btnInstall";
			this.btnInstall.Size = new System.Drawing.Size(280, 23);
			this.btnInstall.TabIndex = 2;
			this.btnInstall.Text = "Telepítés";
			this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(296, 364);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Mégsem";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 308);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(368, 23);
			this.progressBar1.TabIndex = 3;
			// 
			// SoftwareInstal
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(234)), ((System.Byte)(245)));
			this.ClientSize = new System.Drawing.Size(382, 392);
			this.ControlBox = false;
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.btnValidateFTP);
			this.Controls.Add(this.gbAdmin);
			this.Controls.Add(this.gbMySQL);
			this.Controls.Add(this.btnInstall);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SoftwareInstal";
			this.Text = "VALVINEX Team Server Software telepítése...";
			this.Load += new System.EventHandler(this.SoftwareInstal_Load);
			this.gbMySQL.ResumeLayout(false);
			this.gbAdmin.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SoftwareInstal_Load(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// All four FTP fields must be non-empty. A connect and disconnect serves as the test, and
		/// only its success enables the install button, so Install is reachable only after a
		/// working test.
		/// </summary>
		private void btnValidateFTP_Click(object sender, System.EventArgs e)
		{
			if(server!=""&&user!=""&&pass!=""&&serverpath!="")
			{
				ftp = new FTPLib.FTP(server,port,user,pass);
				try
				{
					ftp.Connect();	
					ftp.Disconnect();
					this.btnValidateFTP.Enabled=false;
					this.btnInstall.Enabled=true;
				}
				catch{MessageBox.Show("Nem sikerült kapcsolódni az FTP Serverhez!","Hiba");}
			}
			else
				MessageBox.Show("Hiányzó FTP Adatok!","Hiba");
		}

		/// <summary>
		/// Proceeds only when all seven form fields are filled. It builds a fresh FTP object from
		/// the public fields, and any exception not handled inside ends in the outer catch, which
		/// reports it and disconnects.
		/// </summary>
		private void Install()
		{
			try
			{
				if(this.txtSqlServer.Text!=""&&this.txtSqlUser.Text!=""&&this.txtSqlPass.Text!=""&&this.txtSqlDBName.Text!=""&&this.txtAUser.Text!=""&&this.txtAPass.Text!=""&&this.txtAEMail.Text!="")
				{
					ftp = new FTPLib.FTP();
					ftp.server = server;
					ftp.user = user;
					ftp.pass = pass;
					ftp.port = port;
					ftp.Connect();
					OnFormThread(delegate{progressBar1.Value=10;this.Refresh();});
					try
					{
						//Itt próbáljuk ellenörzin, hogy a megadott directory létezik-e
						ftp.ChangeDir("/wwwroot");
						try
						{
							ftp.ChangeDir("/wwwroot/Files");
						}
						catch
						{
							try
							{
								ftp.MakeDir("Files");
							}
							catch{}
						}
						// The previous ChangeDir may have moved into Files, and the uploads below
						// use names relative to /wwwroot.
						ftp.ChangeDir("/wwwroot");
						//Ha ide eljutottunk akkor léteznie kell
					}
					catch
					{
						//Ha idáig jutunk akkor hiba van
						ftp.MakeDir("wwwroot");
						ftp.ChangeDir("/wwwroot");
						ftp.MakeDir("Files");
						ftp.ChangeDir("/wwwroot");
					}
					OnFormThread(delegate{progressBar1.Value=20;this.Refresh();});
					ftp.OpenUpload(Application.StartupPath + "\\Software\\teamserv.php", "teamserv.php");
					// The empty loop drives the transfer: DoUpload is called until it returns zero
					// or less.
					do {}
					while	(ftp.DoUpload()>0);
					OnFormThread(delegate{progressBar1.Value=40;this.Refresh();});
					ftp.OpenUpload(Application.StartupPath + "\\Software\\InstallSQL.php", "InstallSQL.php");
					do {}
					while	(ftp.DoUpload()>0);
					OnFormThread(delegate{progressBar1.Value=60;this.Refresh();});
					//Létrehozzuk aDatabaseInfo.php fájtl hogy berakjuk azt a szerverre
					FileStream FS = new FileStream(Application.StartupPath + "\\Software\\DatabaseInfo.php",FileMode.Create);
					StreamWriter SW = new StreamWriter(FS);
					SW.WriteLine("<?php");
					SW.WriteLine("$database[\"server\"] = \"" + EscapePhp(this.txtSqlServer.Text) + "\";");
					SW.WriteLine("$database[\"user\"] = \"" + EscapePhp(this.txtSqlUser.Text) + "\";");
					SW.WriteLine("$database[\"password\"] = \"" + EscapePhp(this.txtSqlPass.Text) + "\";");
					SW.WriteLine("$database[\"database\"] = \"" + EscapePhp(this.txtSqlDBName.Text) + "\";");
					SW.WriteLine("$database[\"SQLToInstall\"] = \"" + DefSQL + "\";");
					SW.WriteLine("$database[\"SQLToInstall2\"] = \"" + DefSQL2 + "\";");
					// The values are escaped for SQL first and then for PHP, because the PHP
					// literal holds an SQL statement. For example, a\b becomes a\\b after the SQL
					// step and a\\\\b after the PHP step; PHP reads that back as a\\b, which MySQL
					// stores as a\b.
					SW.WriteLine("$database[\"SQLToInstall3\"] = \""+DefSQL3+"'"+EscapePhp(EscapeSql(txtAUser.Text))+"', '" +EscapePhp(EscapeSql(txtAPass.Text))+ "', '" + EscapePhp(EscapeSql(txtAEMail.Text)) + "'"+EndSQL+"\";");
					SW.WriteLine("$database[\"SQLToInstall4\"] = \"" + DefSQL4 + "\";"); 
					SW.WriteLine("?>");
					SW.Close();
					FS.Close();
					OnFormThread(delegate{progressBar1.Value=70;this.Refresh();});
					//Berakjuk a szerverre
					ftp.OpenUpload(Application.StartupPath + "\\Software\\DatabaseInfo.php", "databaseinfo.php");
					do {}
					while	(ftp.DoUpload()>0);
					OnFormThread(delegate{progressBar1.Value=80;this.Refresh();});
					//És végrehajtajuk azt
					string Result = GetDataFromServer(serverpath + "/InstallSQL.php");
					// Success is detected only by the substring "ok ret" appearing anywhere in the
					// reply.
					if(Result.IndexOf("ok ret")!=-1)
					{
						OnFormThread(delegate{progressBar1.Value=90;this.Refresh();});
						//törlüm az InstallSQL.php-t
						ftp.RemoveFile("InstallSQL.php");
						OnFormThread(delegate{progressBar1.Value=95;this.Refresh();});
						ftp.Disconnect();
						OnFormThread(delegate{progressBar1.Value=100;this.Refresh();});
						MessageBox.Show("A telepítés sikeres!!!","Információ");
						// This runs on InstallerThread, so setting the DialogResult and closing
						// are passed to the form's thread.
						OnFormThread(delegate{this.DialogResult=DialogResult.OK;this.Close();});
					}
					else
					{
						WebHandler WH = new WebHandler("","","","",0);
						// An empty reply shows the HTTP error kept in LastError; otherwise
						// WebHandler turns the reply into a message, and the raw reply is shown
						// after it.
						MessageBox.Show("Az adatbázist nem sikerült létrehozni!\nHiba:" + (Result==""?LastError:WH.GetErrorMsg(Result)),"Hiba");
						MessageBox.Show(Result);
					}
				}
				else
					MessageBox.Show("A telepítéshez töltse ki a formot!","Hiba");
			}
			catch (Exception e)
			{
				MessageBox.Show("A telepítés sikertelen!!\nHiba:" + e.Message,"Hiba");
				ftp.Disconnect();
			}
		}

		/// <summary>
		/// Install runs on InstallerThread, so it changes the form's controls through this, on the
		/// form's own thread.
		/// </summary>
		private void OnFormThread(MethodInvoker Work)
		{
			// Invoke waits until the work has run, so progress values appear in the order Install
			// sets them.
			if(this.InvokeRequired)
				this.Invoke(Work);
			else
				Work();
		}

		private void btnInstall_Click(object sender, System.EventArgs e)
		{
			// Install runs on a separate thread, one at a time: a click while it runs is ignored.
			if(InstallerThread!=null && InstallerThread.IsAlive)
				return;
			InstallerThread = new Thread(new System.Threading.ThreadStart(Install ));
			InstallerThread.Start();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Stops a running install wherever it is, so any steps already done on the server stay
			// done, and then closes with Cancel.
			if(InstallerThread!=null)
				InstallerThread.Abort();
			this.DialogResult=DialogResult.Cancel;
			this.Close();
		}
	}
}
