using System;
using System.IO;
using System.Reflection;

namespace MVC.Tests
{
	/// <summary>
	/// xunit runs the tests in an AppDomain whose base directory, under Mono, lacks the trailing
	/// separator that a program's own domain has; the libraries append "ParameterData\..." and
	/// "DATAFILE\..." to it directly. This gives the test domain the separator.
	/// </summary>
	static class Harness
	{
		static Harness()
		{
			var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(AppDomain.CurrentDomain);
			if (!setup.ApplicationBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
				setup.ApplicationBase += Path.DirectorySeparatorChar;
		}

		public static string BaseDirectory
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
	}
}
