// Stand-in for the OLE DB connection class that reaches Access databases: that engine runs on
// Windows only. It hands every call on to SQLite (Microsoft.Data.Sqlite), on the file that the
// connection string's Data Source names, after dropping the string's Provider= part.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : SqliteConnection
	{
		public OleDbConnection(string pin_connstr) : base(drop_provider(pin_connstr))
		{
		}

		private static string drop_provider(string pin_connstr)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = pin_connstr;
			builder.Remove("Provider");
			return builder.ConnectionString;
		}
	}
}
