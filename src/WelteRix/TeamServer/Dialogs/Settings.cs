/*
 * A maintenance dialog that lists users fetched from a web backend through WebHandler and lets the
 * operator add or delete them. It also shows an update interval, a log level and a test-mode
 * switch in public controls that the caller reads. The caller must set the connection fields and
 * UserId before showing the form, because Load sends the first request. Each handler builds its
 * own WebHandler from those fields, and after a successful change it re-fetches the list and
 * rebinds it. OK and Cancel only set DialogResult, and nothing in this file stores the other
 * settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using UtilityLibrary;

namespace WelteRix.TeamServer.Dialogs
{
	public class Settings : System.Windows.Forms.Form
	{
        private System.Windows.Forms.GroupBox gbUsers;
        private System.Windows.Forms.ListBox lbUsers;
        private System.Windows.Forms.Panel pnlUserInfo;
        private System.Windows.Forms.Button btnNewUser;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox gbOther;
        private System.Windows.Forms.Label lblUpdateW;
        private System.Windows.Forms.TextBox txtUName;
        /// <summary>
        /// Public so the caller can read it after the dialog closes; the designer passes Size(1000,
        /// 60000) to SetRange and starts the text at 10000.
        /// </summary>
        public UtilityLibrary.WinControls.NumericTextBox txtUpdateW;
        private System.Windows.Forms.Label lblLogL;
        /// <summary>
        /// With the default Minimum of 0 and Maximum set to 5, the track bar gives six positions, 0
        /// through 5.
        /// </summary>
        public System.Windows.Forms.TrackBar tbLogL;
        private System.Windows.Forms.Panel pnlLogL;
        public System.Windows.Forms.CheckBox cbTestMode;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Bound as the list box DataSource and replaced whole after each fetch, so list indexes
        /// and array indexes stay aligned.
        /// </summary>
        private string[] Users;
        private System.Windows.Forms.Button btnDelete;

        /// <summary>
        /// The connection values and UserId below are copied into every WebHandler, so they must be
        /// filled in before Load runs.
        /// </summary>
        public string serverpath = "";
        public string server = "";
        public string user = "";
        public string pass = "";
        /// <summary>
        /// Defaults to 21 if the caller leaves it unset.
        /// </summary>
        public int port = 21;

        public int UserId = 0;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Settings()
		{
			InitializeComponent();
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
            this.gbUsers = new System.Windows.Forms.GroupBox();
            this.lbUsers = new System.Windows.Forms.ListBox();
            this.pnlUserInfo = new System.Windows.Forms.Panel();
            this.btnNewUser = new System.Windows.Forms.Button();
            this.gbOther = new System.Windows.Forms.GroupBox();
            this.lblUpdateW = new System.Windows.Forms.Label();
            this.txtUpdateW = new UtilityLibrary.WinControls.NumericTextBox();
            this.lblLogL = new System.Windows.Forms.Label();
            this.tbLogL = new System.Windows.Forms.TrackBar();
            this.pnlLogL = new System.Windows.Forms.Panel();
            this.cbTestMode = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtUName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.gbUsers.SuspendLayout();
            this.pnlUserInfo.SuspendLayout();
            this.gbOther.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbLogL)).BeginInit();
            this.pnlLogL.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbUsers
            // 
            this.gbUsers.Controls.Add(this.btnNewUser);
            this.gbUsers.Controls.Add(this.pnlUserInfo);
            this.gbUsers.Controls.Add(this.lbUsers);
            this.gbUsers.Location = new System.Drawing.Point(8, 8);
            this.gbUsers.Name = "gbUsers";
            this.gbUsers.Size = new System.Drawing.Size(432, 184);
            this.gbUsers.TabIndex = 0;
            this.gbUsers.TabStop = false;
            this.gbUsers.Text = "Felhasználók";
            // 
            // lbUsers
            // 
            this.lbUsers.Items.AddRange(new object[] {
                                                         ""});
            this.lbUsers.Location = new System.Drawing.Point(8, 24);
            this.lbUsers.Name = "lbUsers";
            this.lbUsers.Size = new System.Drawing.Size(140, 147);
            this.lbUsers.TabIndex = 0;
            this.lbUsers.SelectedIndexChanged += new System.EventHandler(this.lbUsers_SelectedIndexChanged);
            // 
            // pnlUserInfo
            // 
            this.pnlUserInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlUserInfo.Controls.Add(this.label3);
            this.pnlUserInfo.Controls.Add(this.txtUName);
            this.pnlUserInfo.Controls.Add(this.btnDelete);
            this.pnlUserInfo.Location = new System.Drawing.Point(152, 24);
            this.pnlUserInfo.Name = "pnlUserInfo";
            this.pnlUserInfo.Size = new System.Drawing.Size(272, 120);
            this.pnlUserInfo.TabIndex = 1;
            // 
            // btnNewUser
            // 
            this.btnNewUser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNewUser.Location = new System.Drawing.Point(152, 148);
            this.btnNewUser.Name = "btnNewUser";
            this.btnNewUser.Size = new System.Drawing.Size(272, 24);
            this.btnNewUser.TabIndex = 2;
            this.btnNewUser.Text = "Új  Felhasználó";
            this.btnNewUser.Click += new System.EventHandler(this.btnNewUser_Click);
            // 
            // gbOther
            // 
            this.gbOther.Controls.Add(this.cbTestMode);
            this.gbOther.Controls.Add(this.txtUpdateW);
            this.gbOther.Controls.Add(this.lblUpdateW);
            this.gbOther.Controls.Add(this.lblLogL);
            this.gbOther.Controls.Add(this.pnlLogL);
            this.gbOther.Location = new System.Drawing.Point(8, 196);
            this.gbOther.Name = "gbOther";
            this.gbOther.Size = new System.Drawing.Size(432, 88);
            this.gbOther.TabIndex = 1;
            this.gbOther.TabStop = false;
            this.gbOther.Text = "Egyéb";
            // 
            // lblUpdateW
            // 
            this.lblUpdateW.Location = new System.Drawing.Point(8, 24);
            this.lblUpdateW.Name = "lblUpdateW";
            this.lblUpdateW.Size = new System.Drawing.Size(196, 23);
            this.lblUpdateW.TabIndex = 0;
            this.lblUpdateW.Text = "Frisítés X tizedmásodpercenként. X:";
            this.lblUpdateW.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtUpdateW
            // 
            this.txtUpdateW.Location = new System.Drawing.Point(188, 24);
            this.txtUpdateW.Name = "txtUpdateW";
            this.txtUpdateW.SetRange = new System.Drawing.Size(1000, 60000);
            this.txtUpdateW.Size = new System.Drawing.Size(236, 20);
            this.txtUpdateW.TabIndex = 1;
            this.txtUpdateW.Text = "10000";
            // 
            // lblLogL
            // 
            this.lblLogL.Location = new System.Drawing.Point(8, 56);
            this.lblLogL.Name = "lblLogL";
            this.lblLogL.TabIndex = 0;
            this.lblLogL.Text = "Logolási szint:";
            this.lblLogL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbLogL
            // 
            this.tbLogL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLogL.Location = new System.Drawing.Point(0, 0);
            this.tbLogL.Maximum = 5;
            this.tbLogL.Name = "tbLogL";
            this.tbLogL.Size = new System.Drawing.Size(176, 24);
            this.tbLogL.TabIndex = 2;
            // 
            // pnlLogL
            // 
            this.pnlLogL.Controls.Add(this.tbLogL);
            this.pnlLogL.Location = new System.Drawing.Point(112, 56);
            this.pnlLogL.Name = "pnlLogL";
            this.pnlLogL.Size = new System.Drawing.Size(176, 24);
            this.pnlLogL.TabIndex = 2;
            // 
            // cbTestMode
            // 
            this.cbTestMode.Location = new System.Drawing.Point(296, 56);
            this.cbTestMode.Name = "cbTestMode";
            this.cbTestMode.Size = new System.Drawing.Size(128, 24);
            this.cbTestMode.TabIndex = 3;
            this.cbTestMode.Text = "Teszt Mód";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(364, 288);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Mégsem";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(284, 288);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "Mentés";
            // 
            // txtUName
            // 
            this.txtUName.BackColor = System.Drawing.Color.White;
            this.txtUName.Location = new System.Drawing.Point(84, 8);
            this.txtUName.Name = "txtUName";
            this.txtUName.ReadOnly = true;
            this.txtUName.Size = new System.Drawing.Size(180, 20);
            this.txtUName.TabIndex = 0;
            this.txtUName.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(4, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 23);
            this.label3.TabIndex = 1;
            this.label3.Text = "Név:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Location = new System.Drawing.Point(28, 44);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(216, 24);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Törlés";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // Settings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(234)), ((System.Byte)(245)));
            this.ClientSize = new System.Drawing.Size(446, 316);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gbOther);
            this.Controls.Add(this.gbUsers);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.Text = "Karbantartás";
            this.Load += new System.EventHandler(this.Settings_Load);
            this.gbUsers.ResumeLayout(false);
            this.pnlUserInfo.ResumeLayout(false);
            this.gbOther.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbLogL)).EndInit();
            this.pnlLogL.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private void lbUsers_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Users and the list box share one array, so the selected index addresses the same
            // name. SelectedIndex is -1 while nothing is selected, as when the list is re-bound:
            // then there is no name to show or delete.
            if ( lbUsers.SelectedIndex == -1 )
            {
                // Without this, Delete would stay enabled with no row to address, and Users[-1]
                // would throw.
                btnDelete.Enabled = false;
                return;
            }
            txtUName.Text = Users[lbUsers.SelectedIndex];
            btnDelete.Enabled = true;
        }

        private void Settings_Load(object sender, System.EventArgs e)
        {
            // UserId and LogedIn are set before any request, so the handler acts for the caller's
            // existing session.
            WebHandler WHandler = new WebHandler( serverpath, server, user, pass, port );
            WHandler.UserId = UserId;
            WHandler.LogedIn = true;
            string Result = WHandler.PHPGetUsers();
            // An error reply is shown, and the list is left empty.
            if ( ! WHandler.PHPValidate( Result ) )
            {
                MessageBox.Show( WHandler.LastError, "Hiba" );
                Users = new string[0];
                // Binding an empty array also clears the single blank item that the designer put
                // in the list.
                lbUsers.DataSource = Users;
                return;
            }
            // Keeps only the text after the "ok ret" marker plus one separator character, 7
            // characters in all.
            // Names are '|'-separated. A trailing '|' or an empty list still yields an empty
            // entry, so the list box is never left with zero items.
            Users = Result.Substring( Result.IndexOf("ok ret")+7 ).Split( new Char[] {'|'} );
            // Setting a new DataSource replaces every item and can raise SelectedIndexChanged,
            // which refreshes the name box and the Delete button.
            lbUsers.DataSource = Users;
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            WebHandler WHandler = new WebHandler( serverpath, server, user, pass, port );
            WHandler.UserId = UserId;
            WHandler.LogedIn = true;
            // The backend receives the list position as a string, not the user name, so the
            // selected name is looked up in a list fetched just now: a change that another client
            // made since this dialog fetched its list does not shift it onto another user.
            string Current = WHandler.PHPGetUsers();
            // Because of the short-circuit, no delete is sent unless the fresh list is valid. If
            // the selected name is missing from that list, Array.IndexOf returns -1 and "-1" is
            // sent. Either failure shows LastError.
            if ( WHandler.PHPValidate( Current )
                && WHandler.PHPValidate( WHandler.PHPDelUser( Array.IndexOf( Current.Substring( Current.IndexOf("ok ret")+7 ).Split( new Char[] {'|'} ), Users[lbUsers.SelectedIndex] ).ToString() ) ) )
            {
                MessageBox.Show( "Törlés sikeres!", "Információ" );
                // The list is re-fetched so that it no longer shows the deleted user and the
                // indexes match the backend again.
                string Result = WHandler.PHPGetUsers();
                if ( WHandler.PHPValidate( Result ) )
                {
                    Users = Result.Substring( Result.IndexOf("ok ret")+7 ).Split( new Char[] {'|'} );
                    lbUsers.DataSource = Users;
                }
                else
                    MessageBox.Show( WHandler.LastError, "Hiba" );
            }
            else
                MessageBox.Show( WHandler.LastError, "Hiba" );
        }

        private void btnNewUser_Click(object sender, System.EventArgs e)
        {
            // cbLevel, txtUser, txtPass and txtEMail are read straight from this form's public
            // controls after it closes.
            NewUser NUform = new NewUser();

            // The combo lists the Level names in value order, so a selected index cast to Level
            // matches only while the enum values run 0, 1, 2 without gaps.
            NUform.cbLevel.DataSource = Enum.GetNames( typeof( Level ) );

            // A user is created only when the form closes with OK; closing it any other way sends
            // nothing.
            if ( NUform.ShowDialog() == DialogResult.OK )
            {
                WebHandler WHandler = new WebHandler( serverpath, server, user, pass, port );
                WHandler.UserId = UserId;
                WHandler.LogedIn = true;
                // If cbLevel has no selection, SelectedIndex is -1, and that value is cast to
                // Level unchanged.
                if ( WHandler.PHPValidate( WHandler.PHPAddUser( NUform.txtUser.Text, NUform.txtPass.Text, NUform.txtEMail.Text, (Level)NUform.cbLevel.SelectedIndex ) ) )
                {
                    MessageBox.Show( "Felhasználó elkészült!", "Információ" );
                    string Result = WHandler.PHPGetUsers();
                    if ( WHandler.PHPValidate( Result ) )
                    {
                        Users = Result.Substring( Result.IndexOf("ok ret")+7 ).Split( new Char[] {'|'} );
                        lbUsers.DataSource = Users;
                    }
                    else
                        MessageBox.Show( WHandler.LastError, "Hiba" );
                }
                else
                    MessageBox.Show( WHandler.LastError, "Hiba" );
            }
        }
	}
}
