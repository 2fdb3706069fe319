/*
 * Tests the Settings dialog in two roles. Opened from the main window, its confirmed values reach
 * the live WebHandler. Opened directly with a user id, it lists users and deletes the chosen one
 * through the server. Both tests log in through Host and work the modal dialog with Host.Answer.
 */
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
			// The private wh field is replaced with the logged-in handler so that the dialog's
			// values are applied to it.
			typeof(TeamServManager).GetField("wh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(main, wh);
			try
			{
				string shown = null;
				Host.Answer(() => Priv.Call(main, "btnSettings_Click", null, EventArgs.Empty), form =>
				{
					Settings settings = (Settings)form;
					// Records the values shown before editing, update wait and log level, expected
					// as "10000/5".
					shown = settings.txtUpdateW.Text + "/" + settings.tbLogL.Value;
					settings.txtUpdateW.Text = "2000";
					settings.tbLogL.Value = 3;
					// With test mode checked, OK is expected to leave a ThreadMonitor form that
					// holds the handler's rtb.
					settings.cbTestMode.Checked = true;
					((Button)Priv.Get(settings, "btnOK")).PerformClick();
				});
				Assert.Equal("10000/5", shown);
				Assert.Equal(2000, wh.TimeToWait);
				Assert.Equal(3, wh.LogLevel);
				Assert.IsType<ThreadMonitor>(wh.rtb.FindForm());
				// With LogLevel 3, a level-3 line is shown and a level-2 line is not.
				wh.WriteLine("látható", 3);
				wh.WriteLine("rejtett", 2);
				Assert.Contains("látható", wh.rtb.Text);
				Assert.DoesNotContain("rejtett", wh.rtb.Text);

				// Cancel discards the edit, so TimeToWait stays 2000.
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

		[Fact]
		public void MaintenanceShowsAnErrorReplyAndDeletesTheSelectedUser()
		{
			WebHandler admin = Host.Login("admin", "adminpass");
			// Builds a Settings dialog with the shared connection values and the given user id; id
			// 0 has no session.
			Func<int, Settings> dialog = userId =>
			{
				Settings created = new Settings();
				created.serverpath = Host.Home;
				created.server = "127.0.0.1";
				created.user = "teamserv";
				created.pass = "teamserv";
				created.UserId = userId;
				return created;
			};
			Settings settings = dialog(0);
			ListBox list = (ListBox)Priv.Get(settings, "lbUsers");
			try
			{
				// A user who is not logged in gets the server's refusal, not its text as names.
				Assert.Equal(new string[] { "Hiba: TSE016: " + admin.PHPErrCodeToMsg("TSE016") }, Host.AnswerMessageBoxes(settings.Show));
				// After the refused request, the user list stays empty.
				Assert.Empty(list.Items);
				settings.Close();

				// Three extra users give list positions that shift when one of them is removed.
				foreach (string name in new string[] { "elso", "masodik", "harmadik" })
					Assert.True(admin.PHPValidate(admin.PHPAddUser(name, "jelszo", name + "@example.com", Level.Developer)), admin.LastError);
				settings = dialog(admin.UserId);
				list = (ListBox)Priv.Get(settings, "lbUsers");
				settings.Show();
				// Another client deletes a user listed before the one chosen here.
				Assert.True(admin.PHPValidate(admin.PHPDelUser(list.Items.IndexOf("elso").ToString())), admin.LastError);
				// The dialog still shows the old list, yet deleting "masodik" must remove that
				// user and keep "harmadik".
				list.SelectedIndex = list.Items.IndexOf("masodik");
				Assert.Equal(new string[] { "Információ: Törlés sikeres!" }, Host.AnswerMessageBoxes(() => Priv.Call(settings, "btnDelete_Click", null, EventArgs.Empty)));
				string users = admin.PHPGetUsers();
				Assert.DoesNotContain("masodik", users);
				Assert.Contains("harmadik", users);
			}
			finally
			{
				settings.Close();
				// Cleanup looks up each name's current position and deletes the names still
				// present.
				foreach (string name in new string[] { "elso", "masodik", "harmadik" })
				{
					int position = Array.IndexOf(admin.PHPGetUsers().Substring(7).Split('|'), name);
					if (position != -1)
						admin.PHPDelUser(position.ToString());
				}
				admin.Logout();
			}
		}
	}
}
