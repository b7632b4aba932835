/*
 * Tests the static read and write helpers of CIniFileProcess against a temporary INI file whose
 * name carries a new GUID per test instance, so tests never share a file; Dispose deletes it
 * afterwards.
 */
using System;
using System.IO;
using MVC.DAL;
using Xunit;

namespace MVC.Tests
{
	public class CIniFileProcessTests : IDisposable
	{
		readonly string file = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid() + ".ini");

		public void Dispose()
		{
			// File.Delete does not throw when a test never created the file.
			File.Delete(file);
		}

		[Fact]
		public void ValuesAreWrittenAndReadBack()
		{
			Assert.Equal(0, CIniFileProcess.WriteIniString("Machine", "Name", "左侧机台", file));
			Assert.Equal(0, CIniFileProcess.WriteIniInt("Machine", "Side", 2, file));
			Assert.Equal(0, CIniFileProcess.WriteIniInt64("Machine", "Count", 12345678901L, file));
			Assert.Equal(0, CIniFileProcess.WriteIniDB("Laser", "Power", 18.5, file));
			Assert.Equal("左侧机台", CIniFileProcess.ReadIniString("Machine", "Name", "", file));
			// Section and key names match regardless of case: "machine" and "SIDE" find the value
			// written under Machine and Side.
			Assert.Equal(2, CIniFileProcess.ReadIniInt("machine", "SIDE", 0, file));
			Assert.Equal(12345678901L, CIniFileProcess.ReadIniInt64("Machine", "Count", 0, file));
			Assert.Equal(18.5, CIniFileProcess.ReadIniDB("Laser", "Power", 0, file));
		}

		[Fact]
		public void MissingKeyGivesTheDefaultAndTextIsNoNumber()
		{
			Assert.Equal("none", CIniFileProcess.ReadIniString("Machine", "Name", "none", file));
			// Spaces around key and value are trimmed, so " Side = left " reads back as "left".
			File.WriteAllText(file, "[Machine]\r\n Side = left \r\n");
			Assert.Equal(7, CIniFileProcess.ReadIniInt("Machine", "Missing", 7, file));
			Assert.Equal(7, CIniFileProcess.ReadIniInt("Other", "Side", 7, file));
			Assert.Equal("left", CIniFileProcess.ReadIniString("Machine", "Side", "", file));
			// Text that is no number yields 0 from the integer and double readers, not the default
			// 7, which is used only for a missing section or key.
			Assert.Equal(0, CIniFileProcess.ReadIniInt("Machine", "Side", 7, file));
			Assert.Equal(0.0, CIniFileProcess.ReadIniDB("Machine", "Side", 7, file));
		}

		[Fact]
		public void SecondWriteReplacesTheFirstAndKeepsTheRest()
		{
			File.WriteAllText(file, "; settings\r\n[A]\r\nx=1\r\ny=2\r\n\r\n[B]\r\nx=3\r\n");
			// Writing X replaces x in place with the new casing, a new key z goes after its
			// section's last key ahead of the blank line, a new section C is appended at the end,
			// and the leading comment survives.
			CIniFileProcess.WriteIniInt("A", "X", 10, file);
			CIniFileProcess.WriteIniInt("A", "z", 4, file);
			CIniFileProcess.WriteIniString("C", "w", "5", file);
			Assert.Equal("; settings\r\n[A]\r\nX=10\r\ny=2\r\nz=4\r\n\r\n[B]\r\nx=3\r\n[C]\r\nw=5\r\n", File.ReadAllText(file));
		}
	}
}
