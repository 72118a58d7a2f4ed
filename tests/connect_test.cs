/*
 * Drives form_main's connect button with saved connections and checks the window state, the
 * running process and the etc folder that each outcome leaves.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GUI.Tests
{
	public class connect_test : client_test
	{
		/// <summary>
		/// Each type index is paired with the pid file name that running checks: 0 qstp, 1 ssl, 2
		/// rasdial.
		/// </summary>
		[Theory]
		[InlineData("0", "qstp")]
		[InlineData("1", "ssl")]
		[InlineData("2", "rasdial")]
		public void connect_then_disconnect(string type, string stand_in)
		{
			save_connection("Lab", type, "127.0.0.1", "remote_alice");
			form_main main = open_main();

			// connect also asserts that no message box appeared.
			connect(main, "Lab", "alice", "alice123");

			Assert.Equal("Connected.", field<Label>(main, "lbl_status").Text);
			Assert.True(field<Button>(main, "btn_tools").Visible);
			Assert.True(field<Button>(main, "btn_disconnect").Visible);
			Assert.False(field<ComboBox>(main, "cbox_list").Enabled);
			Assert.True(running(stand_in));

			click(main, "btn_disconnect");

			// Disconnect ends the process asynchronously, so wait_until polls up to 100 times, 100
			// ms apart.
			Assert.True(wait_until(() => !running(stand_in)));
			// A finished connection leaves nothing in etc.
			Assert.Empty(Directory.GetFiles(etc));
			Assert.Equal("Not connected", field<Label>(main, "lbl_status").Text);
			Assert.True(field<Button>(main, "btn_connect").Visible);
		}

		/// <summary>
		/// Each row leaves out one input; a null connection leaves cbox_list with nothing selected.
		/// </summary>
		[Theory]
		[InlineData("", "alice123", "Lab", "Username cant be null !")]
		[InlineData("alice", "", "Lab", "Password cant be null !")]
		[InlineData("alice", "alice123", null, "You must select a connection !")]
		public void connect_needs_username_password_and_connection(string username, string password, string connection, string message)
		{
			save_connection("Lab", "0", "127.0.0.1");
			form_main main = open_main();
			fill(main, connection, username, password);

			Assert.Equal(message, message_of(() => click(main, "btn_connect")));
		}

		/// <summary>
		/// The first four rows are refusals from the firewall at 127.0.0.1. The last two point the
		/// connection at another remote and expect the config error.
		/// </summary>
		[Theory]
		[InlineData("alice", "wrong", "0", "Invalid username/password !")]
		[InlineData("bob", "bob123", "0", "Account disable !")]
		[InlineData("carol", "carol123", "0", "Account blocked !")]
		[InlineData("dave", "dave123", "1", "Invalid auth type !")]
		[InlineData("alice", "alice123", "0", "An error has occured while getting config !", "127.0.0.2")]
		[InlineData("alice", "alice123", "0", "An error has occured while getting config !", "localhost")]
		public void refused_or_unreachable_firewall_leaves_the_window_as_it_was(string username, string password, string type, string message, string remote = "127.0.0.1")
		{
			save_connection("Lab", type, remote);
			form_main main = open_main();
			fill(main, "Lab", username, password);

			Assert.Equal(message, message_of(() => click(main, "btn_connect")));

			// After any refusal the window must look as it did before the click, with no files
			// left in etc.
			Assert.Equal("Not connected", field<Label>(main, "lbl_status").Text);
			Assert.True(field<Button>(main, "btn_connect").Visible && field<Button>(main, "btn_connect").Enabled);
			Assert.True(field<ComboBox>(main, "cbox_list").Enabled);
			Assert.Empty(Directory.GetFiles(etc));
		}
	}
}
