// Stand-in for the VistaDB engine's connection class: VistaDB is served by no registry here.
// It hands every call on to SQLite (Microsoft.Data.Sqlite), on the file that the connection
// string's Data Source names.
using Microsoft.Data.Sqlite;

namespace VistaDB.Provider
{
	public class VistaDBConnection : SqliteConnection
	{
		public VistaDBConnection(string pin_connstr) : base(pin_connstr)
		{
		}
	}
}
