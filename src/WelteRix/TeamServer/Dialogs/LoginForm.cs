using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelteRix.TeamServer.Dialogs
{
	/// <summary>
	/// Asks for the Team Server user name and password.
	/// </summary>
	public class LoginForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblPass;
		public System.Windows.Forms.TextBox txtName;
		public System.Windows.Forms.TextBox txtPass;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LoginForm()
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
			this.lblName = new System.Windows.Forms.Label();
			this.lblPass = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtPass = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 16);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(96, 23);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Felhasználónév:";
			// 
			// lblPass
			// 
			this.lblPass.Location = new System.Drawing.Point(8, 48);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new System.Drawing.Size(96, 23);
			this.lblPass.TabIndex = 0;
			this.lblPass.Text = "Jelszó:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(112, 16);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(168, 20);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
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
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOK.Location = new System.Drawing.Point(184, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "Bejelentkezés";
			// 
			// LoginForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(234)), ((System.Byte)(245)));
			this.ClientSize = new System.Drawing.Size(288, 112);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblPass);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.txtPass);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Bejelentkezés";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
