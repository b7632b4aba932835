/*
 * Runs PmacController against a Power PMAC on the local host and checks its effects through a
 * second GPASCII link opened with the same login. The constructor sends #1k and #2k through that
 * link, clears m_isStop and then connects the controller. Most calls answer 1 without a connection
 * and 0 on success. WaitForStop polls UpdateAxisStateAll and IsFinishMove until the move reports
 * 0.
 */
using System;
using System.Diagnostics;
using System.Threading;
using MVC.BLL;
using ODT.PowerPmacComLib;
using Xunit;

namespace MVC.Tests
{
	public class PmacControllerTests
	{
		// A second link to the controller, as a terminal would have, to see what PmacController did.
		readonly ISyncGpasciiCommunicationInterface terminal = Connect.CreateSyncGpascii();

		public PmacControllerTests()
		{
			Assert.True(terminal.ConnectGpAscii("127.0.0.1", 22, "root", ""));
			// The first test reads AmpEna=1 for both motors right after these commands, so
			// InitMotionController is what enables the amplifiers.
			Ask("#1k");
			Ask("#2k");
			PmacController.m_isStop = false;
			Assert.True(PmacController.InitMotionController("127.0.0.1"));
		}

		string Ask(string command)
		{
			string response = "";
			// Any status other than OK fails the test; the reply is text such as
			// Motor[1].AmpEna=1.
			Assert.Equal(Status.OK, terminal.GetResponse(command, ref response));
			return response;
		}

		static short WaitForStop(int axis, double pos)
		{
			var watch = Stopwatch.StartNew();
			short result;
			do
			{
				// Polls every 5 ms for at most 5 s and returns the last IsFinishMove result, so a
				// move that never finishes yields its nonzero code instead of hanging the test.
				Thread.Sleep(5);
				Assert.Equal(0, PmacController.UpdateAxisStateAll());
				result = PmacController.IsFinishMove(axis, pos);
			}
			while (result != 0 && watch.ElapsedMilliseconds < 5000);
			return result;
		}

		[Fact]
		public void ConnectsSwitchesAmplifiersAndReleases()
		{
			Assert.Equal("Motor[1].AmpEna=1", Ask("Motor[1].AmpEna"));
			Assert.Equal("Motor[2].AmpEna=1", Ask("Motor[2].AmpEna"));
			// ServerOnOrOff toggles the amplifier: the first call turns motor 2 off and the second
			// turns it back on.
			Assert.Equal(0, PmacController.ServerOnOrOff(2));
			Assert.Equal("Motor[2].AmpEna=0", Ask("Motor[2].AmpEna"));
			Assert.Equal(0, PmacController.ServerOnOrOff(2));
			Assert.Equal("Motor[2].AmpEna=1", Ask("Motor[2].AmpEna"));
			// Laser 1 maps to M1000 and laser 2 to M1001.
			Assert.True(PmacController.LaserPowerOnOff(1, true));
			Assert.True(PmacController.LaserPowerOnOff(2, false));
			Assert.Equal("M1000=1", Ask("M1000"));
			Assert.Equal("M1001=0", Ask("M1001"));

			// Releasing clears IsConnect and disables both amplifiers.
			PmacController.ReleaseMotionController();
			Assert.False(PmacController.IsConnect);
			Assert.Equal("Motor[1].AmpEna=0", Ask("Motor[1].AmpEna"));
			Assert.Equal("Motor[2].AmpEna=0", Ask("Motor[2].AmpEna"));
		}

		[Fact]
		public void CallsAnswerOneWithoutAConnection()
		{
			Assert.False(PmacController.InitMotionController("127.0.0.2"));
			Assert.False(PmacController.LaserPowerOnOff(1, true));
			Assert.Equal(1, PmacController.HomeXY());
			Assert.Equal(2, PmacController.HomeXY(2));
			Assert.Equal(1, PmacController.JOGMove(1));
			Assert.Equal(1, PmacController.JOGStop(1));
			Assert.Equal(1, PmacController.StopAxis());
			Assert.Equal(1, PmacController.TrapMoveAxis(1, 1));
			Assert.Equal(1, PmacController.TrapMoveTable(1, 1));
			Assert.Equal(1, PmacController.UpdateAxisStateAll());
			Assert.Equal(1, PmacController.UpdateAxisPosAll());
		}

		[Fact]
		public void HomeJogAndStop()
		{
			Assert.Equal(0, PmacController.JOGMove(1, 1));
			// Homing succeeds while axis 1 is still jogging, sets HomeComplete on both axes and
			// leaves both positions at 0.
			Assert.Equal(0, PmacController.HomeXY());
			Assert.Equal(0, PmacController.UpdateAxisStateAll());
			Assert.True(PmacController.axisStatus1.HomeComplete && PmacController.axisStatus2.HomeComplete);
			Assert.Equal(new[] { 0.0, 0.0 }, PmacController.currentPos);

			Assert.Equal(0, PmacController.JOGMove(1, 1));
			// Direction 1 moves positive and 0 negative, as the signs of the two positions after
			// the stop show; while axis 1 jogs, IsFinishMove answers 2.
			Assert.Equal(0, PmacController.JOGMove(2, 0));
			Thread.Sleep(30);
			Assert.Equal(0, PmacController.UpdateAxisStateAll());
			Assert.Equal(2, PmacController.IsFinishMove(1, -100));
			Assert.Equal(0, PmacController.JOGStop(1));
			Assert.Equal(0, PmacController.StopAxis());
			Assert.Equal(0, WaitForStop(1, -100));
			Assert.Equal(0, WaitForStop(2, -100));
			double x = PmacController.currentPos[0];
			Assert.True(x > 0 && PmacController.currentPos[1] < 0);
			Thread.Sleep(20);
			// UpdateAxisPosAll refreshes currentPos on its own, and x is unchanged 20 ms after the
			// stop.
			Assert.Equal(0, PmacController.UpdateAxisPosAll());
			Assert.Equal(x, PmacController.currentPos[0]);

			// JOGMove refuses axis 3 with 2.
			Assert.Equal(2, PmacController.JOGMove(3, 1));
		}

		[Fact]
		public void StatusPollOnAnotherThreadKeepsItsOwnReplies()
		{
			// An assertion that fails on the poll thread is kept in pollError and checked on the
			// test thread, so it fails the test instead of escaping that thread.
			Exception pollError = null;
			var poll = new Thread(() =>
			{
				try
				{
					for (int i = 0; i < 2000; i++)
						Assert.Equal(0, PmacController.UpdateAxisStateAll());
				}
				catch (Exception e)
				{
					pollError = e;
				}
			});
			poll.Start();
			// ServerOnOrOff runs here for as long as the poll lasts, so the commands of the two
			// threads interleave and each must still get its own reply.
			while (poll.IsAlive)
				Assert.Equal(0, PmacController.ServerOnOrOff(1));
			Assert.Null(pollError);
		}

		[Fact]
		public void TrapMovesReachTheirTargets()
		{
			Assert.Equal(0, PmacController.TrapMoveAxis(1, 2.5, 0.01));
			Assert.Equal(0, PmacController.UpdateAxisStateAll());
			// IsFinishMove is nonzero right after TrapMoveAxis; once the axis stops it sits
			// exactly at 2.5, and IsFinishMove against 3 answers 4.
			Assert.NotEqual(0, PmacController.IsFinishMove(1, 2.5));
			Assert.Equal(0, WaitForStop(1, 2.5));
			Assert.Equal(2.5, PmacController.currentPos[0]);
			Assert.Equal(4, PmacController.IsFinishMove(1, 3));
			Assert.Equal(0, PmacController.TrapMoveAxis(3, 1));

			// TrapMoveTable sends axis 1 to its first value and axis 2 to its second.
			Assert.Equal(0, PmacController.TrapMoveTable(-1.25, 3));
			Assert.Equal(0, WaitForStop(1, -1.25));
			Assert.Equal(0, WaitForStop(2, 3));
			// With m_isStop set, IsFinishMove answers 0 even for a target of 100.
			PmacController.m_isStop = true;
			Assert.Equal(0, PmacController.IsFinishMove(1, 100));
		}
	}
}
