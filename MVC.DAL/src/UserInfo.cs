namespace MVC.DAL
{
	/// <summary>
	/// One row of the USERS table, as SqliteAssist.GetUserInfoList reads it.
	/// </summary>
	public class UserInfo
	{
		public string UserName { get; set; }
		public string UserPWD { get; set; }
		public int UserLevel { get; set; }
		public string CreateUser { get; set; }
		public string CreateTime { get; set; }
	}
}
