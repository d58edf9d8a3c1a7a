using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;



namespace HostShell
{
	public class Form1 : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button EditButton;
		private System.Windows.Forms.Button KillHostsButton;
		private System.Windows.Forms.Button ActivateButton;
		private System.Windows.Forms.Button ClearButton;
		/// <summary>
		/// Shown only while HOSTS. exists; ZZZ_exists does the same for HOSTS.ZZZ.
		/// </summary>
		private System.Windows.Forms.Label H_exists;
		private System.Windows.Forms.Label ZZZ_exists;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Button ExploreButton;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label mFiledate;
		/// <summary>
		/// Enabled in InitializeComponent, so ticks begin once the message loop runs; each tick
		/// calls Status.
		/// </summary>
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label mSitesBlocked;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		public Form1()
		{

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.label1 = new System.Windows.Forms.Label();
			this.EditButton = new System.Windows.Forms.Button();
			this.KillHostsButton = new System.Windows.Forms.Button();
			this.ActivateButton = new System.Windows.Forms.Button();
			this.ClearButton = new System.Windows.Forms.Button();
			this.H_exists = new System.Windows.Forms.Label();
			this.ZZZ_exists = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.ExploreButton = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.mFiledate = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.mSitesBlocked = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Font = new System.Drawing.Font("Impact", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(214, 37);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(202, 50);
			this.label1.TabIndex = 0;
			this.label1.Text = "HOST SHELL";
			// 
			// EditButton
			// 
			this.EditButton.Location = new System.Drawing.Point(88, 151);
			this.EditButton.Margin = new System.Windows.Forms.Padding(4);
			this.EditButton.Name = "EditButton";
			this.EditButton.Size = new System.Drawing.Size(109, 55);
			this.EditButton.TabIndex = 1;
			this.EditButton.Text = "Edit Hosts File";
			this.EditButton.UseVisualStyleBackColor = true;
			this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
			// 
			// KillHostsButton
			// 
			this.KillHostsButton.Location = new System.Drawing.Point(434, 151);
			this.KillHostsButton.Margin = new System.Windows.Forms.Padding(4);
			this.KillHostsButton.Name = "KillHostsButton";
			this.KillHostsButton.Size = new System.Drawing.Size(109, 55);
			this.KillHostsButton.TabIndex = 2;
			this.KillHostsButton.Text = "Rename to\r\nHOSTS.ZZZ";
			this.KillHostsButton.UseVisualStyleBackColor = true;
			this.KillHostsButton.Click += new System.EventHandler(this.KillHostsButton_Click);
			// 
			// ActivateButton
			// 
			this.ActivateButton.Location = new System.Drawing.Point(438, 260);
			this.ActivateButton.Margin = new System.Windows.Forms.Padding(4);
			this.ActivateButton.Name = "ActivateButton";
			this.ActivateButton.Size = new System.Drawing.Size(109, 55);
			this.ActivateButton.TabIndex = 3;
			this.ActivateButton.Text = "Rename to\r\nHOSTS.";
			this.ActivateButton.UseVisualStyleBackColor = true;
			this.ActivateButton.Click += new System.EventHandler(this.ActivateButton_Click);
			// 
			// ClearButton
			// 
			this.ClearButton.Location = new System.Drawing.Point(84, 260);
			this.ClearButton.Margin = new System.Windows.Forms.Padding(4);
			this.ClearButton.Name = "ClearButton";
			this.ClearButton.Size = new System.Drawing.Size(109, 55);
			this.ClearButton.TabIndex = 4;
			this.ClearButton.Text = "Clear DNS Cache";
			this.ClearButton.UseVisualStyleBackColor = true;
			this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
			// 
			// H_exists
			// 
			this.H_exists.AutoSize = true;
			this.H_exists.BackColor = System.Drawing.Color.Black;
			this.H_exists.Font = new System.Drawing.Font("Impact", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.H_exists.ForeColor = System.Drawing.Color.LimeGreen;
			this.H_exists.Location = new System.Drawing.Point(13, 42);
			this.H_exists.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.H_exists.Name = "H_exists";
			this.H_exists.Size = new System.Drawing.Size(114, 42);
			this.H_exists.TabIndex = 5;
			this.H_exists.Text = "HOSTS.";
			// 
			// ZZZ_exists
			// 
			this.ZZZ_exists.AutoSize = true;
			this.ZZZ_exists.BackColor = System.Drawing.Color.Black;
			this.ZZZ_exists.Font = new System.Drawing.Font("Impact", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ZZZ_exists.ForeColor = System.Drawing.Color.Red;
			this.ZZZ_exists.Location = new System.Drawing.Point(484, 42);
			this.ZZZ_exists.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.ZZZ_exists.Name = "ZZZ_exists";
			this.ZZZ_exists.Size = new System.Drawing.Size(141, 42);
			this.ZZZ_exists.TabIndex = 6;
			this.ZZZ_exists.Text = "Hosts.ZZZ";
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(175, 339);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(281, 17);
			this.linkLabel1.TabIndex = 8;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.mvps.org/winhelp2002/hosts.htm";
			this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
			// 
			// ExploreButton
			// 
			this.ExploreButton.Location = new System.Drawing.Point(261, 151);
			this.ExploreButton.Margin = new System.Windows.Forms.Padding(4);
			this.ExploreButton.Name = "ExploreButton";
			this.ExploreButton.Size = new System.Drawing.Size(109, 55);
			this.ExploreButton.TabIndex = 9;
			this.ExploreButton.Text = "Explore";
			this.ExploreButton.UseVisualStyleBackColor = true;
			this.ExploreButton.Click += new System.EventHandler(this.ExploreButton_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.LightSkyBlue;
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(278, 261);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(74, 54);
			this.button1.TabIndex = 10;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(354, 298);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(31, 17);
			this.label2.TabIndex = 11;
			this.label2.Text = "Info";
			// 
			// mFiledate
			// 
			this.mFiledate.AutoSize = true;
			this.mFiledate.Location = new System.Drawing.Point(11, 93);
			this.mFiledate.Name = "mFiledate";
			this.mFiledate.Size = new System.Drawing.Size(66, 17);
			this.mFiledate.TabIndex = 12;
			this.mFiledate.Text = "File Stats";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 3000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// mSitesBlocked
			// 
			this.mSitesBlocked.AutoSize = true;
			this.mSitesBlocked.Location = new System.Drawing.Point(12, 110);
			this.mSitesBlocked.Name = "mSitesBlocked";
			this.mSitesBlocked.Size = new System.Drawing.Size(93, 17);
			this.mSitesBlocked.TabIndex = 13;
			this.mSitesBlocked.Text = "Sites Blocked";
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.ClientSize = new System.Drawing.Size(630, 368);
			this.Controls.Add(this.mSitesBlocked);
			this.Controls.Add(this.mFiledate);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.ExploreButton);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.ZZZ_exists);
			this.Controls.Add(this.H_exists);
			this.Controls.Add(this.ClearButton);
			this.Controls.Add(this.ActivateButton);
			this.Controls.Add(this.KillHostsButton);
			this.Controls.Add(this.EditButton);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "HostShell ver. 1.01 B.Elrotra";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		/// <summary>
		/// Notepad gets the bare name "HOSTS." with the working directory set to the etc folder, so
		/// the name resolves there. WaitForExit blocks the UI thread, so timer refreshes stall
		/// until Notepad closes.
		/// </summary>
		private void EditButton_Click(object sender, EventArgs e)
		{
			Process p = null;

			if (false == File.Exists( System.Environment.SystemDirectory + @"\drivers\etc\HOSTS." ))
			{
				MessageBox.Show("Can't find HOSTS.", "Abort");
			}
			else
			{
				p = new Process();
				p.StartInfo.WorkingDirectory = System.Environment.SystemDirectory + @"\drivers\etc";
				p.StartInfo.FileName = "notepad.exe";
				p.StartInfo.Arguments = "HOSTS.";

				Enabled = false; // Disable this form so we don't get tangled up.
				try
				{
					p.Start();
					p.WaitForExit();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Application Launch Error");
				}
				// Runs even when the launch throws, so the form is never left disabled.
				Enabled = true;
				this.Activate();

				Status();
			}

		}


		/// <summary>
		/// HOSTS.ZZZ must be absent because File.Move throws when the destination exists. HOSTS.
		/// must be present as the source. A failed move, such as one without write rights to the
		/// folder, shows a message, and Status still runs.
		/// </summary>
		private void KillHostsButton_Click(object sender, EventArgs e)
		{
			Exception klaxon = null;

			if (true == File.Exists( System.Environment.SystemDirectory + @"\drivers\etc\HOSTS.ZZZ" ))
			{
				// DEAD.
				MessageBox.Show("ZZZ already exists.", "Abort");
			}
			else if ( false == File.Exists( System.Environment.SystemDirectory + 
													@"\drivers\etc\HOSTS.")) // Not alive!
			{
			   // DEAD.
				MessageBox.Show("Can't find HOSTS.", "Abort");
			}
			else
			{
				try
				{
					File.Move(	System.Environment.SystemDirectory + @"\drivers\etc\HOSTS.", 
								System.Environment.SystemDirectory + @"\drivers\etc\HOSTS.ZZZ" );
				}
				catch ( Exception ex)
				{
					klaxon = ex;
					MessageBox.Show(klaxon.Message, "Rename Error");
				}

				Status();
			}
		}


		/// <summary>
		/// Mirror of KillHostsButton_Click: it requires HOSTS. absent and HOSTS.ZZZ present before
		/// moving HOSTS.ZZZ back.
		/// </summary>
		private void ActivateButton_Click(object sender, EventArgs e)
		{
			Exception klaxon = null;

			if (true == File.Exists( System.Environment.SystemDirectory +
													@"\drivers\etc\HOSTS.") )// Already ALIVE!
			{
				// ALIVE.
				MessageBox.Show("HOSTS. already exists.", "Abort");
			}
			else if (false == File.Exists( System.Environment.SystemDirectory + 
														@"\drivers\etc\HOSTS.ZZZ"))


			{
				// DEAD.
				MessageBox.Show("Can't find HOSTS.ZZZ", "Abort");
			}
			else
			{
				try
				{
					File.Move(	System.Environment.SystemDirectory + @"\drivers\etc\HOSTS.ZZZ", 
								System.Environment.SystemDirectory + @"\drivers\etc\HOSTS." );
				}
				catch ( Exception ex)
				{
					klaxon = ex;
					MessageBox.Show(klaxon.Message, "Rename Error");
				}
				
				Status();
			}
		}


		/// <summary>
		/// Both names are checked independently, so both labels can show at once if both files
		/// exist.
		/// </summary>
		private void Status()
		{
			// Status:  This routine, called numerous times, is the
			// heart the of the program.

			if (true == File.Exists(System.Environment.SystemDirectory + @"\drivers\etc\HOSTS."))
			{
				H_exists.Visible = true;
				DateTime lastWrite = File.GetLastWriteTime(	
					System.Environment.SystemDirectory + @"\drivers\etc\HOSTS.");
				
				mFiledate.Text = lastWrite.ToShortDateString() + "  " + lastWrite.ToShortTimeString();
				// Blocked_count rereads the whole file, so this happens on every timer tick while
				// HOSTS. exists.
				mSitesBlocked.Text = String.Format("Sites Blocked:{0}", Blocked_count());
			}
			else
			{
				H_exists.Visible = false;
				// Setting null leaves the label empty when HOSTS. is missing.
				mFiledate.Text = null;
				mSitesBlocked.Text = null;
			}   

			if(true == File.Exists(System.Environment.SystemDirectory + @"\drivers\etc\HOSTS.ZZZ"))
			{
				ZZZ_exists.Visible = true;
			}
			else
			{
				ZZZ_exists.Visible = false;
			}
		}


		/// <summary>
		/// Runs ipconfig /flushdns, waits for it with the form disabled, then shows what it
		/// printed.
		/// </summary>
		private void ClearButton_Click(object sender, EventArgs e)
		{
			Process p = null;
			Exception klaxon = null;

			p = new Process();
			
			p.StartInfo.RedirectStandardOutput = true;
			p.StartInfo.FileName = "ipconfig.exe";
			p.StartInfo.Arguments = "/flushdns";
			// Output redirection only works when the process starts without the shell.
			p.StartInfo.UseShellExecute = false; // So the std out redirect works.

			Enabled = false;
			try
			{
				p.Start();
				p.WaitForExit();
			}
			catch (Exception ex)
			{
				klaxon = ex;
				MessageBox.Show(klaxon.Message, "Application Launch Error");
			}
			Enabled = true;
			this.Activate();

			// ReadToEnd runs only after the process exits, so the message holds the complete
			// output.
			MessageBox.Show(p.StandardOutput.ReadToEnd(), "Result");

		}


		private void button1_Click(object sender, EventArgs e)
		{
			MessageBox.Show(

				"Host Shell\tversion 1.01 by B.Elrotra\t1/18/2011\n"+
				"\n"+
				"Object: To provide extra user features for the HOSTS file obtained from \n"+
				"       http://www.mvps.org/winhelp2002/hosts.htm\n" +
				"\n"+
				"The HOSTS file is part of the Internet software on all computers, but the "+
				"standard file provides no extra protection. From Wikipedia: "+
				"Specially crafted entries in the hosts file may be used to block online "+ 
				"advertising, or the domains of known malicious resources and servers that "+
				"contain spyware, adware, and other malware.\n"+
				"\n"+
				"The above web site has a system that blocks approximately 20,000 bad web sites. It blocks "+
				"parasites, hijackers and unwanted Adware/Spyware programs. It makes browsing the Internet "+
				"a more secure activity with less risk of viruses and malware infections. It is used in "+
				"conjunction with other anti-virus, etc. programs to make your computer bullet-proof. \n"+
				"\n"+
				"Occasionally, one of the black-listed sites is needed by the user. For example, many shopping "+
				"networks are bad but there are a few good ones. A case in point was a user who wanted to "+
				"download a particular discount coupon and was blocked. This HOSTSHELL provides a means "+
				"of editing the database or renaming the database to effectively disable the security that "+ 
				"it provides. Rename back to the original afterward. (Note: Clear the DNS cache after making changes.)\n" +
				"\n"+
				"Additional: Sophisticated malware/virus programs may try to change your Hosts file. This utility "+
				"displays the modification date of the Hosts file every 3 seconds to help you combat this issue. \n"+

				"\n"+

				"Installation: Go to the reference web site and follow instructions to download and install. "+
				" Thereafter, use this application to modify and control. \n"
				, "INFORMATION");
		}


		/// <summary>
		/// The address goes to the shell, which opens it in the default browser.
		/// </summary>
		private void linkLabel1_Click(object sender, EventArgs e)
		{
			// Open the web page:
			Process.Start("http://www.mvps.org/winhelp2002/hosts.htm");
		}

		private void ExploreButton_Click(object sender, EventArgs e)
		{
			// Passing a folder path to Process.Start lets the shell open it in a file window.
			Process.Start(System.Environment.SystemDirectory + @"\drivers\etc");
		}


		private void timer1_Tick(object sender, EventArgs e)
		{
			Status();
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			Status(); // One time for starters.
		}

		private int Blocked_count()
		{
			int n; // Where are we now?
			int i, count = 0;
			StreamReader stream = null;
			string s = null;

			if (true == File.Exists(	System.Environment.SystemDirectory + 
										@"\drivers\etc\HOSTS."))
			{
				stream = File.OpenText(	System.Environment.SystemDirectory + 
										@"\drivers\etc\HOSTS.");
				s = stream.ReadToEnd();
				stream.Close();

				// Start at the top.
				n = 0;
				i = 0;
				while(true)
				{
					n = s.IndexOf("127.0.0.1 ", n); // Find the term.

					if ( n < 0 )
					{
						break; // Out of the while loop.
					}

					count = ++i;
					// Moving one character past the match start makes the next IndexOf find the
					// following occurrence instead of the same one.
					n++; // Start there for next phase.
				}

				return count;
			}

			return 0;
		}
	}
}
