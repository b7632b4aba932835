/*
 * Exercises GTSController against GTS, whose Sensors object the tests fill in to stand for the
 * card's digital inputs, home switches and analog channels. xunit builds a new instance per test,
 * so each test gets a new sensor object and a card opened by the constructor. Position reads
 * encPositionCurr only after UpdateCurrPos. Queue posts actions to the test thread's dispatcher so
 * they run while a blocking call such as homing is waiting.
 */
using System;
using System.Windows.Threading;
using MVC.BLL;
using Xunit;

namespace MVC.Tests
{
	public class GTSControllerTests
	{
		public GTSControllerTests()
		{
			// A new sensor object per test keeps the Di, Home and Adc values set by one test out
			// of the next; it is assigned before InitMotionController runs.
			GTS.Sensors = new GTS.TSensors();
			Assert.Equal(0, GTSController.InitMotionController());
		}

		static double Position(short axis)
		{
			// Axes are numbered from 1 while encPositionCurr is indexed from 0, so axis 4 reads
			// encPositionCurr[3]; the array is read only after UpdateCurrPos is asserted to return
			// an empty string.
			Assert.Equal("", GTSController.UpdateCurrPos());
			return GTSController.encPositionCurr[axis - 1];
		}

		static void Queue(Action action)
		{
			// BeginInvoke only queues the action; it runs when this thread's dispatcher processes
			// its queue, which the tests rely on the waiting controller call doing.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, action);
		}

		[Fact]
		public void CardOpensSwitchesServosAndCloses()
		{
			// With all servos off, a trap move on axis 8 is refused with 1 and is accepted with 0
			// once all are on; the single-axis pair repeats this for axis 1, and after the card is
			// closed axis 2 is refused too.
			Assert.Equal(0, GTSController.AxisOffALL());
			Assert.Equal(1, GTSController.Trap(8, 100, 100));
			Assert.Equal(0, GTSController.AxisOnALL());
			Assert.Equal(0, GTSController.Trap(8, 100, 100));
			Assert.Equal(0, GTSController.AxisOff(1));
			Assert.Equal(1, GTSController.Trap(1, 100, 100));
			Assert.Equal(0, GTSController.AxisOn(1));
			Assert.Equal(0, GTSController.Trap(1, 100, 100));
			Assert.Equal(0, GTSController.CloseMotionController());
			Assert.Equal(1, GTSController.Trap(2, 100, 100));
			// Error text starts with the code in brackets; an unknown code such as 99 gets a fixed
			// message after its bracket.
			Assert.StartsWith("[-6]:", GTSController.GetErrorMessage(-6));
			Assert.StartsWith("[99]:未知的错误号", GTSController.GetErrorMessage(99));
		}

		[Fact]
		public void GuardedCallsAnswerMinusOneWhileTheCardIsNotOpen()
		{
			// Clearing m_bIsUseIO is enough to make every guarded call below answer -1, and the
			// two boolean reads answer false, even though the constructor opened the card.
			GTSController.m_bIsUseIO = false;
			Assert.Equal(-1, GTSController.AxisOn(1));
			Assert.Equal(-1, GTSController.AxisOff(1));
			Assert.Equal(-1, GTSController.AxisOnALL());
			Assert.Equal(-1, GTSController.AxisOffALL());
			Assert.Equal(-1, GTSController.Trap(1, 100));
			Assert.Equal(-1, GTSController.Jog(1));
			Assert.Equal(-1, GTSController.IsAxisMotionCompleted(1));
			Assert.Equal(-1, GTSController.StopAxis(1));
			Assert.Equal(-1, GTSController.StopAllMotion());
			Assert.Equal(-1, GTSController.GT_SetDac(1, 100));
			Assert.Equal(-1, GTSController.QueryIOBitAll(0));
			Assert.Equal(-1, GTSController.ChannelOutPutBit(1, true));
			Assert.Equal(-1, GTSController.SetIO(1, 1));
			Assert.False(GTSController.QueryIOBit(1, 0));
			Assert.False(GTSController.GetIO(1));
		}

		[Fact]
		public void TrapReachesItsTargetAndAnalogInputsAreRead()
		{
			GTS.Sensors.Adc[0] = 1.5;
			GTS.Sensors.Adc[2] = 2.0;
			// IsAxisMotionCompleted returns here only once the move is done: the position is short
			// of 1000 right after Trap and exactly 1000 after the check.
			Assert.Equal(0, GTSController.Trap(1, 1000, 5));
			Assert.NotEqual(1000, Position(1));
			Assert.Equal(0, GTSController.IsAxisMotionCompleted(1));
			Assert.Equal(1000, Position(1));
			// encADICurr is read after Position has called UpdateCurrPos; channel 2 reads back the
			// 2.0 set above, while channel 0 is expected at 1.1 rather than the 1.5 that was set.
			Assert.Equal(1.1, GTSController.encADICurr[0], 6);
			Assert.Equal(2.0, GTSController.encADICurr[2], 6);
		}

		[Fact]
		public void JogRunsUntilStoppedAndTrapTakesOverAJog()
		{
			DateTime start = DateTime.Now;
			Assert.Equal(0, GTSController.Jog(2, 2));
			// Delay must wait at least its argument in milliseconds; the jog keeps running during
			// it, so axis 2 has left zero by the time it is stopped.
			GTSController.Delay(30);
			Assert.True((DateTime.Now - start).TotalMilliseconds >= 30);
			Assert.Equal(0, GTSController.StopAxis(2));
			double stopped = Position(2);
			Assert.True(stopped > 0);
			// After StopAxis the position holds: a read 20 ms later equals the first one.
			GTSController.Delay(20);
			Assert.Equal(stopped, Position(2));
			Assert.Equal(0, GTSController.IsAxisMotionCompleted(2));

			Assert.Equal(0, GTSController.Jog(3, -2));
			// A trap move issued while axis 3 jogs in the negative direction replaces the jog and
			// ends exactly at 100.
			Assert.Equal(0, GTSController.Trap(3, 100, 50));
			Assert.Equal(0, GTSController.IsAxisMotionCompleted(3));
			Assert.Equal(100, Position(3));

			// StopMotion ends a single jog and StopAllMotion ends both jogs on axes 5 and 6; each
			// axis then reports completed.
			GTSController.Jog(4, 2);
			Assert.Equal(0, GTSController.StopMotion(4));
			Assert.Equal(0, GTSController.IsAxisMotionCompleted(4));
			GTSController.Jog(5, 2);
			GTSController.Jog(6, 2);
			Assert.Equal(0, GTSController.StopAllMotion());
			Assert.Equal(0, GTSController.IsAxisMotionCompleted(5));
			Assert.Equal(0, GTSController.IsAxisMotionCompleted(6));
		}

		[Fact]
		public void HomingEndsAtZeroOnceItsSensorsComeOn()
		{
			// The three axes are first moved to 300 so that homing has distance to cover back to
			// zero.
			GTSController.Trap(4, 300, 100);
			GTSController.Trap(5, 300, 100);
			GTSController.Trap(6, 300, 100);
			GTSController.IsAxisMotionCompleted(6);
			// The masks set bit axis−1: 0x8 is axis 4, 0x10 axis 5, 0x20 axis 6. The Z search for
			// axis 6 also waits for its bit in group 0, which Queue sets later.
			GTS.Sensors.Di[1] = 0x8 | 0x10;
			GTS.Sensors.Home = 0x8 | 0x20;
			Assert.Equal(0, GTSController.GoHome(4));
			Assert.Equal(0, Position(4));
			Assert.Equal(0, GTSController.GoHomeAP(5));
			Assert.Equal(0, Position(5));
			// The Z search runs until its sensor (input group 0) comes on.
			Queue(() => GTS.Sensors.Di[0] = 0x20);
			Assert.Equal(0, GTSController.GoHomeZ(6));
			Assert.Equal(0, Position(6));
		}

		[Fact]
		public void StopDuringHomingEndsItWithItsAbortCode()
		{
			// Each queued stop runs while the homing call waits and aborts it: with no sensor on,
			// the Z search returns -1, but once 0x40 (axis 7) is on in group 0 it returns -110
			// instead.
			Queue(() => GTSController.StopAxis(7));
			Assert.Equal(-1, GTSController.GoHomeZ(7));
			GTS.Sensors.Di[0] = 0x40;
			Queue(() => GTSController.StopAxis(7));
			Assert.Equal(-110, GTSController.GoHomeZ(7));
			// GoHome is ended by StopAllMotion and GoHomeAP by StopAxis, both with -1, and the
			// axis is left reporting completed.
			Queue(() => GTSController.StopAllMotion());
			Assert.Equal(-1, GTSController.GoHome(7));
			Queue(() => GTSController.StopAxis(7));
			Assert.Equal(-1, GTSController.GoHomeAP(7));
			Assert.Equal(0, GTSController.IsAxisMotionCompleted(7));
		}

		[Fact]
		public void OutputsReadBackAndInputsAreReadInverted()
		{
			// Output channels map to bits by their own number, not number−1: channels 3 and 5 give
			// 0x8 | 0x20 = 0x28 in group 1.
			Assert.Equal(0, GTSController.ChannelOutPutBit(3, true));
			Assert.Equal(0, GTSController.SetIO(5, 1));
			Assert.Equal(0x28, GTSController.QueryIOBitAll(1));
			Assert.True(GTSController.QueryIOBit(3, 1));
			Assert.Equal(0, GTSController.ChannelOutPutBit(3, false));
			// This bare QueryIOBitAll refreshes group 1 before the single-bit reads check that
			// channel 3 is off and channel 5 is still on.
			GTSController.QueryIOBitAll(1);
			Assert.False(GTSController.QueryIOBit(3, 1));
			Assert.True(GTSController.QueryIOBit(5, 1));

			// 0x4 in Di[4] shows as bit 2 of input group 0: QueryIOBit reports it set, while GetIO
			// reports the opposite, false for the set bit 2 and true for the clear bit 1.
			GTS.Sensors.Di[4] = 0x4;
			Assert.Equal(0x4, GTSController.QueryIOBitAll(0));
			Assert.True(GTSController.QueryIOBit(2, 0));
			Assert.False(GTSController.QueryIOBit(5, 0));
			Assert.False(GTSController.GetIO(2));
			Assert.True(GTSController.GetIO(1));
			// The analog output and compare-pulse calls only need to return 0 here.
			Assert.Equal(0, GTSController.GT_SetDac(1, 1000));
			Assert.Equal(0, GTSController.GT_ComparePulse(1, 12, 500));
		}
	}
}
