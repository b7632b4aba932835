using System;
using System.Globalization;
using System.Text;
using System.Runtime.InteropServices;
namespace MVC.DAL
{
	/// <summary>
	/// Static wrappers over the Win32 private-profile INI functions. Readers return a fallback
	/// value instead of throwing, and writers return 0 or 1.
	/// </summary>
	public class CIniFileProcess
	{
		#region 写ini文件

		/// <summary>
		/// ini文件操作类 创建
		/// 需要Using System.Runtime.InteropServices;
		/// 需要[DllImport("kernel32")]
		/// private static extern long WritePrivateProfileString(string section, string key,string val, string filePath);
		/// </summary>
		/// <PARM name="section">节点名称[如[TypeName]]</PARM>
		/// <PARM name="key">键</PARM>
		/// <PARM name="val">值</PARM>
		/// <PARM name="filePath">路径</PARM>  
		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section, string key,
		string val, string filePath);

		/// <summary>
		/// ini文件操作类 创建
		/// 需要Using System.Runtime.InteropServices;
		/// 需要[DllImport("kernel32")]
		/// private static extern long GetPrivateProfileString(string section, string key,string def, StringBuilder retVal,int size, string filePath); 
		/// </summary>
		/// <PARM name="section">节点名称[如[TypeName]]</PARM>
		/// <PARM name="key">键</PARM>
		/// <PARM name="def">值</PARM>
		/// <PARM name="retVal">stringbulider对象</PARM>
		/// <PARM name="size">字节大小</PARM>
		/// <PARM name="filePath">路径</PARM> 
		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, int nSize, string lpFileName);


		/// <summary>
		/// ini文件操作类 创建
		/// 需要Using System.Runtime.InteropServices;
		/// 需要[DllImport("KERNEL32.DLL", CharSet = CharSet.Auto )]
		/// private static extern uint GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName); 
		/// </summary>
		/// <PARM name="section">节点名称[如[TypeName]]</PARM>
		/// <PARM name="key">键</PARM>
		/// <PARM name="def">值</PARM>
		/// <PARM name="retVal">stringbulider对象</PARM>
		/// <PARM name="size">字节大小</PARM>
		/// <PARM name="filePath">路径</PARM> 
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern uint GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName);
		#endregion

		/// <summary>
		/// Values longer than 1023 characters are cut off, since the buffer is 1024 characters
		/// including the terminator.
		/// </summary>
		public static string ReadIniString(string section, string key, string def, string filePath)
		{
			StringBuilder temp = new StringBuilder(1024);
			try
			{

				GetPrivateProfileString(section, key, def, temp, 1024,
				 filePath);
			}
			catch
			{
			}
			return temp.ToString();
		}


		/// <summary>
		/// If the stored text is not an integer, the result is 0, not def. def only applies when
		/// the key is missing.
		/// </summary>
		public static int ReadIniInt(string section, string key, int def, string filePath)
		{
			StringBuilder temp = new StringBuilder(1024);
			int intReslut = 0;
			try
			{
				GetPrivateProfileString(section, key, def.ToString(), temp, 1024,
				filePath);
				intReslut = int.Parse(temp.ToString());
			}
			catch
			{

			}
			return intReslut;
		}



		public static long ReadIniInt64(string section, string key, long def, string filePath)
		{
			StringBuilder temp = new System.Text.StringBuilder(1024);
			long intReslut = 0;
			try
			{
				GetPrivateProfileString(section, key, def.ToString(), temp, 1024,
				filePath);
				intReslut = long.Parse(temp.ToString());
			}
			catch { }
			return intReslut;
		}


		/// <summary>
		/// Parsing uses the invariant culture, as does the write in WriteIniDB, so a file reads
		/// the same under every culture.
		/// </summary>
		public static double ReadIniDB(string section, string key, double def, string filePath)
		{
			StringBuilder temp = new StringBuilder(1024);
			double doubleReslut = 0;
			try
			{
				GetPrivateProfileString(section, key, def.ToString(CultureInfo.InvariantCulture), temp, 1024
				, filePath);
				doubleReslut = double.Parse(temp.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			catch
			{
			}
			return doubleReslut;
		}



		/// <summary> 
		/// 写INI文件方法（由于几种数据都可以转化为String型，所以只写了这一个写入方法）
		/// </summary> 
		/// <param name="section">段落</param> 
		/// <param name="key">关键字</param> 
		/// <param name="value">值</param>  
		public static int WriteIniString(string section, string key, string value, string filePath)
		{
			int intReslut = 1;
			try
			{
				// A failed write, such as a read-only file, returns 0 from Win32 and gives 1 here.
				if (WritePrivateProfileString(section, key, value, filePath) != 0)
					intReslut = 0;
			}
			catch (Exception)
			{

				intReslut = 1;
			}
			return intReslut;

		}

		/// <summary> 
		/// 写INI文件方法（由于几种数据都可以转化为String型，所以只写了这一个写入方法）
		/// </summary> 
		/// <param name="section">段落</param> 
		/// <param name="key">关键字</param> 
		/// <param name="value">值</param>  
		public static int WriteIniInt(string section, string key, int value, string filePath)
		{
			int intReslut = 1;
			try
			{
				if (WritePrivateProfileString(section, key, value.ToString(), filePath) != 0)
					intReslut = 0;
			}
			catch (Exception)
			{

				intReslut = 1;
			}
			return intReslut;

		}

		public static int WriteIniInt64(string section, string key, long value, string filePath)
		{
			int intReslut = 1;
			try
			{
				if (WritePrivateProfileString(section, key, value.ToString(), filePath) != 0)
					intReslut = 0;
			}
			catch (Exception)
			{

				intReslut = 1;
			}
			return intReslut;

		}

		public static int WriteIniDB(string section, string key, double value, string filePath)
		{
			int intReslut = 1;
			try
			{
				if (WritePrivateProfileString(section, key, value.ToString(CultureInfo.InvariantCulture), filePath) != 0)
					intReslut = 0;
			}
			catch (Exception)
			{

				intReslut = 1;
			}
			return intReslut;
		}
	}
}
