/*
 * Tests the command parser's tracking, error reporting, dictionary helpers and activity logging
 * against fresh SQLite databases built by the support helpers. Each test builds its databases,
 * starts a parser with init, sets command ids or flags, then reads the tables directly to see what
 * the parser wrote. Tracking text is collected through lib_track_del and errors through
 * lib_error_del.
 */
using System;
using System.Collections.Generic;
using _ixtarix_cmd_parser;
using Xunit;
using static cmd_parser_tests.support;

namespace cmd_parser_tests
{
	public class track_tests
	{
		[Fact]
		public void tracking_to_window_and_log()
		{
			string where;
			string log = fresh_db("SQLITE", "trk_log", "");
			// Connection 'A' points back at trk_main and 'B' at the separate log database; the
			// checks below show that logged rows land in the log database and none in trk_main.
			string cs = fresh_db("SQLITE", "trk_main", cust_sql
				+ "insert into sy_connections values ('c1', 'A', 'SQLITE', '1', '0', '1', '1', '0', '0'), ('c2', 'B', 'SQLITE', '1', '0', '0', '1', '0', '1');"
				+ "insert into sy_conn_par values ('p1', 'c1', 'CONN_STRING', '" + conn_string("SQLITE", "trk_main", out where) + "'), ('p2', 'c2', 'CONN_STRING', '" + log + "');",
				"cust_sel", "SEL", "select cust_name from cust", "1",
				"cust_cnt", "SEL", "select count(*) from cust", "0");
			cmd_parser parser = new cmd_parser();
			List<string> tracked = new List<string>();
			parser.lib_track_del += pin_val => tracked.Add(pin_val);
			Assert.True(parser.init("SQLITE", "<conn_string>" + cs + "</conn_string>", "A"));
			parser.trackwindow = true;
			parser.tracklog = true;
			parser.CMD_ID = "cust_sel";
			parser.bld_execute_statement();
			// With trackwindow on, one executed command sends its id and statement, joined by a
			// newline, to lib_track_del.
			Assert.Equal("CMD ID : cust_sel" + Environment.NewLine + "select cust_name from cust", Assert.Single(tracked));
			// Once tracklog_specfic is set, cust_cnt, whose track column is '0', adds nothing to
			// the window, so tracked still holds one item.
			parser.tracklog_specfic = true;
			parser.CMD_ID = "cust_cnt";
			parser.bld_execute_statement();
			Assert.Single(tracked);
			// An unknown id is logged under CMDP.
			parser.CMD_ID = "no_such_id";
			// 't0' is the sycmcm0 that fresh_db gave the first command (i = 0), so the SQL row
			// links back to cust_sel.
			Assert.Equal("CMDP NA,SQL t0", values(log, "select sytrlo_mne || ' ' || sytrlo_linkid from sy_trk_log order by sytrlo_mne"));
			Assert.Equal("", values(cs, "select sytrlo_mne from sy_trk_log"));
			// Clearing with a mnemonic removes only those rows; with no argument, every row goes.
			parser.tracking_clear("SQL");
			Assert.Equal("CMDP", values(log, "select sytrlo_mne from sy_trk_log"));
			parser.tracking_clear();
			Assert.Equal("", values(log, "select sytrlo_mne from sy_trk_log"));

			// logging off stays off while the window still tracks
			parser.tracklog = false;
			Assert.False(parser.tracklog);
			parser.CMD_ID = "cust_sel";
			parser.bld_execute_statement();
			// Two items means the window still received cust_sel after logging was turned off.
			Assert.Equal(2, tracked.Count);
			Assert.Equal("", values(log, "select sytrlo_mne from sy_trk_log"));

			// no logging connection: an error, and nothing logged
			cmd_parser unlogged = open("SQLITE", log, "0");
			Assert.Contains("No default logging database set", Assert.Single(errors));
			unlogged.tracklog = true;
			Assert.True(unlogged.bld_execute_statement_on_activeconn("SEL", "select 1"));
			Assert.Equal("", values(log, "select sytrlo_mne from sy_trk_log"));
		}

		[Fact]
		public void errors_reach_lib_error_del()
		{
			string cs = fresh_db("SQLITE", "errors", "", "bad", "SEL", "select * from no_table", "0");
			cmd_parser parser = open("SQLITE", cs);
			parser.CMD_ID = "no_such_id";
			// open puts pin_clsapp first, so the text starts with "False" for the unknown id and
			// with "True" for the database failure.
			Assert.StartsWith("False", Assert.Single(errors));
			Assert.Contains("no_such_id", errors[0]);
			errors.Clear();
			parser.CMD_ID = "bad";
			Assert.False(parser.bld_execute_statement());
			Assert.StartsWith("True", Assert.Single(errors));
			Assert.Contains("no such table: no_table", errors[0]);
			// Both failures are logged in the parser's own database, as CMDP and ERR-DB.
			Assert.Equal("CMDP,ERR-DB", values(cs, "select sytrlo_mne from sy_trk_log order by sytrlo_mne"));

			cmd_parser unknown = new cmd_parser();
			List<string> unknown_errors = new List<string>();
			unknown.lib_error_del += (pin_msg, pin_clsapp) => unknown_errors.Add(pin_msg);
			// init still returns true for an unknown connection mnemonic; the parser is only left
			// inactive.
			Assert.True(unknown.init("SQLITE", "<conn_string>" + cs + "</conn_string>", "NOPE"));
			Assert.False(unknown.cmdpar_active);
			Assert.Contains("DATABASE CONNECTION ERROR : NOPE", Assert.Single(unknown_errors));
		}

		[Fact]
		public void dictionaries()
		{
			// find_val skips null entries; setting "v" twice keeps 5; getitem_int32 converts both
			// 7L and "8"; getitem_bool reads "Vero" as true and "8" as false.
			cmd_main_dic dic = new cmd_main_dic();
			dic.cl_dic_items.Add("none", null);
			dic.cl_dic_items.Add("x", "value");
			Assert.Equal("x", dic.find_val("value"));
			Assert.Null(dic.find_val("other"));
			sub_dic empty = new sub_dic();
			empty.set_item("v", null);
			sub_dic item = new sub_dic();
			item.set_item("v", 1);
			item.set_item("v", 5);
			dic.cl_dic_complex_items.Add("empty", empty);
			dic.cl_dic_complex_items.Add("item", item);
			Assert.Equal("item", dic.find_val("v", 5));
			item.set_item("long", 7L);
			item.set_item("text", "8");
			item.set_item("flag", "Vero");
			item.set_item("dic", dic.cl_dic_complex_items);
			Assert.Equal(7, item.getitem_int32("long"));
			Assert.Equal(8, item.getitem_int32("text"));
			Assert.Equal(5.0, item.getitem_double("v"));
			Assert.Equal("8", item.getitem_str("text"));
			Assert.True(item.getitem_bool("flag"));
			Assert.False(item.getitem_bool("text"));
			Assert.Same(empty, item.getitem_dic("dic")["empty"]);
		}

		[Fact]
		public void log_activety_uses_the_data_connection()
		{
			// Turning log_activety on with no LOG_DB gives LOG_DB the DATA_DB connection string;
			// turning it off removes LOG_DB again.
			string cs = fresh_db("SQLITE", "logact", "");
			cmd_parser parser = open("SQLITE", cs, "1", "DATA_DB");
			Assert.False(parser.db_chk_conn("LOG_DB"));
			parser.log_activety = false;
			parser.log_activety = true;
			Assert.True(parser.log_activety);
			Assert.Equal(cs, parser.db_get_settings("LOG_DB", "CONN_STRING"));
			parser.log_activety = false;
			Assert.False(parser.db_chk_conn("LOG_DB"));
		}
	}
}
