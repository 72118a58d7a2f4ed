using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GUI.Tests
{
	// Each test runs in the stand-in install folder that stubs/run lays out (VPN_RUN, VPN_HOME),
	// with no saved connection and an empty etc folder; it closes the forms it opened.
	public abstract class client_test : IDisposable
	{
		protected static readonly string config = Path.Combine(Environment.GetEnvironmentVariable("VPN_HOME"), "config");
		protected static readonly string etc = Path.Combine(Environment.GetEnvironmentVariable("VPN_HOME"), "etc");

		protected client_test()
		{
			Directory.SetCurrentDirectory(Environment.GetEnvironmentVariable("VPN_RUN"));
			foreach (string f in Directory.GetFiles(config).Concat(Directory.GetFiles(etc)))
				File.Delete(f);
		}

		public void Dispose()
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Close();
			Application.DoEvents(); // takes the quit that form_main's Application.Exit posts
		}

		protected static void save_connection(string name, string type, string remote, string username = "", string prompt = "0")
		{
			File.WriteAllLines(Path.Combine(config, name + ".conf"), new[] { "type=" + type, "remote=" + remote, "username=" + username, "prompt=" + prompt });
		}

		// form_main as Program opens it
		protected static form_main open_main()
		{
			var main = new form_main();
			main.Show();
			Application.DoEvents();
			return main;
		}

		protected static T open_form<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().Single(f => f.Visible);
		}

		protected static T field<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		// a user's click on a control of the form
		protected static void click(object form, string name)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(field<Control>(form, name), new object[] { EventArgs.Empty });
		}

		// runs the action; closes the message box it shows and returns its text (null when none)
		protected static string message_of(Action action)
		{
			string text = null;
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
				if (box == null)
					return;
				timer.Stop();
				text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				box.Close();
			};
			timer.Start();
			action();
			timer.Stop();
			return text;
		}

		protected static void fill(form_main main, string connection, string username, string password)
		{
			field<ComboBox>(main, "cbox_list").SelectedItem = connection;
			field<TextBox>(main, "txt_username").Text = username;
			field<TextBox>(main, "txt_password").Text = password;
		}

		protected static void connect(form_main main, string connection, string username, string password)
		{
			fill(main, connection, username, password);
			Assert.Null(message_of(() => click(main, "btn_connect")));
		}

		// a tunnel stand-in runs while its pid file names a live process
		protected static bool running(string stand_in)
		{
			return File.Exists(stand_in + ".pid") && Directory.Exists("/proc/" + File.ReadAllText(stand_in + ".pid").Trim());
		}

		protected static bool wait_until(Func<bool> done)
		{
			for (int i = 0; i < 100 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
			return done();
		}
	}
}
