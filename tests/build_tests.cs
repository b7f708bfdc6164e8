/*
 * Checks how cmd_parser turns stored commands into statements: par tags filled by type, insert and
 * where lists, single-value lookups, binary columns, commands read after init and changed tag
 * delimiters. Each test makes a fresh database holding its commands, opens a parser on it and pins
 * the exact text the parser emits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using _ixtarix_cmd_parser;
using Xunit;
using static cmd_parser_tests.support;

namespace cmd_parser_tests
{
	public class build_tests
	{
		[Fact]
		public void build_statement_from_stored_command()
		{
			string cs = fresh_db("SQLITE", "build", "",
				"all", "SEL", "<par:stm> <par:a:txt> <par:b:nbr> <par:c:tnl>,<par:d:tnl> <par:e:dte> <par:f:abs> <par:g:str> <par:h:chr> <par:i:txt> <par:001:txt> <par:002> <par:zz:txt>", "0",
				"cmds", "SEL", "<cmd:now>|<cmd:date>|<cmd:newpk>|<cmd:neweccd><pre:x><pst:y>", "0");
			cmd_parser parser = open("SQLITE", cs);
			// Expected text, tag by tag: untyped stm and abs f pass the value as is, txt quotes
			// and doubles the apostrophe (O'Neil gives 'O''Neil'), nbr stays bare, tnl gives = 'x'
			// or is null when empty, an empty txt gives null, set_par with one argument fills
			// <par:001> and <par:002> in call order, and zz, never set, stays as written.
			string built = "select 'O''Neil' 12 = 'x', is null  '2024-01-31' a+b 's' 'c' null 'p1' p2 <par:zz:txt>";
			parser.CMD_ID = "all";
			parser.set_par("stm", "select");
			parser.set_par("a", "O'Neil");
			parser.set_par("b", "12");
			parser.set_par("c", "x");
			parser.set_par("d", "");
			parser.set_par("e", "2024-01-31");
			parser.set_par("f", "a+b");
			parser.set_par("g", "s");
			parser.set_par("h", "c");
			parser.set_par("i", "");
			parser.set_par("p1");
			parser.set_par("p2");
			Assert.Equal(built, parser.build_cmd_string());
			// The build right after pr_clear_pars is set false must reuse the values set above;
			// the build after that must find none and return the tags unfilled.
			parser.pr_clear_pars = false;
			parser.CMD_ID = "all";
			Assert.Equal(built, parser.build_cmd_string());
			parser.CMD_ID = "all";
			Assert.StartsWith("<par:stm> <par:a:txt>", parser.build_cmd_string());
			parser.set_par("y", "b");
			// Given a text, build_cmd_string fills that instead of the stored command: y was set,
			// x never was.
			Assert.Equal("'b' <par:x>", parser.build_cmd_string("<par:y:txt> <par:x>"));

			// The four parts are the time in nowformat_clprp, today in dateformat_clprp, a key as
			// long as cl_int_pklen (15 here) and a 20-character stamp; that last part being
			// exactly 20 also shows the pre and pst tags add no text.
			parser.nowformat_clprp = "yyyy";
			parser.dateformat_clprp = "yyyyMMdd";
			parser.cl_int_pklen = 15;
			parser.CMD_ID = "cmds";
			string[] parts = parser.build_cmd_string().Split('|');
			Assert.Equal(DateTime.Now.ToString("yyyy"), parts[0]);
			Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), parts[1]);
			Assert.Equal(15, parts[2].Length);
			Assert.Equal(20, parts[3].Length);
		}

		[Fact]
		public void insert_update_and_where_lists()
		{
			string cs = fresh_db("SQLITE", "ins", cust_sql,
				"ins", "IUD", "insert into cust (<ins:fldsql>) values (<ins:valsql>)", "0",
				"upd", "IUD", "update cust set <ins:updsql> where <ins:whrsql>", "0",
				"bsn", "SEL", "<ins:fldbsn>|<ins:whrbsn>", "0");
			cmd_parser parser = open("SQLITE", cs);
			// Insert lists follow call order, names joined by commas, txt values quoted and nbr
			// bare: (cust0,cust_name,cust_nbr) and ('3','Cy',30).
			parser.CMD_ID = "ins";
			parser.set_insdatapar("cust0", "3", "txt");
			parser.set_insdatapar("cust_name", "Cy", "txt");
			parser.set_insdatapar("cust_nbr", "30", "nbr");
			Assert.True(parser.bld_execute_statement());
			Assert.Equal("insert into cust (cust0,cust_name,cust_nbr) values ('3','Cy',30)", parser.Execute_Statement);
			parser.CMD_ID = "upd";
			parser.set_insdatapar("cust_name", "Di", "txt");
			parser.set_inswherepar("cust0", "3", "txt", "AND");
			parser.set_inswherepar("cust_nbr", "30", "nbr", "");
			Assert.True(parser.bld_execute_statement());
			Assert.Equal("Di", values(cs, "select cust_name from cust where cust0 = '3'"));
			// The bsn tags show each staged item in raw form: set_insdatapar's fourth argument
			// lands in orderby, set_inswherepar's in logop, and the where form puts cust0='3'
			// before its raw item; the items staged for upd no longer appear.
			parser.CMD_ID = "bsn";
			parser.set_insdatapar("cust_name", "Di", "txt", "asc");
			parser.set_inswherepar("cust0", "3", "txt", "and");
			parser.set_inswherepar("cust_nbr", "30", "nbr", "or");
			Assert.Equal("fld<fldname<cust_name>datavalue<Di>datatype<txt>orderby<asc>>fld|"
				+ "cust0='3'fld<fldname<cust0>datavalue<3>datatype<txt>logop<and>>fld"
				+ "cust_nbr=30fld<fldname<cust_nbr>datavalue<30>datatype<nbr>logop<or>>fld", parser.build_cmd_string());
		}

		[Fact]
		public void single_value_lookups()
		{
			string cs = fresh_db("SQLITE", "lookup", cust_sql,
				"name", "SEL", "select cust_name from cust where cust0 = <par:pk:txt>", "0",
				"count", "SEL", "select count(*) from cust", "0",
				"eccd", "SEL", "select cust_eccd from cust", "0");
			cmd_parser parser = open("SQLITE", cs);
			parser.CMD_ID = "name";
			parser.set_par("pk", "2");
			Assert.Equal("Bob", parser.dlookup_recs());
			parser.CMD_ID = "name";
			parser.set_par("pk", "9");
			Assert.Null(parser.dlookup_recs());
			Assert.Equal(0, parser.ret_nbr_recs);
			Assert.Equal("2", parser.dlookup_recs("count"));
			Assert.Null(parser.dlookup_recs("eccd"));
			parser.CMD_ID = "name";
			parser.set_par("pk", "1");
			Assert.True(parser.dlookup_rec_wco("RC=1"));
			Assert.Equal(1, parser.ret_nbr_recs);
			Assert.False(parser.dlookup_recs("RC=1", "select cust0 from cust"));
			Assert.Equal(2, parser.ret_nbr_recs);
		}

		[Theory]
		[InlineData("SQLITE", "blob")]
		[InlineData("POSTGRESQL", "bytea")]
		public void binary_data_in_and_out(string pin_class, string pin_type)
		{
			// The statements name @bin_data, the parameter ds_gencon.execute_sql_image_set binds
			// to bin_data, so the bytes need no par tag; the same steps run on a SQLite blob and a
			// PostgreSQL bytea column.
			string cs = fresh_db(pin_class, "bin_" + pin_type, "create table bin (bin0 text primary key, bin_data " + pin_type + ");",
				"bin_ins", "BIU", "insert into bin (bin0, bin_data) values (<par:pk:txt>, @bin_data)", "0",
				"bin_sel", "BSL", "select bin_data from bin where bin0 = <par:pk:txt>", "0");
			cmd_parser parser = open(pin_class, cs);
			using (Bitmap bmp = new Bitmap(3, 2))
			{
				// The bitmap is staged for the next BIU run; the read-back below expects a PNG of
				// width 3.
				parser.image_ins(bmp, null);
			}
			parser.CMD_ID = "bin_ins";
			parser.set_par("pk", "img");
			Assert.True(parser.bld_execute_statement());
			parser.binary_ins(new MemoryStream(new byte[] { 1, 2, 3 }));
			parser.CMD_ID = "bin_ins";
			parser.set_par("pk", "raw");
			Assert.True(parser.bld_execute_statement());
			parser.CMD_ID = "bin_sel";
			parser.set_par("pk", "img");
			Assert.True(parser.bld_execute_statement());
			using (Image img = Image.FromStream(new MemoryStream(parser.bin_data)))
			{
				Assert.Equal(3, img.Width);
				Assert.Equal(ImageFormat.Png, img.RawFormat);
			}
			parser.CMD_ID = "bin_sel";
			parser.set_par("pk", "raw");
			Assert.True(parser.bld_execute_statement());
			Assert.Equal(new byte[] { 1, 2, 3 }, parser.bin_data);
		}

		[Fact]
		public void commands_read_on_demand()
		{
			string cs = fresh_db("SQLITE", "ondemand", cust_sql);
			cmd_parser parser = open("SQLITE", cs);
			// The command row is added after init; CMD_ID_set must not see it until
			// comands_internal is false, when commands are looked up in the database as they are
			// asked for.
			Assert.True(parser.bld_execute_statement_on_activeconn("IUD", "insert into sy_cmdp_cmds (sycmcm0, cmdp_id, cmdp_class, cmdp_cmd, track) values ('n1', 'late', 'SEL', 'select cust_name from cust where cust0 = <par:pk:txt>', '0')"));
			Assert.False(parser.CMD_ID_set("late"));
			parser.comands_internal = false;
			parser.CMD_ID = "late";
			parser.set_par("pk", "2");
			Assert.True(parser.bld_execute_statement());
			Assert.Equal("Bob", parser.ret_datarow_first()[0]);
			Assert.True(parser.CMD_ID_set("late"));
			Assert.False(parser.CMD_ID_set("no_such_id"));
			// errors is emptied first so that exactly one report, naming the unknown id, is
			// counted.
			errors.Clear();
			parser.CMD_ID = "no_such_id";
			Assert.Contains("no_such_id", Assert.Single(errors));
		}

		[Fact]
		public void code_characters_change()
		{
			string cs = fresh_db("SQLITE", "codechars", "",
				"temp", "SEL", "<con:chgtempstartchar:[><con:chgtempendchar:]>select '<ins:fldbsn>'", "0",
				"plain", "SEL", "select '<ins:fldbsn>'", "0",
				"perm", "SEL", "<con:chgstartchar:{>select '<ins:fldbsn>'", "0");
			cmd_parser parser = open("SQLITE", cs);
			// Pairs of command id and expected first cell. temp switches both delimiters to [ ]
			// for its own statement only, so plain after it is back to < >; perm switches only the
			// start character and keeps it, so plain after it still shows { with >.
			string[] runs = { "temp", "fld[fldname[a]datavalue[1]datatype[nbr]orderby[]]fld", "plain", "fld<fldname<a>datavalue<1>datatype<nbr>orderby<>>fld",
				"perm", "fld{fldname{a>datavalue{1>datatype{nbr>orderby{>>fld", "plain", "fld{fldname{a>datavalue{1>datatype{nbr>orderby{>>fld" };
			for (int i = 0; i < runs.Length; i += 2)
			{
				parser.CMD_ID = runs[i];
				parser.set_insdatapar("a", "1", "nbr");
				Assert.True(parser.bld_execute_statement());
				Assert.Equal(runs[i + 1], parser.ret_datarow_first()[0]);
			}
		}
	}
}
