/*
 * Shows a topmost window filled by one rich text box, public so callers can write trace lines into
 * it; each text change moves the caret to the end so the newest line stays in view.
 */
using System;
using System.ComponentModel;


using System.Drawing;
using System.Windows.Forms;
namespace WelteRix.TeamServer.Dialogs
{
  /// <summary>
  /// Tesztablak a szálak nyomkövetéséhez; a szöveg változásakor a végére görget.
  /// </summary>
  public class ThreadMonitor : System.Windows.Forms.Form
  {
    public System.Windows.Forms.RichTextBox richTextBox1;
    private System.ComponentModel.Container components = null;

    public ThreadMonitor()
    {
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose( disposing );
    }
    private void InitializeComponent()
    {
      this.richTextBox1 = new System.Windows.Forms.RichTextBox();
      this.SuspendLayout();
      // 
      // richTextBox1
      // 
      this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.richTextBox1.Location = new System.Drawing.Point(0, 0);
      this.richTextBox1.Name = "richTextBox1";
      this.richTextBox1.Size = new System.Drawing.Size(728, 558);
      this.richTextBox1.TabIndex = 0;
      this.richTextBox1.Text = "";
      this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
      // 
      // ThreadMonitor
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(728, 558);
      this.Controls.Add(this.richTextBox1);
      this.Name = "ThreadMonitor";
      this.Text = "Thread Nyomköveto - Teszt mód";
      this.TopMost = true;
      this.ResumeLayout(false);

    }
    private void richTextBox1_TextChanged(object sender, System.EventArgs e)
    {
      this.richTextBox1.Focus();
      // A zero-length selection at TextLength puts the caret after the last character, and
      // ScrollToCaret then scrolls that spot into view.
      this.richTextBox1.Select(this.richTextBox1.TextLength, 0);
      this.richTextBox1.ScrollToCaret();
    }
  }
}
