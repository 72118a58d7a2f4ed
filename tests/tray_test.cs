/*
 * Checks form_main's tray behaviour. Minimizing drops the window from the taskbar and the Show
 * menu item restores it. The Exit item stops a live connection and disposes the window.
 */
using System.Windows.Forms;
using Xunit;

namespace GUI.Tests
{
	public class tray_test : client_test
	{
		[Fact]
		public void minimized_window_leaves_the_taskbar_and_show_restores_it()
		{
			form_main main = open_main();

			main.WindowState = FormWindowState.Minimized;
			// Polled rather than checked once, with messages pumped between tries.
			Assert.True(wait_until(() => !main.ShowInTaskbar));

			field<ToolStripMenuItem>(main, "showToolStripMenuItem").PerformClick();
			Assert.Equal(FormWindowState.Normal, main.WindowState);
			Assert.True(main.ShowInTaskbar);
			Assert.False(field<Button>(main, "btn_disconnect").Visible);
		}

		[Fact]
		public void exit_stops_the_connection_and_closes_the_window()
		{
			save_connection("Lab", "0", "127.0.0.1");
			form_main main = open_main();
			connect(main, "Lab", "alice", "alice123");
			Assert.True(running("qstp"));

			field<ToolStripMenuItem>(main, "exitToolStripMenuItem").PerformClick();

			Assert.True(wait_until(() => !running("qstp")));
			// Exit must dispose the window, not just hide it.
			Assert.True(main.IsDisposed);
		}
	}
}
