/*
 * Runs a real Form1 against hosts files it writes in /drivers/etc, clicks the form's buttons and
 * checks the labels, the files and any message box each click raises. The constructor and Dispose
 * delete both files, so every test begins with neither one present. Click captures a box by
 * polling from a Windows Forms timer while the button's handler is still running. Show must be
 * called before Label or Click, since both read the form field.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;



namespace HostShell.Tests
{
	// Drives a shown Form1 through its real buttons. The hosts files live in
	// /drivers/etc, where the form finds them under Mono with MONO_IOMAP=all.
	public class Form1Tests : IDisposable
	{
		const string Hosts = "/drivers/etc/HOSTS.";
		const string Zzz = "/drivers/etc/HOSTS.ZZZ";
		/// <summary>
		/// Three lines, so a form that loads this text should report Sites Blocked:3.
		/// </summary>
		const string Entries = "127.0.0.1 localhost\n127.0.0.1 ads.example.com\n127.0.0.1 bad.example.net\n";

		private Form1 form;


		public Form1Tests()
		{
			// File.Delete ignores a missing file but throws if the folder is missing, so the
			// folder is created first.
			Directory.CreateDirectory("/drivers/etc");
			File.Delete(Hosts);
			File.Delete(Zzz);
		}


		public void Dispose()
		{
			if (form != null)
			{
				form.Dispose();
			}
			File.Delete(Hosts);
			File.Delete(Zzz);
		}


		private void Show()
		{
			form = new Form1();
			form.Show();
		}


		private Control Label(string name)
		{
			return form.Controls[name];
		}


		// Clicks a button; returns the caption and message of the box it shows, or null.
		private string[] Click(string button)
		{
			string[] box = null;
			// A Windows Forms timer is used because a modal box runs its own message loop inside
			// PerformClick, and ticks from that loop still reach this handler.
			System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();

			watch.Interval = 100;
			watch.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f != form)
					{
						// Takes the first open form other than the test's own, and reads its
						// caption and the private msgbox_text field by reflection. Closing it lets
						// PerformClick return.
						box = new string[] { f.Text, (string)f.GetType().GetField("msgbox_text",
							BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f) };
						f.Close();
						return;
					}
				}
			};
			watch.Start();
			((Button)form.Controls[button]).PerformClick();
			watch.Dispose();
			// Stays null when the click raised no box before returning.
			return box;
		}


		[Fact]
		public void Status_ShowsHostsDateAndCount_OrClearsThem()
		{
			File.WriteAllText(Hosts, Entries);
			DateTime lastWrite = File.GetLastWriteTime(Hosts);
			Show();

			Assert.True(Label("H_exists").Visible);
			Assert.False(Label("ZZZ_exists").Visible);
			// Date and time are joined by two spaces.
			Assert.Equal(lastWrite.ToShortDateString() + "  " + lastWrite.ToShortTimeString(), Label("mFiledate").Text);
			Assert.Equal("Sites Blocked:3", Label("mSitesBlocked").Text);

			form.Dispose();
			File.Delete(Hosts);
			Show();

			Assert.False(Label("H_exists").Visible);
			Assert.False(Label("ZZZ_exists").Visible);
			Assert.Equal("", Label("mFiledate").Text);
			Assert.Equal("", Label("mSitesBlocked").Text);
		}


		[Fact]
		public void EditHostsFile_OpensTheEditorAndRefreshes_OrCantFindHosts()
		{
			Show();
			// The printf appends one entry to whatever path is placed after it. The test expects
			// the form to run this as the editor on HOSTS., which is why the count afterwards is 4
			// rather than 3.
			Environment.SetEnvironmentVariable("VISUAL", "printf '127.0.0.1 new.example.org\\n' >>");
			try
			{
				Assert.Equal(new string[] { "Abort", "Can't find HOSTS." }, Click("EditButton"));
				Assert.False(File.Exists(Hosts)); // No editor started.

				File.WriteAllText(Hosts, Entries);
				Assert.Null(Click("EditButton"));
			}
			finally
			{
				// Cleared in finally so a failed assertion cannot leave the fake editor set for
				// other tests.
				Environment.SetEnvironmentVariable("VISUAL", null);
			}

			Assert.True(Label("H_exists").Visible);
			Assert.Equal("Sites Blocked:4", Label("mSitesBlocked").Text);
		}


		[Fact]
		public void ClearDnsCache_ShowsWhatIpconfigPrinted()
		{
			// Runs ipconfig /flushdns itself to learn the exact text, then expects the form's box
			// to show that same text.
			Process ipconfig = new Process();
			ipconfig.StartInfo.FileName = "ipconfig.exe";
			ipconfig.StartInfo.Arguments = "/flushdns";
			ipconfig.StartInfo.UseShellExecute = false;
			ipconfig.StartInfo.RedirectStandardOutput = true;
			ipconfig.Start();
			string printed = ipconfig.StandardOutput.ReadToEnd();
			ipconfig.WaitForExit();
			Show();

			Assert.Equal(new string[] { "Result", printed }, Click("ClearButton"));
		}


		[Fact]
		public void RenameToZzz_DisablesHosts_OrAborts()
		{
			Show();
			Assert.Equal(new string[] { "Abort", "Can't find HOSTS." }, Click("KillHostsButton"));

			File.WriteAllText(Hosts, Entries);
			File.WriteAllText(Zzz, "");
			// With both files present the rename is refused, and HOSTS. must be left in place.
			Assert.Equal(new string[] { "Abort", "ZZZ already exists." }, Click("KillHostsButton"));
			Assert.True(File.Exists(Hosts));

			File.Delete(Zzz);
			Assert.Null(Click("KillHostsButton"));
			Assert.False(File.Exists(Hosts));
			Assert.Equal(Entries, File.ReadAllText(Zzz));
			Assert.False(Label("H_exists").Visible);
			Assert.True(Label("ZZZ_exists").Visible);
			Assert.Equal("", Label("mFiledate").Text);
			Assert.Equal("", Label("mSitesBlocked").Text);
		}


		[Fact]
		public void RenameToHosts_EnablesHosts_OrAborts()
		{
			Show();
			Assert.Equal(new string[] { "Abort", "Can't find HOSTS.ZZZ" }, Click("ActivateButton"));

			File.WriteAllText(Hosts, "");
			File.WriteAllText(Zzz, Entries);
			Assert.Equal(new string[] { "Abort", "HOSTS. already exists." }, Click("ActivateButton"));
			Assert.True(File.Exists(Zzz));

			File.Delete(Hosts);
			Assert.Null(Click("ActivateButton"));
			Assert.False(File.Exists(Zzz));
			Assert.True(Label("H_exists").Visible);
			Assert.False(Label("ZZZ_exists").Visible);
			Assert.Equal("Sites Blocked:3", Label("mSitesBlocked").Text);
		}


		[Fact]
		public void Timer_ShowsAHostsFileWrittenAfterTheFormOpened()
		{
			Show();
			Assert.False(Label("H_exists").Visible);

			File.WriteAllText(Hosts, Entries);
			// Waits up to six seconds. DoEvents pumps messages so the form's own timer can tick
			// and refill the labels, and the loop stops once the count appears.
			DateTime until = DateTime.Now.AddSeconds(6);
			while (Label("mSitesBlocked").Text == "" && DateTime.Now < until)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}

			Assert.True(Label("H_exists").Visible);
			Assert.Equal("Sites Blocked:3", Label("mSitesBlocked").Text);
		}


		[Fact]
		public void Info_ShowsTheDescription()
		{
			Show();
			string[] box = Click("button1");

			Assert.Equal("INFORMATION", box[0]);
			// Only the start of the message is checked.
			Assert.StartsWith("Host Shell\tversion 1.01 by B.Elrotra", box[1]);
		}
	}
}
