/*
 * Wraps one SQLite file under the application folder. IniDataTable must run first: it creates the
 * file with USERS and DATA_LOG tables when the file is missing and stores the static connection
 * that most other methods share. Most helpers open that shared connection if needed, run one
 * statement and close it again, show failures in a message box and return false, -1, null or an
 * empty result instead of throwing. The user and log writers and the queued-batch writer serialize
 * on lockObj, while the query helpers do not. BatchInsert and DeleteTableData open their own
 * connection from m_ConnectionString, which names the same file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Windows;

namespace MVC.DAL
{
    /// <summary>
    /// sqlite3数据库辅助类
    /// </summary>
    public class SqliteAssist
    {
        /// <summary>
        /// Stays null until IniDataTable assigns it; the helpers that read connection.State need it
        /// set first.
        /// </summary>
        public static SQLiteConnection connection;
        /// <summary>
        /// 初始化数据库文件及其相关表
        /// </summary>
        public static void IniDataTable()
        {
            // The outer catch drops any error raised outside the table-creation block, for example
            // from creating the folder or file, and connection then keeps its previous value.
            try
            {
                SQLiteConnection con = new SQLiteConnection();
                // The path is the application base directory plus DATAFILE\RecordData.sqlite, the
                // same file m_ConnectionString names.
                string filepath = AppDomain.CurrentDomain.BaseDirectory + "DATAFILE\\RecordData.sqlite";
                con.ConnectionString = "Data Source=" + filepath + ";Version=3;";
                // Tables are created and the default account inserted only when the file is
                // absent; an existing file is used as it is, even if it lacks these tables.
                if (!File.Exists(filepath))
                {  // 文件不存在则建立该文件
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "DATAFILE");   // CreateFile makes no folder
                    SQLiteConnection.CreateFile(filepath);   // 创建数据库文件

                    //数据库不存在则需要创建相关表
                    string creatTable = "CREATE TABLE IF NOT EXISTS USERS(USER_NO INTEGER primary key AUTOINCREMENT,\r\n" +
                                        "LOGIN_NAME VARCHAR(64),\r\n" +
                                        "PASSWORD VARCHAR(64),\r\n" +
                                        "USER_PRIORITY VARCHAR(64),\r\n" +
                                        "CREATE_NAME VARCHAR(64),\r\n" +
                                        "CREATE_TIME VARCHAR(64))";      // 创建表
                    // One command object is reused for all three statements by swapping its
                    // CommandText.
                    SQLiteCommand cmd = new SQLiteCommand(creatTable, con);
                    try
                    {
                        if (con.State != ConnectionState.Open)    // 检查数据闭关状态
                            con.Open();
                        // The steps run in the order USERS table, default account, DATA_LOG table.
                        // If one throws, the later ones are skipped and the error is shown, while
                        // the file stays on disk, so the next start skips creation.
                        cmd.ExecuteNonQuery();                    // 执行执行creatTable表语句 

                        // 默认的账号密码
                        string defaultUser = string.Format("insert into USERS (LOGIN_NAME,PASSWORD,USER_PRIORITY,CREATE_NAME,CREATE_TIME) values ('admin','1','0','System','{0}')", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        // The time is embedded as text in yyyy-MM-dd HH:mm:ss form because
                        // CREATE_TIME is a VARCHAR column.
                        cmd.CommandText = defaultUser;    // 插入默认账号
                        cmd.ExecuteNonQuery();   // 执行该sqlite语句

                        string dataLog = "CREATE TABLE IF NOT EXISTS DATA_LOG(LOG_NO INTEGER primary key AUTOINCREMENT,\r\n" +
                                        "LOGIN_NAME VARCHAR(64),\r\n" +
                                        "OPERATE_TIME VARCHAR(64),\r\n" +
                                        "OPERATE_CONTENT VARCHAR(512))";      // 创建表
                        cmd.CommandText = dataLog;    // 创建日志表
                        cmd.ExecuteNonQuery();   // 执行该sqlite语句
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "创建表时出现异常");
                    }
                    finally
                    {
                        // Closed here so the stored connection starts out closed; later helpers
                        // open it on demand.
                        con.Close();              // 关闭连接
                    }
                }
                // Assigned whether or not the file was just created, so a second call replaces the
                // shared connection object.
                connection = con;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 插入操作日志到数据库
        /// </summary>
        public static bool InsertDataLog(string user, string operateContent)
        {
            // lockObj serializes this insert with AddUserInfo, DelUserInfo and InsertDataLogALl,
            // which all open and close the same shared connection around each statement.
            lock (lockObj)
            {
                string dataLog = "insert into DATA_LOG(LOGIN_NAME,OPERATE_TIME,OPERATE_CONTENT) values (@LoginName,@OperateTime,@OperateContent) ";
                SQLiteCommand cmd = new SQLiteCommand(dataLog, connection);
                cmd.Parameters.AddWithValue("@LoginName", user);
                // Milliseconds are included, so the fixed-width text keeps entries written within
                // one second in a sortable order.
                cmd.Parameters.AddWithValue("@OperateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"));
                cmd.Parameters.AddWithValue("@OperateContent", operateContent);
                try
                {
                    if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                        connection.Open();
                    cmd.ExecuteNonQuery();                    // 执行语句 
                }
                catch (Exception e)
                {
                    // On failure the error is shown and false is returned; the finally block still
                    // closes the connection before the method returns.
                    MessageBox.Show(e.Message, "插入数据失败");
                    return false;
                }
                finally
                {
                    connection.Close();              // 关闭连接
                }
                return true;
            }

        }

        /// <summary>
        /// 添加用户信息
        /// </summary>
        /// <returns></returns>
        public static bool AddUserInfo(string user, string password, int level, string create_name)
        {
            lock (lockObj)
            {
                string dataUser = "insert into USERS"
                                                + "(LOGIN_NAME, PASSWORD, USER_PRIORITY, CREATE_NAME, CREATE_TIME) values"
                                                + " (@LoginName,@Password,@UserPriority,@CreateName,@CreateTime);";
                SQLiteCommand cmd = new SQLiteCommand(dataUser, connection);
                cmd.Parameters.AddWithValue("@LoginName", user);
                cmd.Parameters.AddWithValue("@Password", password);
                // USER_PRIORITY is a VARCHAR column, so the level is stored as decimal text (3
                // becomes "3"); GetUserInfoList and GetUserLoginInfo parse it back with int.Parse.
                cmd.Parameters.AddWithValue("@UserPriority", level.ToString());
                cmd.Parameters.AddWithValue("@CreateName", create_name);
                // The creation time has no milliseconds, unlike DATA_LOG times.
                cmd.Parameters.AddWithValue("@CreateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                try
                {
                    if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                        connection.Open();
                    cmd.ExecuteNonQuery();                    // 执行 语句 
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "插入数据失败");
                    return false;
                }
                finally
                {
                    connection.Close();              // 关闭连接
                }
                return true;
            }

        }

        /// <summary>
        /// 删除用户信息
        /// </summary>
        /// <returns></returns>
        public static bool DelUserInfo(string userName)
        {
            lock (lockObj)
            {
                // Removes every row with that login name. The affected count is ignored, so a name
                // with no rows still yields true.
                string dataUser = "DELETE FROM  USERS where LOGIN_NAME=@LoginName;";
                SQLiteCommand cmd = new SQLiteCommand(dataUser, connection);
                cmd.Parameters.AddWithValue("@LoginName", userName);

                try
                {
                    if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                        connection.Open();
                    cmd.ExecuteNonQuery();                    // 执行 语句 
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "删除数据失败");
                    return false;
                }
                finally
                {
                    connection.Close();              // 关闭连接
                }
                return true;
            }

        }

        /// <summary>
        /// 获取用户信息列表
        /// </summary>
        public static ObservableCollection<UserInfo> GetUserInfoList(ObservableCollection<UserInfo> UserInfoList)
        {


            // The caller's collection is cleared, refilled in place and returned as the same
            // instance, so bound views see the change. No lock is taken here.
            UserInfoList.Clear();
            try
            {
                if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                    connection.Open();
                string queryUsers = "select * from USERS;";
                using (SQLiteCommand cmd = new SQLiteCommand(queryUsers, connection))
                using (SQLiteDataReader dr = cmd.ExecuteReader())  // 读取数据库的某一个表，然后把它填充到DataReader对象中
                while (dr.Read())
                {//读取DataReader直到所有的数据都读完为止
                    UserInfo userInfo = new UserInfo();
                    // Columns are read by ordinal in the CREATE TABLE order from IniDataTable: 0
                    // is USER_NO and is skipped, and 1 to 5 are login name, password, priority,
                    // creator and creation time.
                    userInfo.UserName = dr.GetString(1);
                    userInfo.UserPWD = dr.GetString(2);
                    // GetString or int.Parse throws on a NULL or non-numeric cell. The catch then
                    // shows a message, and the list keeps the rows already added.
                    userInfo.UserLevel = int.Parse(dr.GetString(3));
                    userInfo.CreateUser = dr.GetString(4);
                    userInfo.CreateTime = dr.GetString(5);
                    UserInfoList.Add(userInfo);

                }
            }
            catch (Exception e)
            {
                MessageBox.Show("查询用户信息失败!");
            }
            finally
            {
                // The using blocks have already closed the reader by the time this close runs.
                connection.Close();
            }
            return UserInfoList;
        }


        /// <summary>
        /// 获取所有日志
        /// </summary>
        public static ObservableCollection<OperationInfoDetail> GetOperationInfoDetail(ObservableCollection<OperationInfoDetail> OperationInfoDetailList)
        {


            // Cleared first, so a failed query leaves the list empty instead of stale.
            OperationInfoDetailList.Clear();
            try
            {
                string queryDataLog = "select * from DATA_LOG;";
                // GetDataTable lets the adapter open and close the shared connection itself, so no
                // explicit open is needed here.
                DataTable dt = GetDataTable(queryDataLog, null);
                for (int i = 0; i < dt.Rows.Count; i++)
                {


                    OperationInfoDetail operationInfo = new OperationInfoDetail();
                    operationInfo.Log_No = int.Parse(dt.Rows[i]["LOG_NO"].ToString());
                    // Columns are read by name; a NULL text cell becomes an empty string through
                    // DBNull.ToString.
                    operationInfo.LoginName = dt.Rows[i]["LOGIN_NAME"].ToString();
                    operationInfo.OperateContent = dt.Rows[i]["OPERATE_CONTENT"].ToString();
                    operationInfo.OperateTime = dt.Rows[i]["OPERATE_TIME"].ToString();
                    OperationInfoDetailList.Add(operationInfo);

                }
            }
            catch (Exception e)
            {
                MessageBox.Show("查询DATA_LOG信息失败!");
            }

            return OperationInfoDetailList;
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        public static int GetUserLoginInfo(string username, string password, out int userLevel)
        {
            // userLevel starts at 0, so it has a value on every return path.
            userLevel = 0;
            try
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                // The key includes the @ sign and is passed unchanged to AddWithValue by
                // GenerateCommand.
                dict.Add("@LoginName", username);
                DataTable dtUser = GetDataTable("select * from USERS where LOGIN_NAME=@LoginName;", dict);
                // Only the first matching row is examined, because both branches return on the
                // first pass. The result is 1 for a matching password and 2 for a wrong one. For
                // example, a stored "abc " is trimmed to "abc", matches the input "abc" and
                // returns 1.
                for (int i = 0; i < dtUser.Rows.Count; i++)
                {
                    // The level is set before the password check, so the caller also gets it on a
                    // return of 2.
                    userLevel = int.Parse(dtUser.Rows[i]["USER_PRIORITY"].ToString());
                    if (dtUser.Rows[i]["PASSWORD"].ToString().Trim() == password)
                        return 1;
                    else
                        return 2;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("查询用户信息失败!");
            }
            // Reached when no row matched or an exception was caught. A failed query also ends
            // here, because GetDataTable reports the error itself and returns an empty table.
            return 0;
        }

        /// <summary>
        /// type 0 flushes sqlAllHeart and any other value flushes sqlAllImage. Each queued string
        /// is a complete SQL statement run without parameters.
        /// </summary>
        public static bool InsertDataLogALl(int type)
        {
            lock (lockObj)
            {
                try
                {
                    if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                        connection.Open();
                    SQLiteCommand cmd = connection.CreateCommand();
                    // All queued statements run inside one transaction, so either every one is
                    // committed or none is.
                    SQLiteTransaction tran = connection.BeginTransaction(); //使用事物进行批量插入
                    try
                    {
                        if (type == 0)
                        {
                            foreach (string dataLog in sqlAllHeart)
                            {
                                cmd.CommandText = dataLog;
                                cmd.ExecuteNonQuery();
                            }
                            // The queue is cleared only after every statement ran, so a failing
                            // statement leads to rollback with the queue kept for a later call.
                            sqlAllHeart.Clear();
                        }
                        else
                        {
                            foreach (string dataLog in sqlAllImage)
                            {
                                cmd.CommandText = dataLog;
                                cmd.ExecuteNonQuery();
                            }
                            sqlAllImage.Clear();
                        }
                        tran.Commit(); //提交事务
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "插入数据失败");
                        tran.Rollback(); // 回滚, 清除所有的数据
                        return false;
                    }
                    finally
                    {
                        // Runs after either branch, disposing the command and closing the shared
                        // connection.
                        cmd.Dispose();
                        connection.Close();              // 关闭连接
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Errors outside the statement loop, such as failing to open the connection,
                    // are shown and then rethrown to the caller. Statement errors instead return
                    // false.
                    MessageBox.Show(ex.Message);
                    throw;
                }

            }

        }

        /// <summary>
        /// Only BatchInsert and DeleteTableData use this, each with a connection of its own.
        /// </summary>
        public static string m_ConnectionString = "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "DATAFILE\\RecordData.sqlite;Version=3;";
        /// <summary>
        /// Taken by the four writers above; the read helpers do not take it.
        /// </summary>
        static object lockObj = new object();
        /// <summary>
        /// Queues of complete SQL statements, emptied by InsertDataLogALl.
        /// </summary>
        public static List<string> sqlAllImage = new List<string>();
        public static List<string> sqlAllHeart = new List<string>();

        /// <summary>
        /// 产生SQL命令
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        /// <returns></returns>
        public static SQLiteCommand GenerateCommand(string sql, Dictionary<string, object> dict)
        {
            // Commands are bound to the shared connection; callers open it themselves or let an
            // adapter do so.
            SQLiteCommand cmd = new SQLiteCommand(sql, connection);
            cmd.Parameters.Clear();
            if (dict != null)
            {
                foreach (string key in dict.Keys)
                {
                    // Keys are used verbatim as parameter names, so they must match the
                    // placeholders in sql, as "@LoginName" does in GetUserLoginInfo. A null dict
                    // yields a command with no parameters.
                    cmd.Parameters.AddWithValue(key, dict[key]);
                }
            }
            return cmd;
        }

        /// <summary>
        /// 更改数据
        /// </summary>
        /// <param name="sql">sql语句,不过此时只有插入、删除和更新数据,所以不会返回数据</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        /// <returns></returns>
        public static int UpdateData(string sql, Dictionary<string, object> dict)
        {
            // -1 signals an error. Otherwise the result is the affected-row count, for example 3
            // after an UPDATE that matches three rows.
            int result = -1;
            SQLiteCommand cmd = GenerateCommand(sql, dict);
            try
            {
                if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                    connection.Open();
                result = cmd.ExecuteNonQuery();  //使用ExecuteNonQuery函数, 因为它不会查询
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "更改数据时出现异常");
            }
            finally
            {
                connection.Close();
            }
            return result;
        }

        /// <summary>
        /// 事务处理时只要设计多个SQLiteCommand, 最后再来执行事物即可
        /// </summary>
        /// <param name="sqlCollection">要执行的sql语句,列表</param>
        /// <param name="dictCollection">要绑定的键值对数据<参数对应于sql语句,参数标识符不含@符号>,列表</param>
        public static bool ProcessTransaction(List<string> sqlCollection, List<Dictionary<string, object>> dictCollection)
        {
            bool isSucceed = false;
            // Each statement pairs with the dictionary at the same index, so both lists must have
            // the same length. A null entry means that statement takes no parameters.
            if (sqlCollection == null || dictCollection == null || sqlCollection.Count != dictCollection.Count)
                throw new Exception("没有sql指令 或者 参数个数不匹配");
            if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                connection.Open();
            // The first failing statement rolls back all earlier ones, shows a message and makes
            // the method return false.
            using (SQLiteTransaction tx = connection.BeginTransaction())
            {
                try
                {
                    for (int i = 0; i < sqlCollection.Count; i++)
                    {
                        SQLiteCommand cmd = GenerateCommand(sqlCollection[i], dictCollection[i]);
                        cmd.ExecuteNonQuery();
                    }
                    tx.Commit();
                    isSucceed = true;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    MessageBox.Show(e.Message, "事务处理时出现异常");
                    isSucceed = false;
                }
                finally
                {
                    connection.Close();
                }
            }
            return isSucceed;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        /// <returns></returns>
        public static SQLiteDataReader GetDataReader(string sql, Dictionary<string, object> dict)
        {
            // null is returned on error, so callers must check for it.
            SQLiteDataReader reader = null;
            SQLiteCommand cmd = GenerateCommand(sql, dict);
            try
            {
                if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                    connection.Open();
                // CloseConnection ties the shared connection to this reader: the caller must close
                // the reader, which also closes the connection.
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                if (reader != null)
                {
                    reader.Close();
                }
                connection.Close();
                MessageBox.Show(e.Message, "获取第一行的第一列数据时出现异常");
            }
            return reader;
        }

        /// <summary>
        /// 获取数据集
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        public static DataSet GetDataSet(string sql, Dictionary<string, object> dict)
        {
            // Fill opens the shared connection if it is closed and closes it again afterwards. On
            // error the message box appears and an empty or partly filled set is returned, never
            // null.
            DataSet ds = new DataSet("MyDataSet");
            SQLiteDataAdapter da = new SQLiteDataAdapter();
            da.SelectCommand = GenerateCommand(sql, dict);
            try
            {
                da.Fill(ds);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "查询数据时出现异常");
            }
            return ds;
        }

        /// <summary>
        /// 查询数据,可以用来读取数据，也可以用来验证某个数据是否存在.
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        public static DataTable GetDataTable(string sql, Dictionary<string, object> dict)
        {
            DataTable dt = new DataTable("MyDataTable");
            SQLiteDataAdapter da = new SQLiteDataAdapter();
            da.SelectCommand = GenerateCommand(sql, dict);
            try
            {
                // As with GetDataSet, errors yield an empty or partial table rather than null.
                da.Fill(dt);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "查询数据时出现异常");
            }
            return dt;
        }

        /// <summary>
        /// 返回DataTable表第一行记录
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        public static DataRow GetDataRow(string sql, Dictionary<string, object> dict)
        {
            DataRow result = null;
            DataTable dt = GetDataTable(sql, dict);
            // Returns null when the query produced no rows or failed.
            if (dt != null && dt.Rows.Count > 0)
            {
                result = dt.Rows[0];
            }
            return result;
        }

        /// <summary>
        /// 获取第一行的第一列数据
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        public static object GetScalar(string sql, Dictionary<string, object> dict)
        {
            object result = null;
            SQLiteCommand cmd = GenerateCommand(sql, dict);
            try
            {
                if (connection.State != ConnectionState.Open)    // 检查数据闭关状态
                    connection.Open();
                // Gives the first column of the first row, or null when there are no rows; an
                // error also leaves result null.
                result = cmd.ExecuteScalar();  //ExecuteScala函数用于返回单个值,它比较效率,专用于查询
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "获取第一行的第一列数据时出现异常");
            }
            finally
            {
                connection.Close();
            }
            return result;
        }

        /// <summary>
        /// 获取第一行的第一列数据
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        public static string GetScalarString(string sql, Dictionary<string, object> dict)
        {
            object result = GetScalar(sql, dict);
            if (result == null)
            {
                // Returns an empty string for no rows or an error. Any other value goes through
                // ToString, so 42 becomes "42".
                return string.Empty;
            }
            return result.ToString();
        }

        /// <summary>
        /// 获取第一行的第一列数据
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="dict">要绑定的键值对数据,键对应于列表不含@符号</param>
        public static int GetScalarInt(string sql, Dictionary<string, object> dict)
        {
            object result = GetScalar(sql, dict);
            if (result == null)
            {
                return 0;
            }
            // SQLite integers arrive as 64-bit values, so a COUNT(*) of 7 comes back as long 7 and
            // converts to 7. A value beyond the int range throws here, uncaught.
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// 批量插入数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="dataList">数据源</param>
        public static bool BatchInsert<T>(string tableName, List<T> dataList)
        {
            try
            {
                // A null or empty list returns true without touching the database.
                if (dataList != null && dataList.Count > 0)
                {
                    T firstT = dataList[0];
                    //获取T的所有属性
                    PropertyInfo[] props = firstT.GetType().GetProperties();
                    //属性名称数组
                    List<string> nameList = new List<string>();
                    //参数部分 "values(@x,@x....)"
                    string valuesParam = "";
                    foreach (var item in props)
                    {
                        nameList.Add(item.Name);
                        valuesParam += ("@" + item.Name + ",");
                    }
                    // Drops the trailing comma, so properties A and B give "@A,@B".
                    valuesParam = valuesParam.Remove(valuesParam.Length - 1);
                    // A separate connection, so this method neither uses the shared connection nor
                    // takes the lock.
                    using (SQLiteConnection connection = new SQLiteConnection(m_ConnectionString))
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            connection.Open();
                            using (SQLiteTransaction tx = connection.BeginTransaction())
                            {
                                cmd.Transaction = tx;
                                //insert into table1 values(@x,@x...)
                                cmd.CommandText = "insert into " + tableName + " values(" + valuesParam + ")";
                                foreach (T item in dataList)
                                {
                                    // The parameters are rebuilt for each item while the statement
                                    // text stays the same.
                                    cmd.Parameters.Clear();
                                    for (int i = 0; i < nameList.Count; i++)
                                    {
                                        cmd.Parameters.AddWithValue("@" + nameList[i], props[i].GetValue(item, null));
                                    }
                                    cmd.ExecuteNonQuery();
                                }
                                // Commits only after all rows are inserted. On any exception the
                                // using block disposes the uncommitted transaction, which rolls
                                // back every row, and false is returned without a message box.
                                tx.Commit();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除表中所有数据
        /// </summary>
        /// <param name="tableName">表名</param>
        public static bool DeleteTableData(string tableName)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(m_ConnectionString))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        connection.Open();
                        // tableName is concatenated into the SQL. Every row is removed but the
                        // table remains, and errors return false without a message.
                        cmd.CommandText = "delete from " + tableName;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }
    }
}
