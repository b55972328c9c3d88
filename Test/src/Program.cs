using System;
using System.Windows.Forms;

namespace Test
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.Run(new frmTest());
		}
	}
}
