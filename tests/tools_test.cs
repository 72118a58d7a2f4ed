/*
 * After connecting, the tools window must show the addresses form_main hands it and get a
 * successful ping reply from the gateway.
 */
using System.Windows.Forms;
using Xunit;

namespace GUI.Tests
{
	public class tools_test : client_test
	{
		[Fact]
		public void tools_show_the_addresses_and_ping_the_gateway()
		{
			save_connection("Lab", "0", "127.0.0.1");
			form_main main = open_main();
			connect(main, "Lab", "alice", "alice123");

			click(main, "btn_tools");
			form_tools tools = open_form<form_tools>();

			Assert.Equal("127.8.0.2", field<Label>(tools, "lbl_ip").Text);
			Assert.Equal("127.0.0.1", field<Label>(tools, "lbl_gw").Text);
			click(tools, "btn_ping");
			Assert.Contains("Success", field<Label>(tools, "lbl_ping").Text);

			// Disconnects so the connection does not outlive the test.
			click(main, "btn_disconnect");
		}
	}
}
