/*
 * Checks that DistanceControl sends light values over a port named COM7. socat links two
 * pseudo-terminals named COM7 and COM7.peer in the working directory, and the test reads from the
 * peer what was written to COM7.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MVC.BLL;
using Xunit;

namespace MVC.Tests
{
	public class DistanceControlTests
	{
		// The light controller's side of the socat line whose other end is the file COM7.
		static string Read(FileStream peer, int count)
		{
			var buffer = new byte[count];
			// FileStream.Read can return fewer bytes than asked, so the loop runs until count
			// bytes have come; running it on a task lets the 5 s wait fail the test instead of
			// blocking.
			var read = Task.Run(() =>
			{
				int done = 0;
				while (done < count)
					done += peer.Read(buffer, done, count - done);
			});
			Assert.True(read.Wait(5000), "nothing arrived at the light controller");
			return Encoding.ASCII.GetString(buffer);
		}

		[Fact]
		public void LightValuesGoOutOnCom7OnceThePortIsOpen()
		{
			// Old links are removed first, so the wait below ends only once this socat has made
			// both.
			File.Delete("COM7");
			File.Delete("COM7.peer");
			var socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM7 pty,raw,echo=0,link=COM7.peer") { UseShellExecute = false });
			try
			{
				// Waits up to 500 × 10 ms = 5 s for both links.
				for (int i = 0; i < 500 && !(File.Exists("COM7") && File.Exists("COM7.peer")); i++)
					Thread.Sleep(10);
				using (var peer = new FileStream("COM7.peer", FileMode.Open, FileAccess.Read))
				{
					// Writing before InitLightControl fails.
					Assert.False(DistanceControl.SerialPortWrite(5, 0));
					Assert.True(DistanceControl.InitLightControl());
					Assert.True(DistanceControl.SerialPortWrite(5, 0));
					// The frame is S, a letter for the channel (0 gives A, 1 gives B), the value
					// as four zero-padded digits, then #: 125 on channel 1 gives SB0125#, seven
					// bytes.
					Assert.Equal("SA0005#", Read(peer, 7));
					Assert.True(DistanceControl.SerialPortWrite(125, 1));
					Assert.Equal("SB0125#", Read(peer, 7));
					// A second start opens the port again.
					Assert.True(DistanceControl.InitLightControl());
					Assert.True(DistanceControl.SerialPortWrite(7, 0));
					Assert.Equal("SA0007#", Read(peer, 7));
				}
			}
			finally
			{
				// socat is stopped even when an assertion fails.
				socat.Kill();
				socat.WaitForExit();
			}
		}
	}
}
