using System;
using System.Windows.Forms;
using WelteRix.TeamServer;
using WelteRix.TeamServer.Dialogs;
using Xunit;

namespace Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SettingsHandsItsValuesToTheWebHandlerAndOpensTheMonitor()
		{
			WebHandler wh = Host.Login("admin", "adminpass");
			TeamServManager main = new TeamServManager();
			TeamServManager.serverpath = Host.Home;
			TeamServManager.server = "127.0.0.1";
			TeamServManager.user = "teamserv";
			TeamServManager.pass = "teamserv";
			TeamServManager.UserId = wh.UserId;
			typeof(TeamServManager).GetField("wh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(main, wh);
			try
			{
				string shown = null;
				Host.Answer(() => Priv.Call(main, "btnSettings_Click", null, EventArgs.Empty), form =>
				{
					Settings settings = (Settings)form;
					shown = settings.txtUpdateW.Text + "/" + settings.tbLogL.Value;
					settings.txtUpdateW.Text = "2000";
					settings.tbLogL.Value = 3;
					settings.cbTestMode.Checked = true;
					((Button)Priv.Get(settings, "btnOK")).PerformClick();
				});
				Assert.Equal("10000/5", shown);
				Assert.Equal(2000, wh.TimeToWait);
				Assert.Equal(3, wh.LogLevel);
				Assert.IsType<ThreadMonitor>(wh.rtb.FindForm());
				wh.WriteLine("látható", 3);
				wh.WriteLine("rejtett", 2);
				Assert.Contains("látható", wh.rtb.Text);
				Assert.DoesNotContain("rejtett", wh.rtb.Text);

				Host.Answer(() => Priv.Call(main, "btnSettings_Click", null, EventArgs.Empty), form =>
				{
					((Settings)form).txtUpdateW.Text = "5000";
					((Button)Priv.Get(form, "btnCancel")).PerformClick();
				});
				Assert.Equal(2000, wh.TimeToWait);
				wh.rtb.FindForm().Close();
			}
			finally
			{
				wh.Logout();
			}
		}
	}
}
