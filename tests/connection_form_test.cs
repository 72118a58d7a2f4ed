/*
 * Exercises adding, editing, deleting and checking connections through form_main's link labels and
 * form_conn. Each test checks both the list shown and the .conf file on disk.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GUI.Tests
{
	public class connection_form_test : client_test
	{
		[Fact]
		public void add_saves_the_connection_and_lists_it()
		{
			form_main main = open_main();
			click(main, "lbl_conn_add");
			form_conn conn = open_form<form_conn>();
			// form_main hides itself while form_conn is open.
			Assert.False(main.Visible);

			field<TextBox>(conn, "txt_name").Text = "Lab";
			field<ComboBox>(conn, "cbox_type").SelectedIndex = 1;
			field<TextBox>(conn, "txt_remote").Text = "127.0.0.1";
			field<TextBox>(conn, "txt_username").Text = "alice";
			field<CheckBox>(conn, "chk_prompt").Checked = true;
			// Save closes form_conn, and its FormClosed handler shows form_main and reloads the
			// list, so the checks below hold right after the click.
			click(conn, "btn_save");

			Assert.True(main.Visible);
			Assert.Contains("Lab", field<ComboBox>(main, "cbox_list").Items.Cast<string>());
			// The file holds four lines in a fixed order, with the type as a list index.
			Assert.Equal(new[] { "type=1", "remote=127.0.0.1", "username=alice", "prompt=1" }, File.ReadAllLines(Path.Combine(config, "Lab.conf")));
		}

		[Fact]
		public void edit_shows_the_saved_values_and_save_rewrites_them()
		{
			save_connection("Lab", "2", "127.0.0.1", "alice", "1");
			form_main main = open_main();
			field<ComboBox>(main, "cbox_list").SelectedItem = "Lab";
			click(main, "lbl_conn_edit");
			form_conn conn = open_form<form_conn>();

			// reload filled the fields from Lab.conf: type 2 as the third entry, prompt=1 as a
			// checked box, and the name box locked.
			Assert.Equal("Lab", field<TextBox>(conn, "txt_name").Text);
			Assert.False(field<TextBox>(conn, "txt_name").Enabled);
			Assert.Equal(2, field<ComboBox>(conn, "cbox_type").SelectedIndex);
			Assert.Equal("127.0.0.1", field<TextBox>(conn, "txt_remote").Text);
			Assert.True(field<CheckBox>(conn, "chk_prompt").Checked);

			field<TextBox>(conn, "txt_username").Text = "prompt_dave";
			click(conn, "btn_save");

			// Reselecting Lab must show the rewritten username in form_main as well as on disk.
			field<ComboBox>(main, "cbox_list").SelectedItem = "Lab";
			Assert.Equal("prompt_dave", field<TextBox>(main, "txt_username").Text);
			Assert.Equal(new[] { "type=2", "remote=127.0.0.1", "username=prompt_dave", "prompt=1" }, File.ReadAllLines(Path.Combine(config, "Lab.conf")));
		}

		[Fact]
		public void delete_removes_the_file_and_the_list_entry()
		{
			save_connection("Lab", "0", "127.0.0.1");
			save_connection("Home", "0", "127.0.0.1");
			form_main main = open_main();
			field<ComboBox>(main, "cbox_list").SelectedItem = "Lab";

			// Only the selected connection goes: its file is removed and Home stays in the list.
			click(main, "lbl_conn_del");

			Assert.False(File.Exists(Path.Combine(config, "Lab.conf")));
			Assert.Equal(new[] { "Home" }, field<ComboBox>(main, "cbox_list").Items.Cast<string>());
		}

		[Theory]
		[InlineData("", "127.0.0.1", "Connection name cant be null !")]
		[InlineData("Lab", "", "Firewall IP cant be null !")]
		public void save_refuses_an_empty_name_or_firewall_ip(string name, string remote, string message)
		{
			form_main main = open_main();
			click(main, "lbl_conn_add");
			form_conn conn = open_form<form_conn>();
			field<TextBox>(conn, "txt_name").Text = name;
			field<TextBox>(conn, "txt_remote").Text = remote;

			Assert.Equal(message, message_of(() => click(conn, "btn_save")));
			// A refused save writes no file and keeps form_conn open, since Close runs only after
			// a successful write.
			Assert.Empty(Directory.GetFiles(config));
			Assert.True(conn.Visible);
		}
	}
}
