/*
 * Runs the parameter load, the SQLite users and log, then the Power PMAC and GTS motion
 * controllers, one block after another. Order matters within each block: the database is set up
 * before logins, and each controller is initialized before it moves and released or closed at the
 * end.
 */
using System;
using System.Threading;
using MVC.BLL;
using MVC.DAL;

namespace Example
{
	/// <summary>
	/// Starts both libraries the way the machine's program does, on this machine's stand-ins, and
	/// prints what each step gives back.
	/// </summary>
	class Program
	{
		static void Main()
		{
			Console.WriteLine("AxisInfo.InitAxisParam: " + AxisInfo.InitAxisParam());

			// Creates DATAFILE/RecordData.sqlite with its tables and seeded admin user if missing;
			// the login and log calls below depend on it.
			SqliteAssist.IniDataTable();
			int level;
			Console.WriteLine("SqliteAssist.GetUserLoginInfo(admin): " + SqliteAssist.GetUserLoginInfo("admin", "1", out level) + ", level " + level);
			Console.WriteLine("SqliteAssist.InsertDataLog: " + SqliteAssist.InsertDataLog("admin", "example started"));

			Console.WriteLine("PmacController.InitMotionController(127.0.0.1): " + PmacController.InitMotionController("127.0.0.1"));
			Console.WriteLine("PmacController.TrapMoveAxis(1, 10): " + PmacController.TrapMoveAxis(1, 10, 0.05));
			short finish;
			// Polls every 20 ms until IsFinishMove returns 0, the value taken here as move
			// finished; the loop has no timeout.
			do
			{
				Thread.Sleep(20);
				Console.WriteLine("PmacController.UpdateAxisStateAll: " + PmacController.UpdateAxisStateAll()
					+ ", IsFinishMove(1, 10): " + (finish = PmacController.IsFinishMove(1, 10)));
			}
			while (finish != 0);
			// currentPos is zero-based, so motor 1 sits at index 0.
			Console.WriteLine("PmacController position of motor 1: " + PmacController.currentPos[0]);
			PmacController.ReleaseMotionController();
			Console.WriteLine("PmacController.ReleaseMotionController: connected " + PmacController.IsConnect);

			Console.WriteLine("GTSController.InitMotionController: " + GTSController.InitMotionController());
			Console.WriteLine("GTSController.Trap(1, 2000): " + GTSController.Trap(1, 2000, 20));
			Console.WriteLine("GTSController.IsAxisMotionCompleted(1): " + GTSController.IsAxisMotionCompleted(1));
			Console.WriteLine("GTSController.UpdateCurrPos: \"" + GTSController.UpdateCurrPos() + "\"");
			Console.WriteLine("GTSController position of axis 1: " + GTSController.encPositionCurr[0]);
			Console.WriteLine("GTSController.CloseMotionController: " + GTSController.CloseMotionController());
		}
	}
}
