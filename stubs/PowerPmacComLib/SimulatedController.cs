// Stand-in for the Power PMAC controller itself, a device this machine does not have: motors 1
// and 2 kept in memory, answering the gpascii commands that PmacController sends in the reply
// forms it parses. Jog moves run at Motor[n].JogSpeed units per ms and positions follow the time
// elapsed. Commands are read without regard to case; one it does not know answers an error text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ODT.PowerPmacComLib
{
	internal static class SimulatedController
	{
		private class Motor
		{
			public bool AmpEna;
			public bool Homed;
			public bool Moving;
			/// <summary>+1 or -1 while jogging on; 0 while moving to Target.</summary>
			public int Direction;
			public double Target;
			public double Speed;
			public double StartPos;
			public double StartMs;
		}

		private static readonly object lockController = new object();
		private static readonly Motor[] motors = { new Motor(), new Motor() };
		private static readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static readonly Regex motorCommand = new Regex(@"^#(\d+)\s*(.*)$");
		private static readonly Regex motorElement = new Regex(@"^motor\[(\d+)\]\.(\w+)(\[0\])?$");

		public static string Answer(string command)
		{
			lock (lockController)
			{
				string text = command.Trim();
				string lower = text.ToLowerInvariant();
				Match match = motorCommand.Match(lower);
				if (lower == "#1..2 j/")
				{
					MotorCommand(1, "j/");
					return MotorCommand(2, "j/");
				}
				if (match.Success)
					return IsMotor(match.Groups[1].Value) ? MotorCommand(int.Parse(match.Groups[1].Value), match.Groups[2].Value.Replace(" ", "")) : NoMotor(match.Groups[1].Value);
				if (lower == "enable plc homexplc" || lower == "enable plc homeyplc")
				{
					Motor m = motors[lower == "enable plc homexplc" ? 0 : 1];
					m.Moving = false;
					m.StartPos = 0;
					m.Homed = true;
					return "";
				}
				if (lower.StartsWith("disable plc "))
					return "";
				if (lower == "&1b platformmove r")
				{
					MoveTo(motors[0], Value("PmacXAxisPos", 0), Value("Motor[1].JogSpeed", 1));
					MoveTo(motors[1], Value("PmacYAxisPos", 0), Value("Motor[2].JogSpeed", 1));
					return "";
				}
				int equals = text.IndexOf('=');
				string name = (equals < 0 ? text : text.Substring(0, equals)).Trim();
				match = motorElement.Match(name.ToLowerInvariant());
				if (match.Success && !IsMotor(match.Groups[1].Value))
					return NoMotor(match.Groups[1].Value);
				if (equals >= 0)
				{
					variables[name.ToLowerInvariant()] = text.Substring(equals + 1).Trim();
					return "";
				}
				return name + "=" + Query(name, match);
			}
		}

		private static bool IsMotor(string motor)
		{
			return motor == "1" || motor == "2";
		}

		private static string NoMotor(string motor)
		{
			return "error: no motor " + motor;
		}

		private static string Query(string name, Match element)
		{
			if (element.Success)
			{
				Motor m = motors[int.Parse(element.Groups[1].Value) - 1];
				Position(m);
				if (element.Groups[2].Value == "ampena")
					return m.AmpEna ? "1" : "0";
				if (element.Groups[2].Value == "status" && element.Groups[3].Success)
				{
					// Bit 11 in position and bit 14 desired velocity zero while standing, bit 15 homed.
					int status = (m.Moving ? 0 : (1 << 11) | (1 << 14)) | (m.Homed ? 1 << 15 : 0);
					return "$" + status.ToString("X");
				}
			}
			string value;
			return variables.TryGetValue(name.ToLowerInvariant(), out value) ? value : "error: unknown command " + name;
		}

		/// <summary>
		/// "j/" switches the amplifier on and holds the position, "k" kills it, "p" answers the
		/// position, "j+" and "j-" jog on, "j=p" moves to p.
		/// </summary>
		private static string MotorCommand(int number, string rest)
		{
			Motor m = motors[number - 1];
			double speed = Value("Motor[" + number + "].JogSpeed", 1);
			double target;
			if (rest == "p")
				return Position(m).ToString(CultureInfo.InvariantCulture);
			if (rest == "k" || rest == "j/")
			{
				m.StartPos = Position(m);
				m.Moving = false;
				m.AmpEna = rest == "j/";
			}
			else if (rest == "j+" || rest == "j-")
			{
				Start(m, speed);
				m.Direction = rest == "j+" ? 1 : -1;
			}
			else if (rest.StartsWith("j=") && double.TryParse(rest.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out target))
				MoveTo(m, target, speed);
			else
				return "error: unknown command #" + number + rest;
			return "";
		}

		private static void Start(Motor m, double speed)
		{
			m.StartPos = Position(m);
			m.StartMs = clock.Elapsed.TotalMilliseconds;
			m.Speed = speed;
			m.Moving = true;
			m.AmpEna = true;
		}

		private static void MoveTo(Motor m, double target, double speed)
		{
			Start(m, speed);
			m.Direction = 0;
			m.Target = target;
		}

		/// <summary>
		/// Brings the motor's position up to now and ends a move that has reached its target.
		/// </summary>
		private static double Position(Motor m)
		{
			if (!m.Moving)
				return m.StartPos;
			double travelled = (clock.Elapsed.TotalMilliseconds - m.StartMs) * m.Speed;
			if (m.Direction != 0)
				return m.StartPos + m.Direction * travelled;
			if (travelled < Math.Abs(m.Target - m.StartPos))
				return m.StartPos + Math.Sign(m.Target - m.StartPos) * travelled;
			m.StartPos = m.Target;
			m.Moving = false;
			return m.StartPos;
		}

		private static double Value(string name, double fallback)
		{
			string text;
			double value;
			return variables.TryGetValue(name.ToLowerInvariant(), out text)
				&& double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}
	}
}
