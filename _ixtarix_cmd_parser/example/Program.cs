using System;
using System.Data;
using System.IO;
using _ixtarix_cmd_parser;

namespace _ixtarix_cmd_parser_example
{
	/// <summary>
	/// Inserts two rows through a stored command and selects them back.
	/// Arguments: none (SQLite file example.db in the working folder), or a class (SQLITE, POSTGRESQL,
	/// VISTADB, ACCESS) and a connection string. A missing database is created with the shipped script.
	/// </summary>
	class example
	{
		static void Main(string[] args)
		{
			string db_class = args.Length > 1 ? args[0].ToUpper() : "SQLITE";
			string config = "<conn_string>" + (args.Length > 1 ? args[1] : "Data Source=example.db") + "</conn_string>";
			cmd_parser parser = new cmd_parser();
			parser.lib_error_del += (pin_msg, pin_clsapp) => Console.WriteLine("error: " + pin_msg);

			if (!parser.init(db_class, config, "MAIN", "1", "1"))
			{
				// the database is missing: the init left its connection database CNDB, which creates it
				string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema", db_class == "POSTGRESQL" ? "postgresql.sql" : "sqlite.sql"))
					+ "create table people (people0 text primary key, people_name text);"
					+ "insert into sy_cmdp_cmds (sycmcm0, cmdp_id, cmdp_class, cmdp_cmd, track) values"
					+ " ('exa001', 'people_ins', 'IUD', 'insert into people (people0, people_name) values (<par:pk:txt>, <par:name:txt>) on conflict (people0) do update set people_name = excluded.people_name', '0'),"
					+ " ('exa002', 'people_sel', 'SEL', 'select people0, people_name from people order by people0', '0');";
				parser.dbcon_actions("DB_CREATEDB", "CNDB", script);
				parser.reset_cmdpar();
				parser.init(db_class, config, "MAIN", "1", "1");
			}

			string[] names = { "Ada Lovelace", "Brian O'Neil" };
			for (int i = 0; i < names.Length; i++)
			{
				parser.CMD_ID = "people_ins";
				parser.set_par("pk", (i + 1).ToString());
				parser.set_par("name", names[i]);
				parser.bld_execute_statement();
				Console.WriteLine(parser.Execute_Statement);
			}

			parser.CMD_ID = "people_sel";
			if (parser.bld_execute_statement())
			{
				foreach (DataRow row in parser.ret_datatable.Rows)
				{
					Console.WriteLine(row["people0"] + " | " + row["people_name"]);
				}
			}
		}
	}
}
