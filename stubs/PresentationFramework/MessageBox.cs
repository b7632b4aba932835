// Stand-in for WPF's PresentationFramework, which Mono does not have: only the
// System.Windows.MessageBox.Show overloads that MVC.DAL's SqliteAssist calls. It writes the
// message to standard error and returns at once, as if the box had been closed with OK.
using System;

namespace System.Windows
{
	public enum MessageBoxResult
	{
		OK = 1
	}

	public static class MessageBox
	{
		public static MessageBoxResult Show(string messageBoxText)
		{
			return Show(messageBoxText, "");
		}

		public static MessageBoxResult Show(string messageBoxText, string caption)
		{
			Console.Error.WriteLine("MessageBox [" + caption + "] " + messageBoxText);
			return MessageBoxResult.OK;
		}
	}
}
