using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelteRix.TeamServer.Dialogs
{
	/// <summary>
	/// Data of a new Team Server user. The caller fills cbLevel and reads the fields after OK.
	/// </summary>
	public class NewUser : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblPass;
		private System.Windows.Forms.Label lblEMail;
		private System.Windows.Forms.Label lblLevel;
		public System.Windows.Forms.TextBox txtUser;
		public System.Windows.Forms.TextBox txtPass;
		public System.Windows.Forms.TextBox txtEMail;
		public System.Windows.Forms.ComboBox cbLevel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewUser()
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
			this.lblUser = new System.Windows.Forms.Label();
			this.lblPass = new System.Windows.Forms.Label();
			this.lblEMail = new System.Windows.Forms.Label();
			this.lblLevel = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.txtPass = new System.Windows.Forms.TextBox();
			this.txtEMail = new System.Windows.Forms.TextBox();
			this.cbLevel = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(8, 16);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(96, 23);
			this.lblUser.TabIndex = 0;
			this.lblUser.Text = "Felhasználónév:";
			// 
			// lblPass
			// 
			this.lblPass.Location = new System.Drawing.Point(8, 48);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new System.Drawing.Size(96, 23);
			this.lblPass.TabIndex = 0;
			this.lblPass.Text = "Jelszó:";
			// 
			// lblEMail
			// 
			this.lblEMail.Location = new System.Drawing.Point(8, 80);
			this.lblEMail.Name = "lblEMail";
			this.lblEMail.Size = new System.Drawing.Size(96, 23);
			this.lblEMail.TabIndex = 0;
			this.lblEMail.Text = "E-Mail:";
			// 
			// lblLevel
			// 
			this.lblLevel.Location = new System.Drawing.Point(8, 112);
			this.lblLevel.Name = "lblLevel";
			this.lblLevel.Size = new System.Drawing.Size(96, 23);
			this.lblLevel.TabIndex = 0;
			this.lblLevel.Text = "Jogosultság:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(112, 16);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(168, 20);
			this.txtUser.TabIndex = 1;
			this.txtUser.Text = "";
			// 
			// txtPass
			// 
			this.txtPass.Location = new System.Drawing.Point(112, 48);
			this.txtPass.Name = "txtPass";
			this.txtPass.PasswordChar = '*';
			this.txtPass.Size = new System.Drawing.Size(168, 20);
			this.txtPass.TabIndex = 2;
			this.txtPass.Text = "";
			// 
			// txtEMail
			// 
			this.txtEMail.Location = new System.Drawing.Point(112, 80);
			this.txtEMail.Name = "txtEMail";
			this.txtEMail.Size = new System.Drawing.Size(168, 20);
			this.txtEMail.TabIndex = 3;
			this.txtEMail.Text = "";
			// 
			// cbLevel
			// 
			this.cbLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLevel.Location = new System.Drawing.Point(112, 112);
			this.cbLevel.Name = "cbLevel";
			this.cbLevel.Size = new System.Drawing.Size(168, 21);
			this.cbLevel.TabIndex = 4;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOK.Location = new System.Drawing.Point(80, 144);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(184, 144);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Mégsem";
			// 
			// NewUser
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(234)), ((System.Byte)(245)));
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(288, 176);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.lblPass);
			this.Controls.Add(this.lblEMail);
			this.Controls.Add(this.lblLevel);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.txtPass);
			this.Controls.Add(this.txtEMail);
			this.Controls.Add(this.cbLevel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewUser";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Új felhasználó";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
