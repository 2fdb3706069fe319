/*
 * Unit tests that run the team-server client's forms, logger, HTML table builder and web handler
 * in-process, with no live server. They reach private fields and handlers through the Priv
 * reflection helpers. Tests that change process-wide state, such as the current directory, the
 * static save path or the shared checked-out list, restore it in finally blocks. The assembly
 * attribute turns off parallel runs so those changes cannot reach tests that would otherwise run
 * at the same time.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SelteMex.HTMLTool;
using SelteMex.Logging;
using WelteRix.TeamServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Reflection helpers shared by the test classes. A wrong member name makes GetField or
	/// GetMethod return null, so the mistake surfaces as a NullReferenceException rather than as a
	/// failed assertion.
	/// </summary>
	public static class Priv
	{
		/// <summary>
		/// Reads an instance field, public or private, found on the target's runtime type, so tests
		/// can inspect designer controls such as lbServers.
		/// </summary>
		public static object Get(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
		}

		/// <summary>
		/// Invokes a method by name on an instance, or a static method when target is itself a
		/// Type. The args are passed as given, so an event handler is called with (null,
		/// EventArgs.Empty).
		/// </summary>
		public static object Call(object target, string method, params object[] args)
		{
			// When target is a Type, that type is searched for the method, not System.RuntimeType.
			Type type = target as Type ?? target.GetType();
			try
			{
				// For a static call, Invoke gets a null instance.
				return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Invoke(target is Type ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				// Rethrowing the inner exception lets Assert.Throws see the method's own
				// exception, such as ArgumentException, instead of the reflection wrapper.
				throw e.InnerException;
			}
		}

		/// <summary>
		/// The "N" format gives 32 hex digits with no dashes, so each call gets a new, empty
		/// directory.
		/// </summary>
		public static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "tst" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}

	public class ProgramTests
	{
		[Fact]
		public void MainWindowHasItsTableColumnsAndImages()
		{
			using (TeamServManager form = new TeamServManager())
			{
				XPTable.Models.ColumnModel columns = (XPTable.Models.ColumnModel)Priv.Get(form, "FilesColumnModel");
				Assert.Equal(5, columns.Columns.Count);
				// These are lower bounds: extra images do not fail the test.
				Assert.True(form.ilStates.Images.Count >= 5);
				Assert.True(((ImageList)Priv.Get(form, "ilButtons")).Images.Count >= 8);
				Assert.Same(form.FilesTableModel, ((XPTable.Models.Table)Priv.Get(form, "table1")).TableModel);
			}
		}

		[Fact]
		public void RefreshBuildsRowsWithButtonsByFileState()
		{
			using (TeamServManager form = new TeamServManager())
			{
				// Each entry has the form "name|state". The assertions below expect the state text
				// to appear translated in cell 0 and to decide which of the buttons in cells 3 and
				// 4 are enabled.
				typeof(TeamServManager).GetField("FileNames", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form,
					new System.Collections.ArrayList(new string[] { "a.txt|Checked In", "b.txt|Checked Out(masik)", "c.txt|Checked Out(admin)" }));
				// Listing c.txt in the shared checked-out list makes the row checked out to admin
				// count as held by this client. Removing it in finally leaves the list as it was
				// for later tests.
				Global.Instance.CheckedOutFiles.Add("c.txt");
				try { form.MakeRows(null); }
				finally { Global.Instance.CheckedOutFiles.Remove("c.txt"); }
				XPTable.Models.RowCollection rows = form.FilesTableModel.Rows;
				Assert.Equal(3, rows.Count);
				// A checked-in file enables only cell 3. A file checked out to another user
				// enables neither button. A file checked out and held locally enables only cell 4.
				Assert.Equal(new object[] { "Becsekkolt", "a.txt", true, false }, new object[] { rows[0].Cells[0].Text, rows[0].Cells[1].Text, rows[0].Cells[3].Enabled, rows[0].Cells[4].Enabled });
				Assert.Equal(new object[] { "Kicsekkolt(masik)", false, false }, new object[] { rows[1].Cells[0].Text, rows[1].Cells[3].Enabled, rows[1].Cells[4].Enabled });
				Assert.Equal(new object[] { "Kicsekkolt(admin)", false, true }, new object[] { rows[2].Cells[0].Text, rows[2].Cells[3].Enabled, rows[2].Cells[4].Enabled });
			}
		}

		[Fact]
		public void ServerSavedByNewTeamServIsReadBackBySelector()
		{
			string old = Environment.CurrentDirectory;
			// The test runs in a fresh directory with its own TeamServers folder, so the entry
			// saved here is the only one the selector can list.
			Environment.CurrentDirectory = Priv.TempDir();
			try
			{
				Directory.CreateDirectory("TeamServers");
				NewTeamServ nts = new NewTeamServ();
				nts.txtTSName.Text = "Proba";
				nts.txtHomelap.Text = "http://127.0.0.1:8080";
				nts.txtServer.Text = "127.0.0.1";
				nts.txtUser.Text = "ftpuser";
				nts.txtPass.Text = "ftppass";
				nts.txtPort.Text = "21";
				// Calling the private click handler saves the typed fields without showing the
				// form.
				Priv.Call(nts, "btnSave_Click", null, EventArgs.Empty);
				Assert.Equal("Proba", nts.TSName);

				ServerSelector ss = new ServerSelector();
				ListBox list = (ListBox)Priv.Get(ss, "lbServers");
				Assert.Equal(new object[] { "Proba" }, new System.Collections.ArrayList(list.Items).ToArray());
				list.SelectedIndex = 0;
				// Connect, with the first entry selected, loads that entry into the public fields.
				// The port text "21" comes back as the int 21.
				Priv.Call(ss, "btnConnect_Click", null, EventArgs.Empty);
				Assert.Equal(DialogResult.OK, ss.DialogResult);
				Assert.Equal("http://127.0.0.1:8080", ss.serverpath);
				Assert.Equal("127.0.0.1", ss.server);
				Assert.Equal("ftpuser", ss.user);
				Assert.Equal("ftppass", ss.pass);
				Assert.Equal(21, ss.port);
			}
			finally
			{
				Environment.CurrentDirectory = old;
			}
		}

		[Fact]
		public void TextLogHoldsSeparatorsAndTypedMessages()
		{
			string file = Path.Combine(Priv.TempDir(), "app");
			// A logger that stores to a file adds ".log" to the given base name.
			Logger log = new Logger(eLoggerMsgStore.file, file);
			Assert.EndsWith(".log", log.LogFileName);
			log.OpenLog();
			log.WriteWarning(42, "vigyázat");
			// With info messages disabled, WriteInfo writes nothing, so "rejtett" must not appear
			// in the file.
			log.bEnableInfo = false;
			log.WriteInfo("rejtett");
			log.CloseLog();
			string text = File.ReadAllText(log.LogFileName);
			// Opening and closing the log write the ">>>> " and "<<<< " markers. The warning code
			// 42 appears zero-padded to seven digits.
			Assert.Contains(">>>> ", text);
			Assert.Contains("0000042, ", text);
			Assert.Contains("\tWarning\t[vigyázat]", text);
			Assert.DoesNotContain("rejtett", text);
			Assert.Contains("<<<< ", text);
		}

		[Fact]
		public void HtmlLogInlinesStylesheetAndWritesOneTable()
		{
			string dir = Priv.TempDir();
			string css = Path.Combine(dir, "LoggerStyle.css");
			File.WriteAllText(css, ".Error { color: red; }");
			// This constructor writes HTML, and the stylesheet's text is copied into a style
			// element at the top of the log.
			Logger log = new Logger(Path.Combine(dir, "log"), css);
			log.OpenLog();
			// A second OpenLog must not start another table; the count below expects exactly one
			// "<TABLE".
			log.OpenLog();
			log.WriteError("hiba");
			log.CloseLog();
			string html = File.ReadAllText(Path.Combine(dir, "log.html"));
			Assert.StartsWith("<style>.Error { color: red; }</style>", html);
			// Splitting on "<TABLE" gives one more piece than there are occurrences, so the piece
			// count minus one is the occurrence count.
			Assert.Equal(1, html.Split(new string[] { "<TABLE" }, StringSplitOptions.None).Length - 1);
			Assert.Contains("<TD class='ErrorT'>[hiba]</TD>", html);
			Assert.Contains("</TABLE>", html);

			// A bare name given later stays relative: the file goes to the current directory.
			string old = Environment.CurrentDirectory;
			Environment.CurrentDirectory = dir;
			try
			{
				// WriteError works after a rename without a new OpenLog and reports success by
				// returning true. The ".html" extension is added to the new name.
				log.LogFileName = "masodik";
				Assert.True(log.WriteError("újra"));
			}
			finally
			{
				Environment.CurrentDirectory = old;
			}
			Assert.Contains("[újra]", File.ReadAllText(Path.Combine(dir, "masodik.html")));
		}

		[Fact]
		public void GenerateTableRendersCaptionsAndValues()
		{
			DataTable data = new DataTable();
			data.Columns.Add("Név");
			// Because Kor is typed int, the DBNull in the second row renders as an empty cell.
			data.Columns.Add("Kor", typeof(int));
			data.Rows.Add("Anna", 30);
			data.Rows.Add("Béla <b>", DBNull.Value);
			// The arguments are border width, cell spacing, caption class and cell class, as the
			// expected markup shows.
			string html = HTML.GenerateTable(1, 0, "cap", "cell", data);
			// Non-ASCII letters become numeric entities (é as &#233;), angle brackets become &lt;
			// and &gt;, and every tag is followed by a newline.
			Assert.Equal("<TABLE border='1' cellspacing='0'>\n<TR>\n<TD class='cap'>Név</TD>\n<TD class='cap'>Kor</TD>\n</TR>\n"
				+ "<TR>\n<TD class='cell'>Anna</TD>\n<TD class='cell'>30</TD>\n</TR>\n"
				+ "<TR>\n<TD class='cell'>B&#233;la &lt;b&gt;</TD>\n<TD class='cell'></TD>\n</TR>\n</TABLE>\n", html);
			// A null table gives output that begins with the generic error markup.
			Assert.StartsWith(HTML.GenerateError(), HTML.GenerateTable(1, 0, "cap", "cell", null));
		}

		[Fact]
		public void LocalPathStaysInsideTheCheckOutFolder()
		{
			string old = TeamServManager.SavePath;
			// SavePath is static, so it is saved and restored. It ends with a separator so that a
			// plain file name can be appended to it.
			TeamServManager.SavePath = Priv.TempDir() + Path.DirectorySeparatorChar;
			try
			{
				Assert.Equal(TeamServManager.SavePath + "a.txt", Priv.Call(typeof(TeamServManager), "GetLocalPath", "a.txt"));
				// Parent steps are rejected with ArgumentException, even "x/../a.txt", which would
				// resolve back inside the folder. Absolute paths and the empty name are rejected
				// too.
				Assert.Throws<ArgumentException>(() => Priv.Call(typeof(TeamServManager), "GetLocalPath", "../a.txt"));
				Assert.Throws<ArgumentException>(() => Priv.Call(typeof(TeamServManager), "GetLocalPath", "x/../a.txt"));
				Assert.Throws<ArgumentException>(() => Priv.Call(typeof(TeamServManager), "GetLocalPath", "/etc/passwd"));
				Assert.Throws<ArgumentException>(() => Priv.Call(typeof(TeamServManager), "GetLocalPath", ""));
			}
			finally
			{
				TeamServManager.SavePath = old;
			}
		}

		[Fact]
		public void ServerErrorCodesBecomeMessages()
		{
			// With empty addresses, no request can reach a server, so only reply parsing and the
			// failure paths run.
			WebHandler wh = new WebHandler("", "", "", "", 21);
			Assert.True(wh.PHPValidate("ok ret 5"));
			// An "err[code]" reply fails validation and sets LastError to the code, a colon and
			// the code's message.
			Assert.False(wh.PHPValidate("err[TSE006]"));
			Assert.Equal("TSE006: " + wh.PHPErrCodeToMsg("TSE006"), wh.LastError);
			// A code with no known message gets a generic text.
			Assert.StartsWith("Ismeretlen hibakód", wh.PHPErrCodeToMsg("TSE999"));
			// A request that fails is a failed login with the request's own error.
			Assert.False(wh.Login("admin", "adminpass"));
			Assert.DoesNotContain("TSE", wh.LastError);
			// Logout without a session returns false.
			Assert.False(wh.Logout());
		}
	}
}
