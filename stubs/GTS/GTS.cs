// Stand-in for the Googol GTS motion card's API, which this machine has neither the card nor the
// driver for: a simulated 8-axis card kept in memory, with only the members GTSController calls.
// Moves need the servo on; a trap move runs toward its target at |vel| pulses per ms, a jog runs
// on at vel pulses per ms, and positions follow the time elapsed (acceleration is left out). The
// machine's sensors are the card's inputs: set them through GTS.Sensors.
using System;
using System.Diagnostics;

namespace MVC.BLL
{
	public static class GTS
	{
		public struct TTrapPrm
		{
			public double acc;
			public double dec;
			public double velStart;
			public short smoothTime;
		}

		public struct TJogPrm
		{
			public double acc;
			public double dec;
			public double smooth;
		}

		/// <summary>
		/// The inputs that the machine's sensors drive.
		/// </summary>
		public class TSensors
		{
			/// <summary>Input word of each input group, indexed by the group that GT_GetDi reads.</summary>
			public int[] Di = new int[8];
			/// <summary>Home input of each axis, bit (axis - 1); a capture fires once it is on.</summary>
			public int Home;
			/// <summary>Analog input of channels 1 to 8, indexed by channel - 1.</summary>
			public double[] Adc = new double[8];
		}

		public static TSensors Sensors = new TSensors();

		private const int AxisCount = 8;
		private const short ModeTrap = 0, ModeJog = 1;

		private class Axis
		{
			public bool ServoOn;
			public bool Moving;
			public short Mode = ModeTrap;
			public TTrapPrm TrapPrm;
			public TJogPrm JogPrm;
			public int Target;
			public double Vel;
			public double StartPos;
			public double StartMs;
			public bool CaptureArmed;
			public short CaptureStatus;
			public int CapturePos;
		}

		private static readonly Axis[] axes = NewAxes();
		private static readonly int[] doValue = new int[16];
		private static readonly short[] dacValue = new short[AxisCount];
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		private static Axis[] NewAxes()
		{
			Axis[] list = new Axis[AxisCount];
			for (int i = 0; i < AxisCount; i++)
				list[i] = new Axis();
			return list;
		}

		private static double NowMs
		{
			get { return clock.Elapsed.TotalMilliseconds; }
		}

		/// <summary>
		/// Brings the axis's position up to now and ends a trap move that has reached its target.
		/// </summary>
		private static double Position(Axis a)
		{
			if (!a.Moving)
				return a.StartPos;
			double elapsed = NowMs - a.StartMs;
			if (a.Mode == ModeJog)
				return a.StartPos + a.Vel * elapsed;
			double travelled = Math.Abs(a.Vel) * elapsed;
			double distance = a.Target - a.StartPos;
			if (travelled < Math.Abs(distance))
				return a.StartPos + Math.Sign(distance) * travelled;
			a.StartPos = a.Target;
			a.Moving = false;
			return a.StartPos;
		}

		private static void Halt(Axis a)
		{
			a.StartPos = Position(a);
			a.Moving = false;
		}

		private static uint Clock()
		{
			return (uint)NowMs;
		}

		public static short GT_Open(short channel, short param) { return 0; }
		public static short GT_Close() { return 0; }
		public static short GT_Reset() { return 0; }
		public static short GT_LoadConfig(string file) { return 0; }
		public static short GT_ClrSts(short axis, short count) { return 0; }
		public static short GT_LmtsOn(short axis, short limitType) { return 0; }
		public static short GT_LmtsOff(short axis, short limitType) { return 0; }
		public static short GT_ComparePulse(short level, short outputType, short time) { return 0; }

		public static short GT_AxisOn(short axis)
		{
			axes[axis - 1].ServoOn = true;
			return 0;
		}

		/// <summary>
		/// An axis without servo cannot move on, so it stops where it stands.
		/// </summary>
		public static short GT_AxisOff(short axis)
		{
			Halt(axes[axis - 1]);
			axes[axis - 1].ServoOn = false;
			return 0;
		}

		/// <summary>
		/// The profile mode is refused (1) while the axis moves.
		/// </summary>
		private static short SetMode(short axis, short mode)
		{
			Axis a = axes[axis - 1];
			Position(a);
			if (a.Moving)
				return 1;
			a.Mode = mode;
			return 0;
		}

		public static short GT_PrfTrap(short axis) { return SetMode(axis, ModeTrap); }
		public static short GT_PrfJog(short axis) { return SetMode(axis, ModeJog); }

		public static short GT_GetTrapPrm(short axis, out TTrapPrm prm)
		{
			prm = axes[axis - 1].TrapPrm;
			return 0;
		}

		public static short GT_SetTrapPrm(short axis, ref TTrapPrm prm)
		{
			axes[axis - 1].TrapPrm = prm;
			return 0;
		}

		public static short GT_GetJogPrm(short axis, out TJogPrm prm)
		{
			prm = axes[axis - 1].JogPrm;
			return 0;
		}

		public static short GT_SetJogPrm(short axis, ref TJogPrm prm)
		{
			axes[axis - 1].JogPrm = prm;
			return 0;
		}

		public static short GT_SetPos(short axis, int pos)
		{
			axes[axis - 1].Target = pos;
			return 0;
		}

		public static short GT_SetVel(short axis, double vel)
		{
			axes[axis - 1].Vel = vel;
			return 0;
		}

		/// <summary>
		/// Starts the axes of the mask from where they stand; 1 when one of them has its servo off.
		/// </summary>
		public static short GT_Update(int mask)
		{
			short result = 0;
			for (int i = 0; i < AxisCount; i++)
			{
				if ((mask & (1 << i)) == 0)
					continue;
				Axis a = axes[i];
				if (!a.ServoOn)
				{
					result = 1;
					continue;
				}
				a.StartPos = Position(a);
				a.StartMs = NowMs;
				a.Moving = true;
			}
			return result;
		}

		public static short GT_Stop(int mask, int option)
		{
			for (int i = 0; i < AxisCount; i++)
			{
				if ((mask & (1 << i)) != 0)
					Halt(axes[i]);
			}
			return 0;
		}

		public static short GT_ZeroPos(short axis, short count)
		{
			for (int i = axis - 1; i < axis - 1 + count; i++)
			{
				Position(axes[i]);
				axes[i].StartPos = 0;
				axes[i].StartMs = NowMs;
			}
			return 0;
		}

		/// <summary>
		/// Bit 0x200: servo on; bit 0x400: moving.
		/// </summary>
		public static short GT_GetSts(short axis, out int sts, short count, out uint clock)
		{
			Axis a = axes[axis - 1];
			Position(a);
			sts = (a.ServoOn ? 0x200 : 0) | (a.Moving ? 0x400 : 0);
			clock = Clock();
			return 0;
		}

		public static short GT_GetPrfPos(short axis, out double value, short count, out uint clock)
		{
			value = Position(axes[axis - 1]);
			clock = Clock();
			return 0;
		}

		public static short GT_GetDi(short diType, out int value)
		{
			value = Sensors.Di[diType];
			return 0;
		}

		public static short GT_GetDo(short doType, out int value)
		{
			value = doValue[doType];
			return 0;
		}

		public static short GT_SetDoBit(short doType, short doIndex, short value)
		{
			if (value != 0)
				doValue[doType] |= 1 << doIndex;
			else
				doValue[doType] &= ~(1 << doIndex);
			return 0;
		}

		public static short GT_SetDac(short dac, ref short value, short count)
		{
			dacValue[dac - 1] = value;
			return 0;
		}

		public static short GT_GetAdc(short adc, out double value, short count, out uint clock)
		{
			value = Sensors.Adc[adc - 1];
			clock = Clock();
			return 0;
		}

		public static short GT_SetCaptureMode(short axis, short mode)
		{
			Axis a = axes[axis - 1];
			a.CaptureArmed = true;
			a.CaptureStatus = 0;
			return 0;
		}

		/// <summary>
		/// Status 0 until the axis's home input comes on; then 1, with the position it came on at.
		/// </summary>
		public static short GT_GetCaptureStatus(short axis, out short status, out int value, short count, out uint clock)
		{
			Axis a = axes[axis - 1];
			if (a.CaptureArmed && (Sensors.Home & (1 << (axis - 1))) != 0)
			{
				a.CaptureArmed = false;
				a.CaptureStatus = 1;
				a.CapturePos = (int)Math.Round(Position(a));
			}
			status = a.CaptureStatus;
			value = a.CapturePos;
			clock = Clock();
			return 0;
		}
	}
}
