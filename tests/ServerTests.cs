/*
 * Integration tests that drive the client against a local web host and FTP server. On first use,
 * Host installs the server software through the program's own installer and then adds a simple
 * user. Each test gets its sessions through Host.Login, which triggers that install. Answer and
 * AnswerMessageBoxes run code that opens modal forms while a background thread watches
 * Application.OpenForms and answers each new form on its own thread. Files move in two phases: a
 * CheckIn or CheckOut call prepares the transfer, then DoCheckIn or DoCheckOut is repeated until
 * it returns false. Contents are checked under Host.Root.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using WelteRix.TeamServer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A Team Server on the local web host (stubs/webhost.sh), installed once by the program's own
	/// installer, with an administrator and a simple user.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// The home page of the installed server, used by every handler the tests create.
		/// </summary>
		public const string Home = "http://127.0.0.1:8080";
		/// <summary>
		/// TEAMSERV_HOST overrides the directory holding the host's wwwroot, where tests read
		/// uploaded files.
		/// </summary>
		public static readonly string Root = Environment.GetEnvironmentVariable("TEAMSERV_HOST") ?? "/tmp/teamserv-host";
		/// <summary>
		/// This is set only after the installer reports success, so a failed install is tried again
		/// by the next test.
		/// </summary>
		private static bool installed;

		public static void Install()
		{
			if (installed)
				return;
			// Dropping the three tables and deleting every file under wwwroot means the install
			// below starts with no tables and no files.
			Process.Start(new ProcessStartInfo("mariadb", "teamserv -e \"DROP TABLE IF EXISTS CheckedOutFiles, users, Messages\"") { UseShellExecute = false }).WaitForExit();
			foreach (string file in Directory.GetFiles(Root + "/wwwroot", "*", SearchOption.AllDirectories))
				File.Delete(file);
			// The installer reads the software beside the running program, here the test host.
			Directory.CreateDirectory(Application.StartupPath + "/Software");
			// Copies the PHP files shipped beside the test assembly into
			// Application.StartupPath/Software.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "/Software", "*.php"))
				File.Copy(file, Application.StartupPath + "/Software/" + Path.GetFileName(file), true);
			SoftwareInstal si = new SoftwareInstal();
			si.server = "127.0.0.1";
			si.user = "teamserv";
			si.pass = "teamserv";
			si.port = 21;
			si.serverpath = Home;
			// Each pair is a private text box name and its value. The first four describe the
			// database and the last three the administrator account.
			string[,] fields = { { "txtSqlServer", "localhost" }, { "txtSqlUser", "teamserv" }, { "txtSqlPass", "teamserv" }, { "txtSqlDBName", "teamserv" },
				{ "txtAUser", "admin" }, { "txtAPass", "adminpass" }, { "txtAEMail", "admin@example.com" } };
			for (int i = 0; i < fields.GetLength(0); i++)
				((TextBox)Priv.Get(si, fields[i, 0])).Text = fields[i, 1];
			// Validating the FTP settings must enable the Install button before Install is called.
			Priv.Call(si, "btnValidateFTP_Click", null, EventArgs.Empty);
			Assert.True(((Button)Priv.Get(si, "btnInstall")).Enabled);
			// The install must show exactly one message box, with the success caption and text.
			Assert.Equal(new string[] { "Információ: A telepítés sikeres!!!" }, AnswerMessageBoxes(() => Priv.Call(si, "Install")));
			installed = true;
			WebHandler admin = Login("admin", "adminpass");
			// The extra assertion argument makes a failure print the handler's LastError.
			Assert.True(admin.PHPValidate(admin.PHPAddUser("user2", "pass2", "user2@example.com", Level.SimpleUser)), admin.LastError);
			admin.Logout();
		}

		/// <summary>
		/// Returns a logged-in handler that uses the shared FTP account. A failed login fails the
		/// test with the server's error.
		/// </summary>
		public static WebHandler Login(string name, string pass)
		{
			Install();
			WebHandler wh = new WebHandler(Home, "127.0.0.1", "teamserv", "teamserv", 21);
			Assert.True(wh.Login(name, pass), wh.LastError);
			return wh;
		}

		/// <summary>
		/// Runs the action and answers each modal form it shows on the form's own thread; gives
		/// the forms in the order they came.
		/// </summary>
		public static ArrayList Answer(Action action, Action<Form> answer)
		{
			// Forms already answered, in the order they were first seen. The watcher thread fills
			// this list, and it is returned once the action ends.
			ArrayList seen = new ArrayList();
			bool done = false;
			Thread answerer = new Thread(() =>
			{
				// The watcher polls every 100 ms until the action returns and done is set.
				while (!done)
				{
					// The collection is copied before iterating because forms can open or close on
					// the UI thread meanwhile.
					foreach (Form form in new ArrayList(Application.OpenForms))
						if (form.Visible && form.Modal && !seen.Contains(form))
						{
							seen.Add(form);
							// BeginInvoke runs the answer on the thread that owns the form, as
							// Windows Forms requires, without blocking the watcher.
							form.BeginInvoke(new MethodInvoker(() => answer(form)));
							// A form that its answer leaves open is closed: a broken dialog fails its
							// test instead of hanging it.
							for (int wait = 0; wait < 50 && form.DialogResult == DialogResult.None; wait++)
								Thread.Sleep(100);
							// The loop above checks up to 50 times at 100 ms intervals, about five
							// seconds. If no DialogResult has been set by then, Close is queued on
							// the form's thread.
							if (form.DialogResult == DialogResult.None)
								form.BeginInvoke(new MethodInvoker(form.Close));
						}
					Thread.Sleep(100);
				}
			});
			// As a background thread, the watcher does not keep the process alive.
			answerer.IsBackground = true;
			answerer.Start();
			// done is set even when the action throws, so the watcher stops in every case.
			try { action(); }
			finally { done = true; }
			return seen;
		}

		/// <summary>
		/// Runs the action and closes each message box it shows; gives their captions and texts.
		/// </summary>
		public static string[] AnswerMessageBoxes(Action action)
		{
			ArrayList boxes = Answer(action, form => form.Close());
			string[] result = new string[boxes.Count];
			for (int i = 0; i < boxes.Count; i++)
				result[i] = ((Form)boxes[i]).Text + ": " + Priv.Get(boxes[i], "msgbox_text");
			return result;
		}
	}

	public class ServerTests
	{
		[Fact]
		public void LoginGivesIdAndLogoutEndsTheSession()
		{
			Host.Install();
			WebHandler wh = new WebHandler(Host.Home, "127.0.0.1", "teamserv", "teamserv", 21);
			// A wrong password fails, and LastError starts with TSE003.
			Assert.False(wh.Login("admin", "rossz"));
			Assert.StartsWith("TSE003", wh.LastError);
			Assert.True(wh.Login("admin", "adminpass"), wh.LastError);
			Assert.True(wh.LogedIn);
			// The administrator created by the install is user 1.
			Assert.Equal(1, wh.UserId);
			int id = wh.UserId;
			Assert.True(wh.Logout(), wh.LastError);
			Assert.False(wh.LogedIn);
			// Putting the old id back after logout shows that the server refuses requests from an
			// ended session, with TSE016.
			wh.UserId = id;
			Assert.False(wh.PHPValidate(wh.PHPGetUsers()));
			Assert.StartsWith("TSE016", wh.LastError);
		}

		/// <summary>
		/// Finishes a prepared transfer by calling DoCheckIn or DoCheckOut until it returns false.
		/// The progress, size and moved counters carry over between calls by reference.
		/// </summary>
		private static void Transfer(WebHandler wh, bool upload)
		{
			int progress = 0;
			long size = 0, moved = 0;
			if (upload)
				while (wh.DoCheckIn(ref progress, ref size, ref moved)) {}
			else
				while (wh.DoCheckOut(ref progress, ref size, ref moved)) {}
		}

		/// <summary>
		/// Writes the text to a new temp file, then checks it in under the given server name and
		/// completes the upload.
		/// </summary>
		private static void Upload(WebHandler wh, string name, string text)
		{
			string local = Path.Combine(Priv.TempDir(), name);
			File.WriteAllText(local, text);
			Assert.True(wh.CheckInNoEvent(local, name), wh.LastError);
			Transfer(wh, true);
		}

		[Fact]
		public void CheckOutAndInMoveTheFileAndHoldItForOneUser()
		{
			WebHandler admin = Host.Login("admin", "adminpass");
			// Two sessions, admin and user2, show that a checked-out file is locked to the user
			// holding it.
			WebHandler other = Host.Login("user2", "pass2");
			try
			{
				Upload(admin, "terv.txt", "első változat");
				string local = Path.Combine(Priv.TempDir(), "terv.txt");
				Assert.True(admin.CheckOutNoEvent("terv.txt", local), admin.LastError);
				Transfer(admin, false);
				Assert.Equal("első változat", File.ReadAllText(local));

				// While admin holds the file, user2 can neither check it out (TSE006) nor check it
				// in (TSE005).
				Assert.False(other.CheckOutNoEvent("terv.txt", Path.Combine(Priv.TempDir(), "terv.txt")));
				Assert.StartsWith("TSE006", other.LastError);
				Assert.False(other.CheckInNoEvent(local, "terv.txt"));
				Assert.StartsWith("TSE005", other.LastError);

				File.WriteAllText(local, "második változat, hosszabb");
				// Checking in again with longer text replaces the server copy, which is read
				// straight from wwwroot/Files.
				Assert.True(admin.CheckInNoEvent(local, "terv.txt"), admin.LastError);
				Transfer(admin, true);
				Assert.Equal("második változat, hosszabb", File.ReadAllText(Host.Root + "/wwwroot/Files/terv.txt"));
				string otherLocal = Path.Combine(Priv.TempDir(), "terv.txt");
				// After admin's check-in, user2 can check the file out.
				Assert.True(other.CheckOutNoEvent("terv.txt", otherLocal), other.LastError);
				Transfer(other, false);
				// The one-call check-in needs nobody to watch its progress.
				Assert.True(other.CheckIn(otherLocal, "terv.txt"), other.LastError);
			}
			finally
			{
				admin.Logout();
				other.Logout();
			}
		}

		[Fact]
		public void PollingReportsEachFileWithItsState()
		{
			WebHandler wh = Host.Login("admin", "adminpass");
			Upload(wh, "jegyzet.txt", "x");
			// Logging out here lets the handler below be attached before the next login, so it
			// sees the new session's polls.
			wh.Logout();
			ArrayList files = null;
			AutoResetEvent changed = new AutoResetEvent(false);
			// A 100 ms poll interval keeps the waits short; each wait allows up to ten seconds.
			wh.TimeToWait = 100;
			// The handler keeps the latest list, whose entries have the form "name|state", and
			// signals the test.
			wh.FilesChangedEvent += delegate(ArrayList f) { files = f; changed.Set(); };
			Assert.True(wh.Login("admin", "adminpass"), wh.LastError);
			try
			{
				Assert.True(changed.WaitOne(10000));
				Assert.Contains("jegyzet.txt|Checked In", files.ToArray());
				// A direct check-out request changes the state reported by the next poll to
				// "Checked Out(admin)".
				Assert.True(wh.PHPValidate(wh.PHPCheckOut("jegyzet.txt")));
				Assert.True(changed.WaitOne(10000));
				Assert.Contains("jegyzet.txt|Checked Out(admin)", files.ToArray());
				ArrayList listed = null;
				// The one-off listing call gives the same format through its ref argument.
				Assert.True(wh.GetFileNamesFromTheProjServer(ref listed), wh.LastError);
				Assert.Contains("jegyzet.txt|Checked Out(admin)", listed.ToArray());
				// Later rounds find the file again: it is held once.
				Thread.Sleep(500);
				// Counting matches in a copy of Global.Instance.CheckedOutFiles checks that
				// repeated polls do not add the name again.
				Assert.Single(Array.FindAll(Global.Instance.CheckedOutFiles.ToArray(), name => "jegyzet.txt".Equals(name)));
			}
			finally
			{
				// Releases the file so that later tests start without a hold on it.
				wh.PHPCheckIn("jegyzet.txt");
				wh.Logout();
			}
		}

		[Fact]
		public void WindowUploadsChecksOutAndChecksInAFile()
		{
			WebHandler admin = Host.Login("admin", "adminpass");
			string source = Path.Combine(Priv.TempDir(), "ablak.txt");
			File.WriteAllText(source, "feltöltve");
			using (TeamServManager main = new TeamServManager())
			{
				// The static fields give the window the same server and user as the admin session.
				// A fresh SavePath keeps the edited local copy apart from other tests.
				TeamServManager.SavePath = Priv.TempDir() + Path.DirectorySeparatorChar;
				TeamServManager.serverpath = Host.Home;
				TeamServManager.server = "127.0.0.1";
				TeamServManager.user = "teamserv";
				TeamServManager.pass = "teamserv";
				TeamServManager.port = 21;
				TeamServManager.UserId = admin.UserId;
				// Polls a row's state cell up to 100 times at 100 ms intervals, about ten seconds,
				// because the state text can change after the click has returned.
				Action<XPTable.Models.Row, string> waitFor = (row, state) =>
				{
					for (int wait = 0; wait < 100 && row.Cells[0].Text != state; wait++)
						Thread.Sleep(100);
					Assert.Equal(state, row.Cells[0].Text);
				};
				try
				{
					((OpenFileDialog)Priv.Get(main, "openFileDialog1")).FileName = source;
					// The upload handler opens the file dialog modally. The answer presses the
					// dialog's Open button, with the file name preset above.
					Host.Answer(() => Priv.Call(main, "btnUpload_Click", null, EventArgs.Empty), form =>
					{
						foreach (Control control in form.Controls)
							if (control is Button && control.Text == "Open")
								((Button)control).PerformClick();
					});
					XPTable.Models.Row uploaded = main.FilesTableModel.Rows[0];
					waitFor(uploaded, "Becsekkolt");
					// The button in cell 3 checks the file out into SavePath. The button in cell
					// 4, clicked below, checks it back in.
					Priv.Call(main, "FilesTable_CellButtonClicked", null, new XPTable.Events.CellButtonEventArgs(uploaded.Cells[3]));
					waitFor(uploaded, "Kicsekkolt");
					// The local copy is changed before check-in, so the server content proves that
					// the upload happened.
					File.WriteAllText(TeamServManager.SavePath + "ablak.txt", "módosítva");
					Priv.Call(main, "FilesTable_CellButtonClicked", null, new XPTable.Events.CellButtonEventArgs(uploaded.Cells[4]));
					waitFor(uploaded, "Becsekkolt");
					Assert.Equal("módosítva", File.ReadAllText(Host.Root + "/wwwroot/Files/ablak.txt"));
				}
				finally
				{
					// Checking in through the session releases any hold left if the test stopped
					// partway.
					admin.PHPCheckIn("ablak.txt");
					admin.Logout();
				}
			}
		}

		[Fact]
		public void TransfersUseTheServersFtpPort()
		{
			Host.Install();
			// Binding to port 0 lets the system pick a free port. The port is read back and
			// released for the second FTP server.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			// A second FTP server on that port, whose user the one on port 21 does not know.
			Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -u masik -P masik -d " + Host.Root) { UseShellExecute = false, RedirectStandardError = true });
			try
			{
				// Tries to connect up to 50 times, 100 ms apart, until the new server accepts
				// connections.
				for (int wait = 0; wait < 50; wait++)
					try { new TcpClient("127.0.0.1", port).Close(); break; }
					catch (SocketException) { Thread.Sleep(100); }
				// Login still goes through the web host. Only the file transfers use this FTP
				// account and port.
				WebHandler wh = new WebHandler(Host.Home, "127.0.0.1", "masik", "masik", port);
				Assert.True(wh.Login("admin", "adminpass"), wh.LastError);
				try
				{
					Upload(wh, "port.txt", "másik port");
					Assert.Equal("másik port", File.ReadAllText(Host.Root + "/wwwroot/Files/port.txt"));
				}
				finally
				{
					wh.Logout();
				}
			}
			finally
			{
				// Stops the extra FTP server even when an assertion fails.
				ftp.Kill();
			}
		}

		[Fact]
		public void AdministratorManagesUsers()
		{
			WebHandler admin = Host.Login("admin", "adminpass");
			WebHandler other = Host.Login("user2", "pass2");
			try
			{
				// The user list comes back as "ok ret " followed by names separated by '|', with
				// new users at the end.
				Assert.StartsWith("ok ret admin|user2", admin.PHPGetUsers());
				// A simple user may not add users and gets TSE017.
				Assert.False(other.PHPValidate(other.PHPAddUser("x", "y", "z@example.com", Level.Developer)));
				Assert.StartsWith("TSE017", other.LastError);
				Assert.True(admin.PHPValidate(admin.PHPAddUser("ideiglenes", "jelszo", "i@example.com", Level.Developer)), admin.LastError);
				string users = admin.PHPGetUsers();
				Assert.EndsWith("|ideiglenes", users);
				// Dropping the seven-character "ok ret " prefix and splitting on '|' gives the
				// names. The last index is the new user's position, which PHPDelUser takes as
				// text. For example, "ok ret admin|user2|ideiglenes" gives 2.
				int position = users.Substring(7).Split('|').Length - 1;
				Assert.True(admin.PHPValidate(admin.PHPDelUser(position.ToString())), admin.LastError);
				Assert.DoesNotContain("ideiglenes", admin.PHPGetUsers());
			}
			finally
			{
				admin.Logout();
				other.Logout();
			}
		}

		[Fact]
		public void PollingHandsOnEachNewMessageOnce()
		{
			WebHandler admin = Host.Login("admin", "adminpass");
			WebHandler other = Host.Login("user2", "pass2");
			other.Logout();
			// The list is synchronized because the event is raised from the polling thread while
			// the test reads the list.
			ArrayList messages = ArrayList.Synchronized(new ArrayList());
			AutoResetEvent arrived = new AutoResetEvent(false);
			other.TimeToWait = 100;
			other.NewMessageEvent += delegate(string m) { messages.Add(m); arrived.Set(); };
			Assert.True(other.Login("user2", "pass2"), other.LastError);
			try
			{
				// The "&" checks that the text arrives unescaped.
				Assert.True(admin.PHPValidate(admin.PHPWriteMessage("user2", "Szia & jó munkát!")), admin.LastError);
				Assert.True(arrived.WaitOne(10000));
				// The extra second lets more polls run, so a second delivery of the same message
				// would show up.
				Thread.Sleep(1000);
				// A message arrives prefixed with the sender's name and a colon.
				Assert.Equal(new object[] { "admin: Szia & jó munkát!" }, messages.ToArray());
				// Once delivered, the message is not returned again; the reply holds no text after
				// "ok ret ".
				Assert.Equal("ok ret ", other.PHPGetMessages(false));
			}
			finally
			{
				admin.Logout();
				other.Logout();
			}
		}

		[Fact]
		public void NewTeamServSeesTheSoftwareInstalled()
		{
			Host.Install();
			NewTeamServ nts = new NewTeamServ();
			nts.txtTSName.Text = "Helyi";
			nts.txtHomelap.Text = Host.Home;
			nts.txtServer.Text = "127.0.0.1";
			nts.txtUser.Text = "teamserv";
			nts.txtPass.Text = "teamserv";
			// Checking against the installed home page disables the install button. A path with no
			// software enables it.
			Priv.Call(nts, "btnGetState_Click", null, EventArgs.Empty);
			Assert.False(((Button)Priv.Get(nts, "btnInstallSoftware")).Enabled);
			nts.txtHomelap.Text = Host.Home + "/nincs";
			Priv.Call(nts, "btnGetState_Click", null, EventArgs.Empty);
			Assert.True(((Button)Priv.Get(nts, "btnInstallSoftware")).Enabled);
			// The port cleared after the check is asked for, not read as a number.
			nts.txtPort.Text = "";
			// An incomplete form makes the install show one error message box.
			Assert.Equal(new string[] { "Hiba: A telepítéshez töltse ki a formot!" }, Host.AnswerMessageBoxes(() => Priv.Call(nts, "btnInstallSoftware_Click", null, EventArgs.Empty)));
		}
	}
}
