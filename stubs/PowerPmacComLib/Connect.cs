// Stand-in for the Power PMAC communication library, which no registry serves: only the types and
// members that MVC.BLL's PmacController uses. A gpascii connection talks to the simulated
// controller in SimulatedController.cs, and only at this machine's address.
using System.Collections.Generic;

namespace ODT.PowerPmacComLib
{
	public enum Status
	{
		OK,
		Error
	}

	public interface ISyncGpasciiCommunicationInterface
	{
		bool ConnectGpAscii(string ipAddress, int port, string userName, string password);
		Status GetResponse(string command, ref string response);
		Status GetResponse(List<string> commands, ref List<string> responses);
		void DisconnectGpascii();
	}

	public interface IFTPClientInterface
	{
		void DisconnectFTP();
	}

	public interface ISyncTerminalCommunicationInterface
	{
		void DisconnectTerminal();
	}

	public static class Connect
	{
		public static ISyncGpasciiCommunicationInterface CreateSyncGpascii()
		{
			return new GpasciiConnection();
		}
	}

	/// <summary>
	/// One gpascii link to the controller; it answers only while connected.
	/// </summary>
	internal class GpasciiConnection : ISyncGpasciiCommunicationInterface
	{
		private bool connected;

		public bool ConnectGpAscii(string ipAddress, int port, string userName, string password)
		{
			connected = ipAddress == "127.0.0.1" || ipAddress == "localhost";
			return connected;
		}

		public Status GetResponse(string command, ref string response)
		{
			if (!connected)
				return Status.Error;
			response = SimulatedController.Answer(command);
			return Status.OK;
		}

		public Status GetResponse(List<string> commands, ref List<string> responses)
		{
			if (!connected)
				return Status.Error;
			responses = new List<string>();
			foreach (string command in commands)
				responses.Add(SimulatedController.Answer(command));
			return Status.OK;
		}

		public void DisconnectGpascii()
		{
			connected = false;
		}
	}
}
