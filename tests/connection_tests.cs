/*
 * Checks how cmd_parser finds and manages connections: from an XML file, from a connection
 * database whose strings hold :LOCAL:, from one connection string, and across switches, resets and
 * database create and delete actions. The last test checks the exception types of the
 * IXRANEX.xPort assembly.
 */
using System.Collections.Generic;
using System.IO;
using _ixtarix_cmd_parser;
using IXRANEX.xPort;
using Xunit;
using static cmd_parser_tests.support;

namespace cmd_parser_tests
{
	public class connection_tests
	{
		[Fact]
		public void init_from_xml_file_loads_the_enabled_connection()
		{
			string cs = fresh_db("SQLITE", "xml", cust_sql, "cust_sel", "SEL", "select cust_name from cust order by cust0", "0");
			// the disabled connection comes first and asks to be active; MAIN leaves out conn_active and conn_conn
			File.WriteAllText("cmdpconfig.xml", "<connections><connection><conn_mne>OFF</conn_mne><conn_class>SQLITE</conn_class><conn_enable>0</conn_enable><conn_active>1</conn_active></connection>"
				+ "<connection><conn_mne>MAIN</conn_mne><conn_class>SQLITE</conn_class><conn_enable>1</conn_enable><conn_cmdp>1</conn_cmdp><conn_data>1</conn_data>"
				+ "<conn_pars><ds_par><parname>CONN_STRING</parname><parval>" + cs + "</parval></ds_par><ds_par><parname>DB_TYPE</parname><parval>SQL</parval></ds_par></conn_pars></connection></connections>");
			cmd_parser parser = new cmd_parser();
			// MAIN must become the active connection although OFF, which is disabled, asked to be
			// active.
			Assert.True(parser.init("XML", "DEF", "MAIN"));
			Assert.Equal("MAIN", parser.active_dataconnection);
			// OFF still counts as a known connection though it is disabled.
			Assert.True(parser.db_chk_conn("OFF"));
			parser.CMD_ID = "cust_sel";
			Assert.True(parser.bld_execute_statement());
			// ret_datarow_x counts from zero: rows come ordered Ann, Bob, so index 1 is Bob.
			Assert.Equal("Bob", parser.ret_datarow_x(1)[0]);
		}

		[Theory]
		[InlineData("SQLITE")]
		[InlineData("POSTGRESQL")]
		[InlineData("VISTADB")]
		[InlineData("ACCESS")]
		public void init_from_connection_database_resolves_local(string pin_class)
		{
			string where;
			string cs = conn_string(pin_class, "cndb_" + pin_class.ToLower(), out where);
			// where is the part of cs that conn_string reports; stored as :LOCAL: and resolved
			// through prop_localpath, the string must come back equal to cs.
			string local = cs.Replace(where, ":LOCAL:");
			fresh_db(pin_class, "cndb_" + pin_class.ToLower(), cust_sql
				+ "insert into sy_connections values ('c1', 'DATA', '" + pin_class + "', '1', '0', '1', '1', '0', '1'), ('c2', 'OFF', 'NONE', '0', '0', '1', '1', '0', '0');"
				+ "insert into sy_conn_par values ('p1', 'c1', 'CONN_STRING', '" + local + "'), ('p2', 'c1', 'DB_TYPE', 'SQL'), ('p3', 'c2', 'CONN_STRING', 'x');",
				"cust_sel", "SEL", "select cust_name from cust order by cust0", "0");
			cmd_parser parser = new cmd_parser();
			parser.prop_localpath = where;
			Assert.True(parser.init(pin_class, "<conn_string>" + cs + "</conn_string>", "DATA"));
			Assert.Equal(cs, parser.db_get_settings("DATA", "CONN_STRING"));
			parser.CMD_ID = "cust_sel";
			Assert.True(parser.bld_execute_statement());
			Assert.Equal("Ann", parser.ret_datarow_first()[0]);
			// The resolved string is expected in sy_conn_par afterwards too, in place of the
			// stored :LOCAL: form.
			Assert.Equal(cs, read(pin_class, cs, "select par_val from sy_conn_par where sycopa0 = 'p1'").Rows[0][0]);
		}

		[Fact]
		public void init_on_one_database_directly()
		{
			string cs = fresh_db("SQLITE", "direct", cust_sql, "cust_sel", "SEL", "select cust_name from cust", "0");
			cmd_parser parser = open("SQLITE", cs);
			Assert.True(parser.cmdpar_active);
			Assert.Equal(cs, parser.db_get_settings("MAIN", "CONN_STRING"));
			Assert.Equal("Ann", parser.dlookup_recs("cust_sel"));
			// a BSON connection reads its command statement from bsonexe.cde
			File.WriteAllText("bsonexe.cde", "select sycmcm0, cmdp_id, cmdp_class, cmdp_cmd, track from sy_cmdp_cmds");
			cmd_parser bson = new cmd_parser();
			// ds_gencon starts DB_TYPE at SQL; the <db_type> element of the init text replaces it.
			Assert.True(bson.init("SQLITE", "<conn_string>" + cs + "</conn_string><db_type>BSON</db_type>", "MAIN", "1", "1"));
			Assert.Equal("BSON", bson.db_get_settings("MAIN", "DB_TYPE"));
			Assert.Equal("Ann", bson.dlookup_recs("cust_sel"));
		}

		[Fact]
		public void run_by_class_and_read_results()
		{
			string cs = fresh_db("SQLITE", "run", cust_sql,
				"cust_sel", "SEL", "select cust0, cust_name from cust order by cust0", "0",
				"cust_upd", "IUD", "update cust set cust_name = <par:name:txt> where cust0 = <par:pk:txt>", "0",
				"cust_scr", "SCR", "insert into cust (cust0) values ('3'); insert into cust (cust0) values ('4');", "0");
			cmd_parser parser = open("SQLITE", cs);
			// The dictionary supplies par values by name; one row changes, so ret_nbr_recs is 1.
			Assert.True(parser.bld_execute_statement("cust_upd", new Dictionary<string, string> { { "name", "Anna" }, { "pk", "1" } }));
			Assert.Equal(1, parser.ret_nbr_recs);
			// No row has cust0 9: zero affected rows make the run false and leave cmd_processed
			// false.
			Assert.False(parser.bld_execute_statement("cust_upd", new Dictionary<string, string> { { "name", "X" }, { "pk", "9" } }));
			Assert.False(parser.cmd_processed);
			parser.CMD_ID = "cust_scr";
			Assert.True(parser.bld_execute_statement());
			Assert.True(parser.cmd_processed);
			parser.CMD_ID = "cust_sel";
			// Ann and Bob plus the two rows the SCR script inserted give 4.
			Assert.Equal(4, parser.bld_execute_statement_reccount());
			parser.CMD_ID = "cust_sel";
			Assert.Equal("Anna", parser.bld_execute_statement_datatable().Rows[0]["cust_name"]);
			Assert.True(parser.bld_execute_statement_on_activeconn("SEL", "select cust0 from cust where cust0 > '2'"));
			// Rows with cust0 above '2' are '3' and '4'; zero-based index 1 is '4'.
			Assert.Equal("4", parser.ret_datarow_x(1)[0]);
		}

		[Fact]
		public void connections_switch_and_reset()
		{
			string where;
			string first = conn_string("SQLITE", "first", out where);
			string second = fresh_db("SQLITE", "second", cust_sql.Replace("Ann", "Zoe"), "cust_sel", "SEL", "select cust_name from cust", "0");
			string cs = fresh_db("SQLITE", "first", cust_sql
				+ "insert into sy_connections values ('c1', 'FIRST', 'SQLITE', '1', '0', '1', '1', '0', '1'), ('c2', 'SECOND', 'SQLITE', '1', '0', '1', '1', '0', '1');"
				+ "insert into sy_conn_par values ('p1', 'c1', 'CONN_STRING', '" + first + "'), ('p2', 'c2', 'CONN_STRING', '" + second + "');",
				"cust_sel", "SEL", "select cust_name from cust", "0");
			cmd_parser parser = new cmd_parser();
			Assert.True(parser.init("SQLITE", "<conn_string>" + cs + "</conn_string>", "FIRST"));
			// Opening SECOND makes it active; closing it hands activity back to FIRST, and a name
			// with no connection cannot be opened.
			Assert.True(parser.CONpp_open("SECOND"));
			Assert.Equal("SECOND", parser.active_dataconnection);
			Assert.Equal("Zoe", parser.dlookup_recs("cust_sel"));
			parser.CONpp_close("SECOND");
			Assert.Equal("FIRST", parser.active_dataconnection);
			Assert.False(parser.CONpp_open("NONE"));
			parser.CMD_ID_chngconns("SECOND", "cust_sel");
			Assert.Equal("Zoe", parser.dlookup_recs());
			parser.datastore_open_connection_temp("SECOND");
			parser.datastore_open_connection("FIRST");
			parser.datastore_open_loadcmds();
			parser.dbcon_close("FIRST");
			Assert.Equal("Ann", parser.dlookup_recs("cust_sel"));
			// Setting names match in any case, as ds_settings keys its dictionary with
			// OrdinalIgnoreCase.
			parser.db_set_settings("SECOND", "DATA_FORMATTING", "1");
			Assert.Equal("1", parser.db_get_settings("SECOND", "data_formatting"));
			Assert.True(parser.db_chk_conn("SECOND"));
			// After reset_cmdpar, SECOND is no longer known.
			parser.reset_cmdpar();
			Assert.False(parser.db_chk_conn("SECOND"));
		}

		[Theory]
		[InlineData("SQLITE")]
		[InlineData("POSTGRESQL")]
		public void database_actions(string pin_class)
		{
			string where;
			string cs = conn_string(pin_class, "actions", out where);
			// Dropped first so the steps below start with no database; delete_db returns false
			// when there is none.
			db(pin_class, cs).dbconnObj.delete_db();
			cmd_parser parser = new cmd_parser();
			// a missing database fails the init and leaves its connection database CNDB
			Assert.False(parser.init(pin_class, "<conn_string>" + cs + "</conn_string>", "MAIN", "1", "1"));
			// DB_CONN_OK is false while no database exists; DB_CREATEDB makes it and runs the
			// script, so t1 can be selected below.
			Assert.False(parser.dbcon_actions("DB_CONN_OK", "CNDB", ""));
			Assert.True(parser.dbcon_actions("DB_CREATEDB", "CNDB", "create table t1 (t10 text);"));
			// A second create must fail: ds_gencon.create_db throws when the database exists, and
			// attempt turns that into false.
			Assert.False(parser.dbcon_actions("DB_CREATEDB", "CNDB", ""));
			Assert.True(parser.dbcon_actions("DB_CONN_OK", "CNDB", ""));
			Assert.True(parser.bld_execute_statement_on_activeconn("SEL", "select * from t1"));
			Assert.True(parser.dbcon_actions("DB_DELETEDB", "CNDB", ""));
			// After DB_DELETEDB the connection check fails again, as it does for an unknown name.
			Assert.False(parser.dbcon_actions("DB_CONN_OK", "CNDB", ""));
			Assert.False(parser.dbcon_actions("DB_CONN_OK", "NONE", ""));
		}

		[Fact]
		public void one_catch_takes_every_xport_exception()
		{
			System.Type[] types = typeof(XPortException).Assembly.GetTypes();
			// The assembly must hold 12 types, each taking one string message in its constructor
			// and deriving from XPortException; otherwise the throw escapes this catch and the
			// test fails.
			Assert.Equal(12, types.Length);
			foreach (System.Type type in types)
			{
				try
				{
					throw (System.Exception)System.Activator.CreateInstance(type, "m " + type.Name);
				}
				catch (XPortException ex)
				{
					Assert.Equal("m " + type.Name, ex.Message);
				}
			}
		}
	}
}
