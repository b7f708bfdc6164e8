using System;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using Npgsql;

namespace connection_classes
{
	/// <summary>
	/// SQLite: the database is the file that the connection string's Data Source names.
	/// </summary>
	public class ds_sqlite : ds_gencon
	{
		protected override DbConnection new_conn(string pin_connstr)
		{
			return new SqliteConnection(pin_connstr);
		}

		private string db_file
		{
			get
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = conn_string;
				return builder["Data Source"].ToString();
			}
		}

		protected override bool db_exists()
		{
			return System.IO.File.Exists(db_file);
		}

		protected override void make_db()
		{
			using (DbConnection conn = new_conn(conn_string))
			{
				conn.Open();
			}
		}

		protected override void drop_db()
		{
			// pooled connections would keep the file
			SqliteConnection.ClearAllPools();
			System.IO.File.Delete(db_file);
		}
	}

	public class ds_vistadb : ds_sqlite
	{
		protected override DbConnection new_conn(string pin_connstr)
		{
			return new VistaDB.Provider.VistaDBConnection(pin_connstr);
		}
	}

	public class ds_access : ds_sqlite
	{
		protected override DbConnection new_conn(string pin_connstr)
		{
			return new System.Data.OleDb.OleDbConnection(pin_connstr);
		}
	}

	/// <summary>
	/// PostgreSQL: the database is created, found and dropped through the postgres database of the same server.
	/// </summary>
	public class ds_postgresql : ds_gencon
	{
		protected override DbConnection new_conn(string pin_connstr)
		{
			return new NpgsqlConnection(pin_connstr);
		}

		/// <summary>
		/// Runs pin_sql on the postgres database of the same server: @db_name is this database's name as a
		/// parameter, &lt;db&gt; its quoted identifier (create and drop database take no parameter).
		/// </summary>
		private object on_server(string pin_sql)
		{
			NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(conn_string);
			string db_name = builder.Database;
			builder.Database = "postgres";
			using (NpgsqlConnection conn = new NpgsqlConnection(builder.ConnectionString))
			{
				conn.Open();
				using (NpgsqlCommand cmd = new NpgsqlCommand(pin_sql.Replace("<db>", "\"" + db_name.Replace("\"", "\"\"") + "\""), conn))
				{
					cmd.Parameters.AddWithValue("db_name", db_name);
					return cmd.ExecuteScalar();
				}
			}
		}

		protected override bool db_exists()
		{
			return on_server("select 1 from pg_database where datname = @db_name") != null;
		}

		protected override void make_db()
		{
			on_server("create database <db>");
		}

		protected override void drop_db()
		{
			// pooled connections would hold the database open
			NpgsqlConnection.ClearAllPools();
			on_server("drop database <db>");
		}
	}
}
