/*
 * Starts the application's message loop with form_main as the main window.
 */
using System;
using System.Windows.Forms;

namespace GUI
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new form_main());
		}
	}
}
