/*
 * Runs the main window of a VPN client: it lists saved connection files from the config folder,
 * fetches a tunnel config from the selected firewall's HTTPS API using the typed credentials, and
 * starts one of three tunnel kinds as a hidden process. init_conn_start checks the input and posts
 * the username with an MD5 hex of the password. It saves the returned config under the etc folder,
 * calls the start method for the type, waits, and then pings the gateway parsed from that config.
 * The fields g_type, g_gw, g_ip and g_status carry state from that path to init_conn_stop, the
 * tools form and the tray handlers. init_conn_stop chooses the stop method by g_type, which
 * deletes the written files and ends the tunnel, and then resets the controls.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace GUI
{
	public class form_main : Form
	{
		private System.ComponentModel.IContainer components = null;
		private PictureBox pictureBox1;
		private Label label1;
		private ComboBox cbox_list;
		private Label label2;
		private Label label3;
		private TextBox txt_username;
		private TextBox txt_password;
		private Button btn_connect;
		private Button btn_disconnect;
		private PictureBox pic_menu;
		private Panel pnl_menu;
		private Label lbl_conn_del;
		private Label lbl_conn_edit;
		private Label lbl_conn_add;
		private Label label4;
		private Label label5;
		private Label lbl_status;
		private NotifyIcon notify;
		private Label lbl_type;
		private Label lbl_connection;
		private ContextMenuStrip tray_right_click_menu;
		private ToolStripMenuItem showToolStripMenuItem;
		private ToolStripMenuItem exitToolStripMenuItem;
		private Button btn_tools;

		Form fc = new form_conn();
		/// <summary>
		/// Name of the connection last picked in init_conn_start; it is shown in the
		/// gateway-failure message.
		/// </summary>
		private string g_item = "";
		/// <summary>
		/// Tunnel address read from the "# ipaddr" line of the fetched config; it is handed to the
		/// tools form.
		/// </summary>
		private string g_ip = "";
		/// <summary>
		/// Gateway read from the "# gateway" line of the fetched config; init_check_gw pings it and
		/// the tools form receives it.
		/// </summary>
		private string g_gw = "";
		/// <summary>
		/// Tunnel kind ("qstp", "ssl" or "pptp") that init_conn_stop dispatches on. Nothing here
		/// resets it, so later stops run the same stop method again.
		/// </summary>
		private string g_type = "";
		private int g_bg_info = 0;
		/// <summary>
		/// 1 while a tunnel is considered up, otherwise 0. Start methods set it, init_check_gw
		/// overrides it, and stop methods clear it.
		/// </summary>
		private int g_status = 0;

		/// <summary>
		/// Ends in a backslash, so init_conn_start can append the connection name and ".conf"
		/// directly.
		/// </summary>
		internal static string config = os_path(@"c:\program files\zenvotia\vpn\config\");

		// md5 function
		public static string md5(string input)
		{
			// Produces the lowercase hex of the MD5 of the UTF-8 bytes. The 16 hash bytes become
			// 32 characters, two per byte through "x2". Every input, including an empty one,
			// yields 32 characters.
			MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
			byte[] bs = System.Text.Encoding.UTF8.GetBytes(input);
			bs = x.ComputeHash(bs);
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			foreach (byte b in bs)
			{
				s.Append(b.ToString("x2"));
			}
			return s.ToString();
		}

		// windows path as this system writes it
		public static string os_path(string path)
		{
			// Swaps backslashes for the platform separator. On Windows the separator is already a
			// backslash, so the path comes back unchanged.
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}

		// form close event
		private void form_closed(object sender, FormClosedEventArgs e)
		{
			// Ends any running tunnel first. Disposing notify takes the tray icon down before the
			// process exits.
			init_conn_stop();
			notify.Dispose();
			Application.Exit();
		}

		// form closing event
		private void form_closing(object sender, FormClosingEventArgs e)
		{
			// Application.Exit closes open forms with this reason. Returning here stops
			// init_conn_stop from running again once an exit is already under way.
			if (e.CloseReason == CloseReason.ApplicationExitCall)
				return;

			init_conn_stop();
			Application.Exit();
		}

		public form_main()
		{
			InitializeComponent();
			// Fills the connection list from disk right after the controls exist, replacing the
			// designer's sample items.
			db_reload();
		}

		private void form_main_SizeChanged(Object sender, EventArgs e)
		{
			// A minimized window leaves the taskbar, so it can be reached only through the tray
			// icon's double-click or its Show menu item.
			if (WindowState == FormWindowState.Minimized)
				ShowInTaskbar = false;
		}

		private void notify_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			WindowState = FormWindowState.Normal;
			ShowInTaskbar = true;
		}

		// load db
		public void db_reload()
		{
			// Each file in the config folder becomes one entry, named without its extension; for
			// example, "office.conf" is listed as "office". The credential boxes are cleared
			// because the selection no longer matches them.
			cbox_list.Items.Clear();

			string[] filePaths = Directory.GetFiles(config);

			foreach (string filePath in filePaths)
			{
				cbox_list.Items.Add(Path.GetFileNameWithoutExtension(filePath));
			}

			txt_username.Text = "";
			txt_password.Text = "";
		}

		// fil db
		public void db_load()
		{
			// Expects an item to be selected whenever the list is non-empty, since SelectedItem is
			// read without a check. The username box ends up showing the file's username only if a
			// "prompt=1" line appears; otherwise it is blank.
			if (cbox_list.Items.Count != 0)
			{
				string selected = cbox_list.SelectedItem.ToString();

				string file_name = os_path(config + "\\" + selected + ".conf");

				string[] str;
				string line = "";
				string username = "";
				int prompt = 0;

				StreamReader fr = File.OpenText(file_name);
				while ((line = fr.ReadLine()) != null)
				{
					if (line.StartsWith("username=") == true)
					{
						// Takes the text between the first and second '='. For example,
						// "username=bob" gives "bob", and "username=a=b" gives "a".
						str = line.Split('=');
						username = str[1];
					}

					if (line.StartsWith("prompt=") == true)
					{
						str = line.Split('=');
						// Int32.Parse throws on a non-numeric value, so a malformed prompt line
						// aborts loading.
						prompt = Int32.Parse(str[1]);
					}

					if (prompt == 1)
					{
						txt_username.Text = username;
					}
					else
					{
						txt_username.Text = "";
					}
				}
				txt_password.Text = "";
				fr.Close();
			}
		}

		// show menu
		private void menu_click(object sender, EventArgs e)
		{
			if (pnl_menu.Visible == true)
			{
				pnl_menu.Visible = false;
			}
			else
			{
				pnl_menu.Visible = true;
			}
		}

		// combo box index changed
		private void cbox_list_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selection = cbox_list.SelectedIndex;

			// Edit and delete need a selection, and their click handlers read SelectedItem without
			// checking it.
			if (selection == -1)
			{
				lbl_conn_edit.Enabled = false;
				lbl_conn_del.Enabled = false;
			}
			else
			{
				lbl_conn_edit.Enabled = true;
				lbl_conn_del.Enabled = true;
			}

			db_load();
		}

		// start connection
		private void init_conn_start()
		{
			// Checks run in order: username, then password, then selection. Only the first failing
			// check is reported.
			if (txt_username.Text == "")
			{
				MessageBox.Show("Username cant be null !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (txt_password.Text == "")
			{
				MessageBox.Show("Password cant be null !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (cbox_list.SelectedIndex == -1)
			{
				MessageBox.Show("You must select a connection !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				// read config for selected connection
				g_item = cbox_list.SelectedItem.ToString();
				string selected = g_item;
				string file_name = config + selected + ".conf";

				if (File.Exists(file_name) == false)
				{
					MessageBox.Show(selected + " config error!");
				}
				else
				{
					string line;
					string[] str;
					// The literal "null" marks a key that was not found, so a file value of
					// exactly "null" is treated as missing too.
					string ip = "null";
					string type = "null";

					string username = txt_username.Text;
					string password = md5(txt_password.Text);

					// read ip and type
					StreamReader sr = new StreamReader(file_name);
					while ((line = sr.ReadLine()) != null)
					{
						if (line.StartsWith("type=") == true)
						{
							str = line.Split('=');
							type = str[1];
						}

						if (line.StartsWith("remote=") == true)
						{
							str = line.Split('=');
							ip = str[1];
						}

					}
					sr.Close();

					if (type == "null")
					{
						MessageBox.Show("Invalid VPN type for " + selected, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					else if (ip == "null")
					{
						MessageBox.Show("Invalid Firewall IP for " + selected, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					else
					{

						// Maps the numeric type in the file to the name used in the API path and
						// the dispatch below. For example, "1" becomes "ssl", so the request goes
						// to /api/vpn/ssl.
						switch (type)
						{
							case "0": type = "qstp"; break;
							case "1": type = "ssl";  break;
							case "2": type = "pptp"; break;
							default:
								MessageBox.Show("Invalid VPN type !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return;
						}

						// get config
						string uri = "https://" + ip + ":8880/api/vpn/" + type;
						// The username is URL-escaped. The password needs no escaping because the
						// MD5 hex contains only 0-9 and a-f.
						string req = "username=" + Uri.EscapeDataString(username) + "&password=" + password;
						string response = "";

						// Accept only a firewall certificate that validates
						System.Net.ServicePointManager.Expect100Continue = false;
						System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => { return (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None); };

						WebClient wc = new WebClient();
						wc.Headers.Add("ZENVOTIA_API", "true");
						wc.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");

						try
						{
							// A failed HTTP request or a TLS certificate that fails validation
							// both surface as WebException. Both are reported the same way, and
							// nothing is written to disk.
							response = wc.UploadString(uri, "POST", req);
						}
						catch (WebException)
						{
							MessageBox.Show("An error has occured while getting config !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return;
						}

						// These four short replies are status codes with their own messages. Any
						// other body is taken as the tunnel config.
						switch (response)
						{
							case "99":
								MessageBox.Show("Invalid auth type !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							case "1":
								MessageBox.Show("Invalid username/password !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							case "0":
								MessageBox.Show("Account disable !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							case "-1":
								MessageBox.Show("Account blocked !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
						}

						// save config
						string fn = os_path(@"c:\program files\zenvotia\vpn\etc\zenvotia.conf");
						// Overwrites any earlier config. The qstp, pptp and ssl start methods all
						// read this same path.
						StreamWriter wfs = new StreamWriter(fn);
						wfs.Write(response);
						wfs.Close();

						// read gw and ip
						StreamReader rfs = new StreamReader(fn);

						while ((line = rfs.ReadLine()) != null)
						{
							if (line.Contains("# gateway") == true)
							{
								g_gw = line.Split('=')[1].Trim();
							}
							else if (line.Contains("# ipaddr") == true)
							{
								g_ip = line.Split('=')[1].Trim();
							}
						}
						rfs.Close();

						// if type ssl request ca
						if (type == "ssl")
						{
							// The ssl type needs a second call to the same API with "_ca"
							// appended. It reuses the client and its headers, and the reply is
							// saved as ca.crt for the --ca argument.
							uri = "https://" + ip + ":8880/api/vpn/" + type + "_ca";
							req = "username=" + Uri.EscapeDataString(username) + "&password=" + password;

							try
							{
								response = wc.UploadString(uri, "POST", req);
							}
							catch (WebException)
							{
								MessageBox.Show("An error has occured while getting config !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							}

							fn = os_path(@"c:\program files\zenvotia\vpn\etc\ca.crt");
							wfs = new StreamWriter(fn);
							wfs.Write(response);
							wfs.Close();
						}
						wc.Dispose();

						// start connection
						btn_connect.Enabled = false;
						lbl_status.Text = "Connecting..";
						lbl_status.ForeColor = Color.Gray;
						// DoEvents lets the status label repaint before the blocking start methods
						// run on the UI thread.
						Application.DoEvents();

						g_type = type;
						switch (type)
						{
							case "qstp": init_conn_qstp_start(); break;
							case "pptp": init_conn_pptp_start(); break;
							case "ssl": init_conn_ssl_start(); break;
						}

						Application.DoEvents();
						// Pauses 2500 ms on the UI thread before the gateway ping; the DoEvents
						// calls around the pause keep the window responsive.
						Thread.Sleep(2500);
						Application.DoEvents();

						// The ping result replaces whatever g_status the start method set. A
						// failed ping has already run init_conn_stop by the time the check below
						// reads 0.
						init_check_gw();

						if (g_status == 1)
						{
							pic_menu.Visible = false;
							btn_connect.Visible = false;
							btn_connect.Enabled = true;
							btn_tools.Visible = true;
							btn_disconnect.Visible = true;
							lbl_status.Text = "Connected.";
							lbl_status.ForeColor = Color.Green;
							cbox_list.Enabled = false;
							txt_username.Enabled = false;
							txt_password.Enabled = false;

							// The tray icon is swapped for the system Information icon while the
							// balloon is raised, then restored at once.
							Icon icon = notify.Icon;
							notify.Icon = System.Drawing.SystemIcons.Information;
							notify.BalloonTipTitle = "Zenvotia Client VPN";
							notify.BalloonTipText = "Connection successfully to " + selected;
							notify.Text = "";
							notify.ShowBalloonTip(5000);

							notify.Icon = icon;
						}
						else
						{
							btn_connect.Visible = true;
							btn_connect.Enabled = true;
							btn_tools.Visible = false;
							btn_disconnect.Visible = false;
							lbl_status.Text = "Not connected";
							lbl_status.ForeColor = Color.Gray;
							cbox_list.Enabled = true;
							txt_username.Enabled = true;
							txt_password.Enabled = true;
						}

						Application.DoEvents();
					}
				}
			}
		}

		// stop connection
		private void init_conn_stop()
		{
			// When g_type is still empty, no stop method runs and only the controls are reset.
			switch (g_type)
			{
				case "qstp": init_conn_qstp_stop(); break;
				case "pptp": init_conn_pptp_stop(); break;
				case "ssl": init_conn_ssl_stop(); break;
			}

			cbox_list.Enabled = true;
			txt_username.Enabled = true;
			txt_password.Enabled = true;
			btn_tools.Visible = false;
			btn_disconnect.Visible = false;
			btn_connect.Enabled = true;
			btn_connect.Visible = true;
			pic_menu.Visible = true;
			lbl_status.Text = "Not connected";
			lbl_status.ForeColor = Color.Gray;
			g_status = 0;
		}

		private void init_check_gw()
		{
			Ping png = new Ping();
			// Ping.Send uses its default timeout and blocks the UI thread until it receives a
			// reply or gives up.
			PingReply pr = png.Send(g_gw);
			png.Dispose();
			if (pr.Status == IPStatus.Success)
			{
				g_status = 1;
			}
			else
			{
				g_status = 0;
				MessageBox.Show("Error: " + g_item + " connection failed and gateway can't reachable.", "Zenvotia VPN Client", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				init_conn_stop();
			}
		}

		// qstp connection
		private void init_conn_qstp_start()
		{
			string fp = os_path(@"c:\program files\zenvotia\vpn\etc\zenvotia.conf");
			Process proc = new Process();
			proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			proc.StartInfo.FileName = os_path(@"c:\program files\zenvotia\vpn\sbin\qstp.exe");
			// The config path is quoted because it contains spaces.
			proc.StartInfo.Arguments = "\"" + fp + "\"";
			proc.StartInfo.RedirectStandardOutput = false;
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.CreateNoWindow = true;

			proc.Start();

			// Success is assumed once the process has launched; init_check_gw confirms it
			// afterwards.
			g_status = 1;
		}

		private void init_conn_qstp_stop()
		{
			// File.Delete does nothing when the file is already gone, so repeated stops do not
			// fail here.
			File.Delete(os_path(@"c:\program files\zenvotia\vpn\etc\zenvotia.conf"));

			g_status = 0;
			Process proc = new Process();
			proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			proc.StartInfo.FileName = "taskkill.exe";
			// Kills every process with this image name, not only the one started above.
			proc.StartInfo.Arguments = "/F /IM qstp.exe";
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.CreateNoWindow = true;
			proc.Start();
		}

		// pptp connection
		private void init_conn_pptp_start()
		{
			string username = txt_username.Text;
			string password = txt_password.Text;
			string fp = os_path(@"c:\program files\zenvotia\vpn\etc\zenvotia.conf");

			Process proc = new Process();
			proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			proc.StartInfo.FileName = "rasdial.exe";
			// Dials the "zenvotia" entry from the phonebook that the fetched config supplies.
			// Unlike the API request, it passes the plain password. Embedded double quotes are
			// backslash-escaped so each credential stays a single argument.
			proc.StartInfo.Arguments = " zenvotia \"" + username.Replace("\"", "\\\"") + "\" \"" + password.Replace("\"", "\\\"") + "\" /phonebook:\"" + fp + "\"";
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.CreateNoWindow = true;
			proc.Start();
			Application.DoEvents();

			// Blocks until rasdial finishes; exit code 0 is the only result that sets g_status to
			// 1.
			proc.WaitForExit();
			if (proc.ExitCode == 0)
			{
				g_status = 1;
			}
			else
			{
				MessageBox.Show("An error has occured while connecting to Firewall !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

			Application.DoEvents();
		}

		private void init_conn_pptp_stop()
		{
			File.Delete(os_path(@"c:\program files\zenvotia\vpn\etc\zenvotia.conf"));


			// close connection
			g_status = 0;
			Process proc = new Process();
			proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			proc.StartInfo.FileName = "rasdial.exe";
			// "/d" hangs up the named entry.
			proc.StartInfo.Arguments = "zenvotia /d";
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.CreateNoWindow = true;
			proc.Start();
		}

		// ssl connection
		private void init_conn_ssl_start()
		{
			// These three files are written by init_conn_start and this method, and
			// init_conn_ssl_stop deletes all three.
			string fa = os_path(@"C:\program files\zenvotia\vpn\etc\auth");
			string fca = os_path(@"C:\program files\zenvotia\vpn\etc\ca.crt");
			string fc = os_path(@"C:\program files\zenvotia\vpn\etc\zenvotia.conf");

			string bin_file = os_path(@"c:\program files\zenvotia\vpn\sbin\ssl.exe");
			string arguments = "";
			arguments += "--config \"" + fc + "\" ";
			arguments += "--ca \"" + fca + "\" ";
			arguments += "--auth-user-pass \"" + fa + "\"";

			// write auth file
			StreamWriter auth = new StreamWriter(fa);
			auth.WriteLine(txt_username.Text);
			auth.WriteLine(txt_password.Text);
			auth.Close();

			// connect
			Process proc = new Process();
			proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			proc.StartInfo.FileName = bin_file;
			proc.StartInfo.Arguments = arguments;
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.CreateNoWindow = true;
			proc.Start();
			Application.DoEvents();

			StreamReader reader = proc.StandardOutput;

			string line;
			// Reads the tunnel's log until it reports failure or completed setup. If the process
			// exits first, ReadLine returns null and g_status keeps its value.
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Contains("AUTH_FAILED") == true)
				{
					g_status = 0;
					MessageBox.Show("An error has occured while connecting to Firewall !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					break;
				}
				else if (line.Contains("Initialization Sequence Completed") == true)
				{
					g_status = 1;
					break;
				}

				Application.DoEvents();
			}

			// keep taking the tunnel's log, or it blocks once the pipe is full
			reader.BaseStream.CopyToAsync(Stream.Null);

			Application.DoEvents();
		}

		private void init_conn_ssl_stop()
		{
			File.Delete(os_path(@"c:\program files\zenvotia\vpn\etc\zenvotia.conf"));
			File.Delete(os_path(@"c:\program files\zenvotia\vpn\etc\ca.crt"));
			// Removes the auth file that holds the plain password, along with the config and CA.
			File.Delete(os_path(@"c:\program files\zenvotia\vpn\etc\auth"));

			g_status = 0;
			Process proc = new Process();
			proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			proc.StartInfo.FileName = "taskkill.exe";
			proc.StartInfo.Arguments = "/F /IM ssl.exe";
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.CreateNoWindow = true;
			proc.Start();
		}

		private void btn_disconnect_Click(object sender, EventArgs e)
		{
			// Runs the same stop path used by closing the form and by the tray Exit item.
			init_conn_stop();
		}

		private void btn_connect_Click(object sender, EventArgs e)
		{
			init_conn_start();
		}

		// add new connection
		private void lbl_conn_add_Click(object sender, EventArgs e)
		{
			pnl_menu.Visible = false;
			form_conn frm = new form_conn();
			// Both properties are set before reload() is called. The main form is hidden rather
			// than closed while the connection form is open.
			frm.set_item = "";
			frm.set_mode = "add";
			frm.reload();
			frm.Show();
			this.Hide();
		}

		// edit selected connection
		private void lbl_conn_edit_Click(object sender, EventArgs e)
		{
			pnl_menu.Visible = false;
			// Edit and delete are enabled only when SelectedIndex is not -1, so a selection is
			// present when these handlers run.
			string selected = cbox_list.SelectedItem.ToString();

			form_conn frm = new form_conn();
			frm.set_item = selected;
			frm.set_mode = "edit";

			frm.reload();
			frm.Show();

			this.Hide();
		}

		// delete selected connection
		private void lbl_conn_del_Click(object sender, EventArgs e)
		{
			pnl_menu.Visible = false;
			string selected = cbox_list.SelectedItem.ToString();
			string file_name = os_path(config + "\\" + selected + ".conf");

			if (System.IO.File.Exists(file_name) == true)
				System.IO.File.Delete(file_name);

			// Reloading rebuilds the list without the deleted file and clears both credential
			// boxes.
			db_reload();
		}

		// tray icon menu show
		private void showToolStripMenuItem_Click(object sender, EventArgs e)
		{
			WindowState = FormWindowState.Normal;
			ShowInTaskbar = true;
		}

		// tray icon menu exit
		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Stops the tunnel before exiting. The resulting FormClosing carries
			// ApplicationExitCall, so form_closing skips a second stop.
			init_conn_stop();
			System.Windows.Forms.Application.Exit();
		}

		// tools form open
		private void btn_tools_Click(object sender, EventArgs e)
		{
			var tools_frm = new form_tools();
			// Passes the gateway and tunnel address parsed from the last fetched config; both are
			// empty if no connection has been made.
			tools_frm.set_gw = g_gw;
			tools_frm.set_ip = g_ip;
			tools_frm.Show();
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the tray icon and its context menu, so disposing it releases both.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls. The designer's sample list items are replaced by db_reload in the
		/// constructor, and the Disconnect and Tools buttons start hidden in the same places as
		/// Connect and the menu icon.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(form_main));
			this.pictureBox1 = new PictureBox();
			this.label1 = new Label();
			this.cbox_list = new ComboBox();
			this.label2 = new Label();
			this.label3 = new Label();
			this.txt_username = new TextBox();
			this.txt_password = new TextBox();
			this.btn_connect = new Button();
			this.btn_disconnect = new Button();
			this.pic_menu = new PictureBox();
			this.pnl_menu = new Panel();
			this.lbl_conn_del = new Label();
			this.lbl_conn_edit = new Label();
			this.lbl_conn_add = new Label();
			this.label4 = new Label();
			this.label5 = new Label();
			this.lbl_status = new Label();
			this.notify = new NotifyIcon(this.components);
			this.tray_right_click_menu = new ContextMenuStrip(this.components);
			this.showToolStripMenuItem = new ToolStripMenuItem();
			this.exitToolStripMenuItem = new ToolStripMenuItem();
			this.lbl_type = new Label();
			this.lbl_connection = new Label();
			this.btn_tools = new Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_menu)).BeginInit();
			this.pnl_menu.SuspendLayout();
			this.tray_right_click_menu.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new Point(302, 19);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(161, 33);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.label1.Location = new Point(91, 104);
			this.label1.Name = "label1";
			this.label1.Size = new Size(75, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Connection";
			// 
			// cbox_list
			// 
			this.cbox_list.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbox_list.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.cbox_list.FormattingEnabled = true;
			this.cbox_list.Items.AddRange(new object[] {
			"Contoso Clinic",
			"Fabrikam Research Center",
			"Northwind State Hospital"});
			this.cbox_list.Location = new Point(187, 100);
			this.cbox_list.Name = "cbox_list";
			this.cbox_list.Size = new Size(213, 23);
			this.cbox_list.TabIndex = 3;
			this.cbox_list.SelectedIndexChanged += new EventHandler(this.cbox_list_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.label2.Location = new Point(91, 143);
			this.label2.Name = "label2";
			this.label2.Size = new Size(71, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Username";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.label3.Location = new Point(91, 181);
			this.label3.Name = "label3";
			this.label3.Size = new Size(68, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Password";
			// 
			// txt_username
			// 
			this.txt_username.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.txt_username.Location = new Point(187, 140);
			this.txt_username.Name = "txt_username";
			this.txt_username.Size = new Size(213, 21);
			this.txt_username.TabIndex = 6;
			// 
			// txt_password
			// 
			this.txt_password.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.txt_password.Location = new Point(187, 178);
			this.txt_password.Name = "txt_password";
			this.txt_password.Size = new Size(213, 21);
			this.txt_password.TabIndex = 7;
			this.txt_password.UseSystemPasswordChar = true;
			// 
			// btn_connect
			// 
			this.btn_connect.Location = new Point(325, 212);
			this.btn_connect.Name = "btn_connect";
			this.btn_connect.Size = new Size(75, 23);
			this.btn_connect.TabIndex = 8;
			this.btn_connect.Text = "Connect";
			this.btn_connect.UseVisualStyleBackColor = true;
			this.btn_connect.Click += new EventHandler(this.btn_connect_Click);
			// 
			// btn_disconnect
			// 
			this.btn_disconnect.Location = new Point(325, 212);
			this.btn_disconnect.Name = "btn_disconnect";
			this.btn_disconnect.Size = new Size(75, 23);
			this.btn_disconnect.TabIndex = 9;
			this.btn_disconnect.Text = "Disconnect";
			this.btn_disconnect.UseVisualStyleBackColor = true;
			this.btn_disconnect.Visible = false;
			this.btn_disconnect.Click += new EventHandler(this.btn_disconnect_Click);
			// 
			// pic_menu
			// 
			this.pic_menu.Cursor = Cursors.Hand;
			this.pic_menu.Image = ((Image)(resources.GetObject("pic_menu.Image")));
			this.pic_menu.Location = new Point(404, 101);
			this.pic_menu.Name = "pic_menu";
			this.pic_menu.Size = new Size(22, 21);
			this.pic_menu.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pic_menu.TabIndex = 10;
			this.pic_menu.TabStop = false;
			this.pic_menu.Click += new EventHandler(this.menu_click);
			// 
			// pnl_menu
			// 
			this.pnl_menu.BackColor = Color.Transparent;
			this.pnl_menu.BorderStyle = BorderStyle.FixedSingle;
			this.pnl_menu.Controls.Add(this.lbl_conn_del);
			this.pnl_menu.Controls.Add(this.lbl_conn_edit);
			this.pnl_menu.Controls.Add(this.lbl_conn_add);
			this.pnl_menu.Location = new Point(305, 124);
			this.pnl_menu.Name = "pnl_menu";
			this.pnl_menu.Size = new Size(121, 75);
			this.pnl_menu.TabIndex = 11;
			this.pnl_menu.Visible = false;
			// 
			// lbl_conn_del
			// 
			this.lbl_conn_del.AutoSize = true;
			this.lbl_conn_del.Cursor = Cursors.Hand;
			this.lbl_conn_del.Enabled = false;
			this.lbl_conn_del.Location = new Point(33, 51);
			this.lbl_conn_del.Name = "lbl_conn_del";
			this.lbl_conn_del.Size = new Size(81, 13);
			this.lbl_conn_del.TabIndex = 2;
			this.lbl_conn_del.Text = "Delete selected";
			this.lbl_conn_del.Click += new EventHandler(this.lbl_conn_del_Click);
			// 
			// lbl_conn_edit
			// 
			this.lbl_conn_edit.AutoSize = true;
			this.lbl_conn_edit.Cursor = Cursors.Hand;
			this.lbl_conn_edit.Enabled = false;
			this.lbl_conn_edit.Location = new Point(46, 30);
			this.lbl_conn_edit.Name = "lbl_conn_edit";
			this.lbl_conn_edit.Size = new Size(68, 13);
			this.lbl_conn_edit.TabIndex = 1;
			this.lbl_conn_edit.Text = "Edit selected";
			this.lbl_conn_edit.Click += new EventHandler(this.lbl_conn_edit_Click);
			// 
			// lbl_conn_add
			// 
			this.lbl_conn_add.AutoSize = true;
			this.lbl_conn_add.Cursor = Cursors.Hand;
			this.lbl_conn_add.Location = new Point(9, 9);
			this.lbl_conn_add.Name = "lbl_conn_add";
			this.lbl_conn_add.Size = new Size(105, 13);
			this.lbl_conn_add.TabIndex = 0;
			this.lbl_conn_add.Text = "Add new connection";
			this.lbl_conn_add.Click += new EventHandler(this.lbl_conn_add_Click);
			// 
			// label4
			// 
			this.label4.BackColor = SystemColors.AppWorkspace;
			this.label4.Location = new Point(32, 70);
			this.label4.Name = "label4";
			this.label4.Size = new Size(431, 2);
			this.label4.TabIndex = 12;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.label5.Location = new Point(91, 215);
			this.label5.Name = "label5";
			this.label5.Size = new Size(45, 16);
			this.label5.TabIndex = 13;
			this.label5.Text = "Status";
			// 
			// lbl_status
			// 
			this.lbl_status.AutoSize = true;
			this.lbl_status.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(162)));
			this.lbl_status.ForeColor = Color.Gray;
			this.lbl_status.Location = new Point(184, 215);
			this.lbl_status.Name = "lbl_status";
			this.lbl_status.Size = new Size(86, 15);
			this.lbl_status.TabIndex = 14;
			this.lbl_status.Text = "Not connected";
			// 
			// notify
			// 
			this.notify.BalloonTipIcon = ToolTipIcon.Info;
			this.notify.BalloonTipText = "Zenvotia Client VPN";
			this.notify.ContextMenuStrip = this.tray_right_click_menu;
			this.notify.Icon = ((Icon)(resources.GetObject("notify.Icon")));
			this.notify.Text = "Zenvotia Client VPN";
			this.notify.Visible = true;
			this.notify.MouseDoubleClick += new MouseEventHandler(this.notify_MouseDoubleClick);
			// 
			// tray_right_click_menu
			// 
			this.tray_right_click_menu.Items.AddRange(new ToolStripItem[] {
			this.showToolStripMenuItem,
			this.exitToolStripMenuItem});
			this.tray_right_click_menu.Name = "tray_right_click_menu";
			this.tray_right_click_menu.Size = new Size(104, 48);
			// 
			// showToolStripMenuItem
			// 
			this.showToolStripMenuItem.Name = "showToolStripMenuItem";
			this.showToolStripMenuItem.Size = new Size(103, 22);
			this.showToolStripMenuItem.Text = "Show";
			this.showToolStripMenuItem.Click += new EventHandler(this.showToolStripMenuItem_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new Size(103, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// lbl_type
			// 
			this.lbl_type.AutoSize = true;
			this.lbl_type.Location = new Point(488, 274);
			this.lbl_type.Name = "lbl_type";
			this.lbl_type.Size = new Size(0, 13);
			this.lbl_type.TabIndex = 17;
			this.lbl_type.Visible = false;
			// 
			// lbl_connection
			// 
			this.lbl_connection.AutoSize = true;
			this.lbl_connection.Location = new Point(481, 275);
			this.lbl_connection.Name = "lbl_connection";
			this.lbl_connection.Size = new Size(0, 13);
			this.lbl_connection.TabIndex = 18;
			this.lbl_connection.Visible = false;
			// 
			// btn_tools
			// 
			this.btn_tools.Location = new Point(403, 99);
			this.btn_tools.Name = "btn_tools";
			this.btn_tools.Size = new Size(48, 25);
			this.btn_tools.TabIndex = 20;
			this.btn_tools.Text = "Tools";
			this.btn_tools.UseVisualStyleBackColor = true;
			this.btn_tools.Visible = false;
			this.btn_tools.Click += new EventHandler(this.btn_tools_Click);
			// 
			// form_main
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.ButtonHighlight;
			this.ClientSize = new Size(493, 262);
			this.Controls.Add(this.pnl_menu);
			this.Controls.Add(this.lbl_connection);
			this.Controls.Add(this.lbl_type);
			this.Controls.Add(this.lbl_status);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.pic_menu);
			this.Controls.Add(this.txt_username);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cbox_list);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.txt_password);
			this.Controls.Add(this.btn_connect);
			this.Controls.Add(this.btn_disconnect);
			this.Controls.Add(this.btn_tools);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "form_main";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Zenvotia VPN Client";
			this.FormClosing += new FormClosingEventHandler(this.form_closing);
			this.FormClosed += new FormClosedEventHandler(this.form_closed);
			this.SizeChanged += new EventHandler(this.form_main_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_menu)).EndInit();
			this.pnl_menu.ResumeLayout(false);
			this.pnl_menu.PerformLayout();
			this.tray_right_click_menu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
