/*
 * Checks that form_main lists every saved .conf file by its connection name at startup. Sorting
 * the items makes the check independent of listing order.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GUI.Tests
{
	public class start_test : client_test
	{
		[Fact]
		public void main_window_lists_the_saved_connections()
		{
			save_connection("fw.office", "0", "127.0.0.1");
			save_connection("Home", "1", "127.0.0.1");

			form_main main = open_main();

			Assert.Equal(new[] { "fw.office", "Home" }, field<ComboBox>(main, "cbox_list").Items.Cast<string>().OrderBy(n => n));
		}
	}
}
