using System;
using System.Windows.Forms;

namespace Server
{
	internal static class Program
	{
		/// <summary>
		/// Shows the frame viewer; its receive thread still waits on the socket when the window closes,
		/// so the process is ended then.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.Run(new Form1());
			Environment.Exit(0);
		}
	}
}
