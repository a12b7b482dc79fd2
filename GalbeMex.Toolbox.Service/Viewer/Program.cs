using System;
using System.Windows.Forms;

namespace Server
{
	internal static class Program
	{
		/// <summary>
		/// Shows the frame viewer.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.Run(new ViewerForm());
		}
	}
}
