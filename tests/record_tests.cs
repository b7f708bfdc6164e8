/*
 * Checks record-level helpers of cmd_parser: the session id from syslogin, generated keys and row
 * stamps, boolean texts, row-version checks, notes on a record, deletion by table mnemonic and
 * schema lookups. The table tests call tf_tbdef_load first, after tbdef_sql has registered cust in
 * tf_tabledef.
 */
using System.Data;
using _ixtarix_cmd_parser;
using Xunit;
using static cmd_parser_tests.support;

namespace cmd_parser_tests
{
	public class record_tests
	{
		const string tbdef_sql = cust_sql + "insert into tf_tabledef values ('cust', 'cust', 'int');";

		[Fact]
		public void syslogin_sets_the_session_id()
		{
			string cs = fresh_db("SQLITE", "login", "", "login", "SEL", "select <par:sid:txt> as sid", "0");
			cmd_parser parser = open("SQLITE", cs);
			// A result of 0 fails the login; AB12 succeeds and becomes the tail of new_pk20.
			Assert.False(parser.syslogin("login", "sid", "0"));
			Assert.True(parser.syslogin("login", "sid", "AB12"));
			Assert.EndsWith("AB12", parser.new_pk20);
		}

		[Fact]
		public void ids_and_bools()
		{
			cmd_parser parser = new cmd_parser();
			Assert.Equal(7, parser.new_pk7.Length);
			Assert.Equal(12, parser.new_pk12.Length);
			Assert.Equal(15, parser.new_pk15.Length);
			Assert.Equal(20, parser.new_pk20.Length);
			foreach (int len in new int[] { 7, 12, 15, 20 })
			{
				parser.cl_int_pklen = len;
				Assert.Equal(len, parser.new_counter_pk.Length);
			}
			// A length of 9, not one of the four above, gives the text null.
			parser.cl_int_pklen = 9;
			Assert.Equal("null", parser.new_counter_pk);
			// Stamps are 20 long and end in a four-digit counter: no stamp gives 0001, a stamp
			// raises it by one, and one ending 9991 is answered with 0001.
			string eccd = parser.eccd_chk("");
			Assert.Equal(20, eccd.Length);
			Assert.EndsWith("0001", eccd);
			Assert.EndsWith("0002", parser.eccd_chk(eccd));
			Assert.EndsWith("0001", parser.eccd_chk(eccd.Substring(0, 16) + "9991"));
			Assert.True(parser.ret_bool("Vero"));
			Assert.False(parser.ret_bool((string)null));
			Assert.Equal("0", parser.ret_bool(false));
			// Changing the true text to vero makes false come out as falso.
			parser.cl_bol_true = "vero";
			Assert.Equal("falso", parser.ret_bool(false));
			Assert.Equal("vero", parser.ret_bool(true));
		}

		[Fact]
		public void table_definitions_and_row_versions()
		{
			string cs = fresh_db("SQLITE", "eccd", tbdef_sql + "create table other (oth0 text, oth_eccd text); insert into other values ('1', null);");
			cmd_parser parser = open("SQLITE", cs);
			Assert.True(parser.tf_tbdef_load());
			string first = parser.eccd_chk("");
			// Trace: first ends 0001; the update stores 0002; the stale first then fails the
			// check, as does the right stamp on the wrong key.
			Assert.True(parser.eccd_update_eccd("cust", "1", first));
			string current = parser.eccd_get_current("cust", "1");
			Assert.EndsWith("0002", current);
			Assert.False(parser.eccd_chk_eccd("cust", "1", first));
			Assert.False(parser.eccd_chk_eccd("cust", "2", current));
			Assert.True(parser.eccd_chk_eccd("cust", "1", current));
			// From 0002, eccd_chk_update_eccd and eccd_chk_upd_ret take the stored stamp to one
			// ending 0005, which is returned; a stale stamp gets null.
			Assert.True(parser.eccd_chk_update_eccd("cust", "1", parser.eccd_get_current("cust", "1")));
			string returned = parser.eccd_chk_upd_ret("cust", "1", parser.eccd_get_current("cust", "1"));
			Assert.EndsWith("0005", returned);
			Assert.Equal(parser.eccd_get_current("cust", "1"), returned);
			Assert.Null(parser.eccd_chk_upd_ret("cust", "1", first));
			// oth is registered by hand for table other; its null stamp, updated from an empty
			// one, becomes 0001.
			parser.eccd_dic_add_item("oth", "table", "other");
			parser.eccd_dic_add_item("oth", "eccd_internal", true);
			Assert.True(parser.eccd_update_eccd("oth", "1", ""));
			Assert.EndsWith("0001", parser.eccd_get_current("oth", "1"));
		}

		[Fact]
		public void notes_on_a_record()
		{
			string cs = fresh_db("SQLITE", "notes", tbdef_sql);
			cmd_parser parser = open("SQLITE", cs);
			parser.tf_tbdef_load();
			string first = parser.tf_note_ins("cust", "1", "first");
			// Each note id lands in the row's cust_danote0; danote_mne is the table mnemonic
			// unless one, ctry here, is given.
			string second = parser.tf_note_ins("cust", "2", "ctry", "second");
			Assert.Equal(first + "," + second, values(cs, "select cust_danote0 from cust order by cust0"));
			Assert.Equal("cust first 0,ctry second 0", values(cs, "select danote_mne || ' ' || danote_notes || ' ' || danote_deleted from danotes order by danote_notes"));
			parser.tf_note_update(first, "changed");
			Assert.Equal("changed", values(cs, "select danote_notes from danotes where danote0 = '" + first + "'"));
			// Deleting clears the row's link and sets danote_deleted to 1 rather than removing the
			// note; with no note id, row 2's link is cleared too.
			parser.tf_note_del("cust", "1", first);
			Assert.Equal("," + second, values(cs, "select cust_danote0 from cust order by cust0"));
			parser.tf_note_del("cust", "2");
			Assert.Equal(",", values(cs, "select cust_danote0 from cust order by cust0"));
			Assert.Equal("1,1", values(cs, "select danote_deleted from danotes"));
		}

		[Fact]
		public void delete_record_by_table_mnemonic()
		{
			string cs = fresh_db("SQLITE", "delete", tbdef_sql);
			cmd_parser parser = open("SQLITE", cs);
			parser.tf_tbdef_load();
			Assert.True(parser.tf_delete_rec("cust", "1"));
			// A second delete of the same key finds no row and returns false.
			Assert.False(parser.tf_delete_rec("cust", "1"));
			Assert.Equal("2", values(cs, "select cust0 from cust"));
		}

		[Theory]
		[InlineData("SQLITE")]
		[InlineData("POSTGRESQL")]
		public void schema_information(string pin_class)
		{
			cmd_parser parser = open(pin_class, fresh_db(pin_class, "schema_" + pin_class.ToLower(), cust_sql));
			// Kind names match in any case (TBL, coltbl); cust has 5 columns, and an unknown kind
			// gives null.
			Assert.Single(((DataTable)parser.get_schema_info("TBL")).Select("table_name = 'cust'"));
			Assert.Equal(5, ((DataTable)parser.get_schema_info("coltbl")).Select("table_name = 'cust'").Length);
			Assert.Null(parser.get_schema_info("XYZ"));
		}
	}
}
