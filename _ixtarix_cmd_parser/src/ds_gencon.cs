using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace connection_classes
{
	/// <summary>
	/// Settings of one connection; a name matches whatever its case.
	/// </summary>
	public class ds_settings
	{
		private Dictionary<string, string> cl_dic_settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string get_dbconn_setting(string pin_name)
		{
			string val;
			cl_dic_settings.TryGetValue(pin_name, out val);
			return val;
		}

		public void set_dbconn_setting(string pin_name, string pin_value)
		{
			cl_dic_settings[pin_name] = pin_value;
		}
	}

	/// <summary>
	/// One ADO.NET base for every database class. A statement runs on the held connection (db_open);
	/// when none is held it opens a connection for that statement and closes it after.
	/// Each call returns false on failure and raises hndlr_err_gencon.
	/// </summary>
	public abstract class ds_gencon
	{
		public delegate void delg_err_gencon(String pin_evntmsg);
		public event delg_err_gencon hndlr_err_gencon;

		private DbConnection o_conn;

		public ds_settings dbsettings { get; } = new ds_settings();
		public _ixtarix_codeparser.codeparser code_parser { get; } = new _ixtarix_codeparser.codeparser(true);
		public DataSet ret_dataset { get; set; }
		public DataTable ret_datatable { get; set; }
		public int records_affected { get; set; }
		public byte[] bin_data { get; set; }

		protected ds_gencon()
		{
			dbsettings.set_dbconn_setting("DB_TYPE", "SQL");
		}

		protected string conn_string { get { return dbsettings.get_dbconn_setting("CONN_STRING"); } }

		protected abstract DbConnection new_conn(string pin_connstr);
		protected abstract bool db_exists();
		protected abstract void make_db();
		protected abstract void drop_db();

		public bool db_open()
		{
			return attempt("db_open", () =>
			{
				if (o_conn == null)
				{
					DbConnection conn = new_conn(conn_string);
					conn.Open();
					o_conn = conn;
				}
				return true;
			});
		}

		public void db_close()
		{
			if (o_conn != null)
			{
				o_conn.Dispose();
				o_conn = null;
			}
		}

		public bool execute_sql_select(string pin_sql)
		{
			return run_stm("execute_sql_select", pin_sql, cmd =>
			{
				DataSet ds = new DataSet();
				using (DbDataReader rdr = cmd.ExecuteReader())
				{
					// filled by hand: DataTable.Load would add the base tables' keys, which a join repeats
					do
					{
						DataTable tbl = ds.Tables.Add();
						for (int i = 0; i < rdr.FieldCount; i++)
						{
							tbl.Columns.Add(tbl.Columns.Contains(rdr.GetName(i)) ? null : rdr.GetName(i), rdr.GetFieldType(i));
						}
						object[] vals = new object[rdr.FieldCount];
						while (rdr.Read())
						{
							rdr.GetValues(vals);
							tbl.Rows.Add(vals);
						}
					} while (rdr.NextResult());
				}
				ret_dataset = ds;
				ret_datatable = ds.Tables[0];
			});
		}

		public bool execute_sql_InsUpdDel(string pin_sql)
		{
			return run_stm("execute_sql_InsUpdDel", pin_sql, cmd => { records_affected = cmd.ExecuteNonQuery(); });
		}

		public bool execute_sql_script(string pin_script)
		{
			return run_stm("execute_sql_script", pin_script, cmd => { cmd.ExecuteNonQuery(); });
		}

		/// <summary>
		/// Runs a statement that names the parameter @bin_data, which takes bin_data.
		/// </summary>
		public bool execute_sql_image_set(string pin_sql)
		{
			return run_stm("execute_sql_image_set", pin_sql, cmd =>
			{
				DbParameter par = cmd.CreateParameter();
				par.ParameterName = "@bin_data";
				par.Value = (object)bin_data ?? DBNull.Value;
				cmd.Parameters.Add(par);
				records_affected = cmd.ExecuteNonQuery();
			});
		}

		/// <summary>
		/// Reads the first column of the first row into bin_data; records_affected is the number of rows read (0 or 1).
		/// </summary>
		public bool execute_sql_image_get(string pin_sql)
		{
			return run_stm("execute_sql_image_get", pin_sql, cmd =>
			{
				bin_data = null;
				records_affected = 0;
				using (DbDataReader rdr = cmd.ExecuteReader())
				{
					if (rdr.Read())
					{
						records_affected = 1;
						if (!rdr.IsDBNull(0)) bin_data = (byte[])rdr.GetValue(0);
					}
				}
			});
		}

		public bool chk_dbexists()
		{
			return attempt("chk_dbexists", db_exists);
		}

		/// <summary>
		/// Makes the empty database, then runs pin_script on it when the script is not empty. False when the database exists.
		/// </summary>
		public bool create_db(string pin_script)
		{
			return attempt("create_db", () =>
			{
				if (db_exists()) throw new InvalidOperationException("The database exists already");
				make_db();
				return string.IsNullOrEmpty(pin_script) || execute_sql_script(pin_script);
			});
		}

		public bool delete_db()
		{
			return attempt("delete_db", () =>
			{
				db_close();
				if (!db_exists()) return false;
				drop_db();
				return true;
			});
		}

		private bool run_stm(string pin_method, string pin_sql, Action<DbCommand> pin_work)
		{
			return attempt(pin_method, () =>
			{
				DbConnection conn = o_conn ?? new_conn(conn_string);
				try
				{
					if (conn != o_conn) conn.Open();
					using (DbCommand cmd = conn.CreateCommand())
					{
						cmd.CommandText = pin_sql;
						pin_work(cmd);
					}
				}
				finally
				{
					if (conn != o_conn) conn.Dispose();
				}
				return true;
			});
		}

		private bool attempt(string pin_method, Func<bool> pin_work)
		{
			try
			{
				return pin_work();
			}
			catch (Exception ex)
			{
				if (hndlr_err_gencon != null)
				{
					hndlr_err_gencon("<loc>" + GetType().Name + "::" + pin_method + "</loc><msg>" + ex.Message + "</msg>");
				}
				return false;
			}
		}
	}
}
