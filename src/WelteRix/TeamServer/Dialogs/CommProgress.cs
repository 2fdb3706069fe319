using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelteRix.TeamServer.Dialogs
{
	/// <summary>
	/// Shows the steps of a server command. btnClose stays disabled until the caller enables it.
	/// </summary>
	public class CommProgress : System.Windows.Forms.Form
	{
		public System.Windows.Forms.RichTextBox rtb;
		public System.Windows.Forms.Button btnClose;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CommProgress()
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
			this.rtb = new System.Windows.Forms.RichTextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rtb
			// 
			this.rtb.Location = new System.Drawing.Point(8, 8);
			this.rtb.Name = "rtb";
			this.rtb.ReadOnly = true;
			this.rtb.Size = new System.Drawing.Size(376, 160);
			this.rtb.TabIndex = 0;
			this.rtb.Text = "> ";
			// 
			// btnClose
			// 
			this.btnClose.Enabled = false;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Location = new System.Drawing.Point(288, 176);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(96, 24);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Bezárás";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// CommProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(220)), ((System.Byte)(234)), ((System.Byte)(245)));
			this.ClientSize = new System.Drawing.Size(392, 208);
			this.ControlBox = false;
			this.Controls.Add(this.rtb);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "CommProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Kommunikáció a Team Serverrel";
			this.ResumeLayout(false);

		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
