/*
 * xUnit tests of the DAL's parameter loading, SqliteAssist's database helpers and UiInfo's message
 * log, run against real files under Harness.BaseDirectory. One AxisInfoTests test rewrites
 * ParameterData/AxisInfo.lvc in place and restores the shipped text in a finally block. The
 * SqliteAssistTests constructor, which xUnit runs before every test, deletes and rebuilds the
 * DATAFILE folder, so each test starts with only the seeded admin user and an empty DATA_LOG.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using MVC.DAL;
using Xunit;

// The libraries keep static state (SqliteAssist.connection, the controllers).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MVC.Tests
{
	public class AxisInfoTests
	{
		static readonly string ParameterFile = Harness.BaseDirectory + "ParameterData/AxisInfo.lvc";

		[Fact]
		public void ShippedFileLoadsTheDefaults()
		{
			Assert.Equal(0, AxisInfo.InitAxisParam());
			// 0 means a clean load; the shipped file defines six axes, and position entries are
			// indexed from 0, so index 19 carries the 019 prefix.
			Assert.Equal(6, AxisInfo.m_SingleAxisInfo.Length);
			Assert.Equal(2000.0, AxisInfo.m_SingleAxisInfo[5].PulseTOMM);
			Assert.Equal("019-Z1光圈位2(APE1)", AxisInfo.m_loadPositonInfoList[19].PositonShowName);
			Assert.Equal("0,0,0,0,0,0", AxisInfo.m_loadPositonInfoList[34].PositonValueString);
			Assert.Equal(1090.0, AxisInfo.m_MachinePositionDistance.YMoveMaxRange);
			Assert.Equal(50.0, AxisInfo.m_LightParameterValue[5].thresholdValue);
			Assert.Equal(3, AxisInfo.m_SystemParameter.ComboBoxGalvoCalibrtionAPEPos);
		}

		[Fact]
		public void FileValuesOverTheDefaultsAndBrokenFileKeepsThem()
		{
			string shipped = File.ReadAllText(ParameterFile);
			try
			{
				// Dropping the TemplateType key still returns 0, so a missing key keeps its
				// default without counting as an error.
				File.WriteAllText(ParameterFile, shipped.Replace("\"XMoveMaxRange\": 910.0", "\"XMoveMaxRange\": 500.5")
					.Replace("\"DistanceImage1\": \"0,0\"", "\"DistanceImage1\": \"12.5,3\"").Replace(", \"TemplateType\": 0", ""));
				Assert.Equal(0, AxisInfo.InitAxisParam());
				Assert.Equal(500.5, AxisInfo.m_MachinePositionDistance.XMoveMaxRange);
				Assert.Equal(new System.Windows.Point(12.5, 3), AxisInfo.m_MachinePositionDistance.DistanceImage1);

				// A non-numeric HomeMode makes the load return 1, and XMoveMaxRange is back at
				// 910.0 rather than the 500.5 of the previous call, so every call resets to
				// defaults first and this failure keeps the file's 500.5 out.
				File.WriteAllText(ParameterFile, shipped.Replace("\"HomeMode\": 0", "\"HomeMode\": \"x\"").Replace("\"XMoveMaxRange\": 910.0", "\"XMoveMaxRange\": 500.5"));
				Assert.Equal(1, AxisInfo.InitAxisParam());
				Assert.Equal(910.0, AxisInfo.m_MachinePositionDistance.XMoveMaxRange);
				Assert.Equal(2000.0, AxisInfo.m_SingleAxisInfo[0].PulseTOMM);

				// A bad value among the travel ranges also returns 1, yet XMoveMaxRange keeps the
				// 500.5 already read, so this failure does not undo values taken before it.
				File.WriteAllText(ParameterFile, shipped.Replace("\"XMoveMaxRange\": 910.0", "\"XMoveMaxRange\": 500.5").Replace("\"XMoveMinRange\": 0.0", "\"XMoveMinRange\": \"x\""));
				Assert.Equal(1, AxisInfo.InitAxisParam());
				Assert.Equal(500.5, AxisInfo.m_MachinePositionDistance.XMoveMaxRange);
				Assert.Equal(1090.0, AxisInfo.m_MachinePositionDistance.YMoveMaxRange);

				// With no file at all the result is 1 and the built-in defaults stand.
				File.Delete(ParameterFile);
				Assert.Equal(1, AxisInfo.InitAxisParam());
				Assert.Equal(0.003, AxisInfo.m_SystemParameter.OuterScaleThresholdX);
			}
			finally
			{
				File.WriteAllText(ParameterFile, shipped);
			}
		}

		[Fact]
		public void PositionNameGivesAxesAndZeroValues()
		{
			// Only the parenthesised part of the show name is used; a name with no axis list
			// throws an ArgumentException or a subclass of it.
			Assert.Equal("X,Y,Z1", AxisInfo.PositonShowNameToAxisValue("003-Z1探头功率位(X,Y,Z1)"));
			Assert.Equal("0,0,0", AxisInfo.AxisStringNameToAxisValue("X,Y,Z1"));
			Assert.Equal("0", AxisInfo.AxisStringNameToAxisValue("APE1"));
			Assert.ThrowsAny<ArgumentException>(() => AxisInfo.PositonShowNameToAxisValue("no axes"));
		}
	}

	public class SqliteAssistTests
	{
		public SqliteAssistTests()
		{
			string file = Harness.BaseDirectory + "DATAFILE/RecordData.sqlite";
			// Pooled connections are cleared so none still holds the database file when its folder
			// is deleted.
			SQLiteConnection.ClearAllPools();
			// A first start has no DATAFILE folder: IniDataTable makes it.
			if (Directory.Exists(Harness.BaseDirectory + "DATAFILE"))
				Directory.Delete(Harness.BaseDirectory + "DATAFILE", true);
			SqliteAssist.IniDataTable();
			Assert.True(File.Exists(file));
		}

		[Fact]
		public void UsersAreAddedListedCheckedAndDeleted()
		{
			int level;
			// GetUserLoginInfo returns 1 for a matching name and password, 2 for a known name with
			// a wrong password (still giving that user's level), and 0 for an unknown name.
			Assert.Equal(1, SqliteAssist.GetUserLoginInfo("admin", "1", out level));
			Assert.Equal(0, level);
			Assert.True(SqliteAssist.AddUserInfo("operator", "pw", 2, "admin"));
			// GetUserInfoList fills and returns the collection passed in, listing admin before
			// operator; passing it again at the end yields one entry, so it is emptied before
			// refilling.
			var users = SqliteAssist.GetUserInfoList(new ObservableCollection<UserInfo>());
			Assert.Equal(new[] { "admin", "operator" }, new[] { users[0].UserName, users[1].UserName });
			Assert.Equal(2, users[1].UserLevel);
			Assert.Equal("admin", users[1].CreateUser);
			Assert.Equal(2, SqliteAssist.GetUserLoginInfo("operator", "wrong", out level));
			Assert.Equal(2, level);
			Assert.True(SqliteAssist.DelUserInfo("operator"));
			Assert.Equal(0, SqliteAssist.GetUserLoginInfo("operator", "pw", out level));
			Assert.Single(SqliteAssist.GetUserInfoList(users));
		}

		[Fact]
		public void LogLinesAreWrittenAndReadBack()
		{
			Assert.True(SqliteAssist.InsertDataLog("admin", "axis X homed"));
			var changed = new List<string>();
			var log = SqliteAssist.GetOperationInfoDetail(new ObservableCollection<OperationInfoDetail>());
			Assert.Single(log);
			Assert.Equal("axis X homed", log[0].OperateContent);
			// ToString gives the login name, and PropertyChanged fires only when the value
			// actually changes, so two identical sets raise one event.
			Assert.Equal("admin", log[0].ToString());
			log[0].PropertyChanged += (s, e) => changed.Add(e.PropertyName);
			log[0].OperateContent = "edited";
			log[0].OperateContent = "edited";
			Assert.Equal(new[] { "OperateContent" }, changed);
		}

		[Fact]
		public void QueuedLogStatementsCommitTogetherOrRollBack()
		{
			// InsertDataLogALl(0) runs and clears only the sqlAllHeart queue, and
			// InsertDataLogALl(1) only the sqlAllImage queue.
			SqliteAssist.sqlAllHeart.Add("insert into DATA_LOG(LOGIN_NAME) values ('heart')");
			SqliteAssist.sqlAllImage.Add("insert into DATA_LOG(LOGIN_NAME) values ('image')");
			Assert.True(SqliteAssist.InsertDataLogALl(0));
			Assert.Empty(SqliteAssist.sqlAllHeart);
			Assert.Single(SqliteAssist.sqlAllImage);
			Assert.True(SqliteAssist.InsertDataLogALl(1));
			Assert.Equal(2, SqliteAssist.GetScalarInt("select count(*) from DATA_LOG", null));

			// A failing statement rolls back the whole batch, including the valid 'lost' insert,
			// and returns false; the queue is static, so it is cleared afterwards to keep it out
			// of later tests.
			SqliteAssist.sqlAllImage.Add("insert into DATA_LOG(LOGIN_NAME) values ('lost')");
			SqliteAssist.sqlAllImage.Add("insert into NO_TABLE values (1)");
			Assert.False(SqliteAssist.InsertDataLogALl(1));
			Assert.Equal(2, SqliteAssist.GetScalarInt("select count(*) from DATA_LOG", null));
			SqliteAssist.sqlAllImage.Clear();
		}

		[Fact]
		public void SqlHelpersRunStatementsAndQueries()
		{
			var name = new Dictionary<string, object> { { "@LoginName", "admin" } };
			// UpdateData returns the number of rows changed, or -1 when the statement fails;
			// GetScalarString gives "" when no row matches, and GetDataRow gives the first row or
			// null.
			Assert.Equal(1, SqliteAssist.UpdateData("update USERS set PASSWORD='2' where LOGIN_NAME=@LoginName", name));
			Assert.Equal("2", SqliteAssist.GetScalarString("select PASSWORD from USERS where LOGIN_NAME=@LoginName", name));
			Assert.Equal("", SqliteAssist.GetScalarString("select PASSWORD from USERS where LOGIN_NAME='nobody'", null));
			Assert.Equal("System", SqliteAssist.GetDataRow("select * from USERS", null)["CREATE_NAME"]);
			Assert.Null(SqliteAssist.GetDataRow("select * from USERS where LOGIN_NAME='nobody'", null));
			Assert.Single(SqliteAssist.GetDataSet("select * from USERS", null).Tables[0].Rows);
			Assert.Equal(-1, SqliteAssist.UpdateData("update NO_TABLE set A=1", null));
			using (var reader = SqliteAssist.GetDataReader("select LOGIN_NAME from USERS", null))
			{
				Assert.True(reader.Read());
				Assert.Equal("admin", reader.GetString(0));
			}
			Assert.Equal("admin", SqliteAssist.GenerateCommand("select @a", new Dictionary<string, object> { { "@a", "admin" } }).Parameters["@a"].Value);
		}

		[Fact]
		public void TransactionCommitsAllOrNothing()
		{
			var insert = "insert into DATA_LOG(LOGIN_NAME) values (@LoginName)";
			var one = new Dictionary<string, object> { { "@LoginName", "one" } };
			// Statements and parameter dictionaries are paired by index, with a null dictionary
			// meaning no parameters; when the second statement fails the first insert is undone
			// too, leaving the count at 2. Lists of unequal length throw instead of returning
			// false.
			Assert.True(SqliteAssist.ProcessTransaction(new List<string> { insert, insert }, new List<Dictionary<string, object>> { one, one }));
			Assert.False(SqliteAssist.ProcessTransaction(new List<string> { insert, "insert into NO_TABLE values (1)" }, new List<Dictionary<string, object>> { one, null }));
			Assert.Equal(2, SqliteAssist.GetScalarInt("select count(*) from DATA_LOG", null));
			Assert.ThrowsAny<Exception>(() => SqliteAssist.ProcessTransaction(new List<string> { insert }, new List<Dictionary<string, object>>()));
		}

		/// <summary>
		/// Property names line up with the POINTS columns; Name matches NAME because SQLite
		/// compares column names without regard to case.
		/// </summary>
		public class Point3
		{
			public int X { get; set; }
			public string Name { get; set; }
		}

		public class LogRow
		{
			public object LOG_NO { get; set; }
			public string LOGIN_NAME { get; set; }
			public string OPERATE_TIME { get; set; }
			public string OPERATE_CONTENT { get; set; }
		}

		[Fact]
		public void BatchInsertAndDeleteWorkOnTheCallersFile()
		{
			// Without a file of the caller's own, they work on the program's database.
			Assert.True(SqliteAssist.BatchInsert("DATA_LOG", new List<LogRow> { new LogRow { LOGIN_NAME = "batch" } }));
			Assert.Equal("batch", SqliteAssist.GetScalarString("select LOGIN_NAME from DATA_LOG", null));
			Assert.True(SqliteAssist.DeleteTableData("DATA_LOG"));
			Assert.Equal(0, SqliteAssist.GetScalarInt("select count(*) from DATA_LOG", null));

			string file = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid() + ".s3db");
			string saved = SqliteAssist.m_ConnectionString;
			// Pointing m_ConnectionString at a temporary file redirects BatchInsert and
			// DeleteTableData to it; the finally block restores it and clears the pools before
			// deleting the file.
			SqliteAssist.m_ConnectionString = "DataSource=" + file;
			try
			{
				using (var con = new SQLiteConnection(SqliteAssist.m_ConnectionString))
				{
					con.Open();
					new SQLiteCommand("create table POINTS(X INTEGER, NAME TEXT)", con).ExecuteNonQuery();
				}
				Assert.True(SqliteAssist.BatchInsert("POINTS", new List<Point3> { new Point3 { X = 1, Name = "a" }, new Point3 { X = 2, Name = "b" } }));
				Assert.Equal(2L, Count(file));
				// An unknown table makes both helpers return false rather than throw.
				Assert.False(SqliteAssist.BatchInsert("NO_TABLE", new List<Point3> { new Point3() }));
				Assert.True(SqliteAssist.DeleteTableData("POINTS"));
				Assert.Equal(0L, Count(file));
				Assert.False(SqliteAssist.DeleteTableData("NO_TABLE"));
			}
			finally
			{
				SqliteAssist.m_ConnectionString = saved;
				SQLiteConnection.ClearAllPools();
				File.Delete(file);
			}
		}

		/// <summary>
		/// Counts POINTS over a connection of its own, so the check does not rely on SqliteAssist.
		/// </summary>
		static long Count(string file)
		{
			using (var con = new SQLiteConnection("DataSource=" + file))
			{
				con.Open();
				return (long)new SQLiteCommand("select count(*) from POINTS", con).ExecuteScalar();
			}
		}
	}

	public class UiInfoTests
	{
		[Fact]
		public void MessageLogKeepsEarlierLinesAndStartsOverWhenLong()
		{
			UiInfo.richTextBoxShowInfo = "";
			UiInfo.SetRichTextBoxShowInfo("first");
			UiInfo.SetRichTextBoxShowInfo("second");
			// Each entry is a timestamp of digits, dashes, colons and spaces followed by the text,
			// and the log ends in \r\n.
			Assert.Matches("^[-0-9: ]+first\r[-0-9: ]+second\r\n$", UiInfo.richTextBoxShowInfo);
			// A log of 10001 characters is replaced by the new entry alone instead of being
			// appended to.
			UiInfo.richTextBoxShowInfo = new string('x', 10001);
			UiInfo.SetRichTextBoxShowInfo("third");
			Assert.Matches("^[-0-9: ]+third\r\n$", UiInfo.richTextBoxShowInfo);
		}
	}
}
