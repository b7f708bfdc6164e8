using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using _ixtarix_cmd_parser;
using _ixtarix_ds_conns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cmd_parser_tests
{
	/// <summary>
	/// Fresh databases with the shipped script, and parsers on them.
	/// </summary>
	static class support
	{
		public static string pg_conn = Environment.GetEnvironmentVariable("CMDP_PG_CONN");
		public static List<string> errors = new List<string>();

		/// <summary>The connection string of a database named pin_name of class pin_class; pin_where is its folder or, for PostgreSQL, its name.</summary>
		public static string conn_string(string pin_class, string pin_name, out string pin_where)
		{
			if (pin_class == "POSTGRESQL")
			{
				pin_where = "cmdp_" + pin_name;
				return pg_conn + ";Database=" + pin_where;
			}
			pin_where = Path.GetTempPath().TrimEnd('/');
			return (pin_class == "ACCESS" ? "Provider=Microsoft.ACE.OLEDB.12.0;" : "") + "Data Source=" + pin_where + "/cmdp_" + pin_name + ".db";
		}

		/// <summary>Makes the database anew from the shipped script, pin_sql and pin_cmds (id, class, statement, track).</summary>
		public static string fresh_db(string pin_class, string pin_name, string pin_sql, params string[] pin_cmds)
		{
			string where;
			string cs = conn_string(pin_class, pin_name, out where);
			string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema", pin_class == "POSTGRESQL" ? "postgresql.sql" : "sqlite.sql")) + pin_sql;
			for (int i = 0; i < pin_cmds.Length; i += 4)
			{
				script += "insert into sy_cmdp_cmds (sycmcm0, cmdp_id, cmdp_class, cmdp_cmd, track) values ('t" + i + "', '" + pin_cmds[i] + "', '" + pin_cmds[i + 1] + "', '" + pin_cmds[i + 2].Replace("'", "''") + "', '" + pin_cmds[i + 3] + "');";
			}
			dstore_conn ds = db(pin_class, cs);
			ds.dbconnObj.delete_db();
			Assert.True(ds.dbconnObj.create_db(script));
			return cs;
		}

		public static dstore_conn db(string pin_class, string pin_cs)
		{
			dstore_conn ds = new dstore_conn();
			ds.setdbconn(pin_class);
			ds.dbconnObj.dbsettings.set_dbconn_setting("CONN_STRING", pin_cs);
			return ds;
		}

		/// <summary>Reads a database apart from any parser.</summary>
		public static DataTable read(string pin_class, string pin_cs, string pin_sql)
		{
			dstore_conn ds = db(pin_class, pin_cs);
			Assert.True(ds.dbconnObj.execute_sql_select(pin_sql));
			return ds.dbconnObj.ret_datatable;
		}

		/// <summary>The values of the first column of a SQLite database's select, joined by commas.</summary>
		public static string values(string pin_cs, string pin_sql)
		{
			List<string> vals = new List<string>();
			foreach (DataRow row in read("SQLITE", pin_cs, pin_sql).Rows)
			{
				vals.Add(row[0].ToString());
			}
			return string.Join(",", vals);
		}

		/// <summary>A parser on one database directly (connection pin_mne, logging on it unless pin_trklog is "0"), its errors in errors.</summary>
		public static cmd_parser open(string pin_class, string pin_cs, string pin_trklog = "1", string pin_mne = "MAIN")
		{
			cmd_parser parser = new cmd_parser();
			errors.Clear();
			parser.lib_error_del += (pin_msg, pin_clsapp) => errors.Add(pin_clsapp + " " + pin_msg);
			Assert.True(parser.init(pin_class, "<conn_string>" + pin_cs + "</conn_string>", pin_mne, "1", pin_trklog));
			return parser;
		}

		public const string cust_sql = "create table cust (cust0 text primary key, cust_name text, cust_nbr integer, cust_eccd text, cust_danote0 text);"
			+ "insert into cust values ('1', 'Ann', 10, null, null), ('2', 'Bob', 20, null, null);";
	}
}
