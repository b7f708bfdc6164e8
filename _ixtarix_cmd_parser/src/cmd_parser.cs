using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace _ixtarix_cmd_parser
{
	/// <summary>
	/// Class to build and execute sql statements against different db classes.
	/// Basic SQL statements are stored. The data reqired for the statements are passed and the
	/// executable statement is built from these pieces.
	/// </summary>
	/// <remarks>
	/// The actual statement to build is to be retrieved from the command storer. This is the normal 
	/// situation.
	/// 
	/// The pieces of data required are also passed in. These are stored in different dictionaries.
	/// Before building the statement you need to take into account the language.
	/// SQL for instance has strings signified by single quotes.
	/// 
	/// Parameter Dictionary
	/// 
	/// Stores parameters by key and value. It is cleared whenever a new command id is set,
	/// unless pr_clear_pars is false.
	/// 
	/// Command Dictionaries :
	/// 
	/// These are for the statements INSERT, UPDATE and WHERE. Store in field, value, data type.
	/// </remarks>
	/// 
	public class cmd_parser
	{

		#region class fields
		private int cl_pkct_lastsec;
		private string cl_sessid;
		private byte[] cl_bin_data;
		private string classinfo = MethodBase.GetCurrentMethod().ReflectedType.Name;
		private _ixtarix_codeparser.codeparser cl_obj_codeparser = new _ixtarix_codeparser.codeparser(true);
		private string cl_cmdid = string.Empty;
		private string cl_cmdstr = string.Empty;
		private string cl_cmdstr_class = string.Empty;
		private char[] ch_split = new char[] { ':' };
		private bool bl_logflg = false;
		public string cl_str_dateformat = "dd/MM/yyyy";
		public string cl_str_nowformat = "dd/MM/yyyy HH:mm:ss";
		private int cl_pkct = 0;
		private bool cl_format_data = true;
		private Dictionary<int, string> cl_dic_after = new Dictionary<int, string>();
		private Dictionary<string, connections> cl_dic_datastore_conns = new Dictionary<string, connections>();
		private bool flg_sqlcmds_internal = true;
		private Dictionary<string, string> cl_dic_cmd_pars = new Dictionary<string, string>();
		private Dictionary<int, inspar_cl> cl_dic_cmd_datapar = new Dictionary<int, inspar_cl>();
		private Dictionary<int, inspar_cl> cl_dic_cmd_wherepar = new Dictionary<int, inspar_cl>();
		private Dictionary<string, cmd_main_dic> cl_dic_tbldef = new Dictionary<string, cmd_main_dic>();
		private short it_parct = 0;
		private int cl_ascii = 48;
		private string cl_dbdirloc = string.Empty;
		private bool cl_tracking = false;
		private bool cl_trackevent = false;
		private bool cl_tracklog = false;
		private bool cl_trackspecfic = false;
		private string cl_trklogdb = "!NS!";

		public int cl_int_pklen { get; set; }
		public string prop_localpath { get; set; }
		public string active_dataconnection { get; set; }
		public bool cmdpar_active { get; set; }
		private string cl_switched_activedatacon { get; set; }
		public bool pr_clear_pars { get; set; }
		public string cur_db_conn { get; set; }
		public bool cur_db_conn_ok { get; set; }
		public string op_mode { get; set; }
		public string cl_bol_true { get; set; }
		public int cl_eccd_rndlen { get; set; }
		private bool prop_dbdir { get; set; }
		private string prop_trklog { get; set; }
		private string prop_temp_actcon { get; set; }
		#endregion

		#region class constructors, initialisation and properties
		/// <summary>
		/// Class constructor cs_command_parser. Class reference - 
		/// </summary>
		public cmd_parser()
		{
			cl_bol_true = "1";
			prop_dbdir = false;
			cl_eccd_rndlen = 4;
			pr_clear_pars = true;
			cl_sessid = rdmInt(9999).ToString("D4");
		}

		~cmd_parser()
		{
		}

		/// <summary>
		/// Class resett. Class reference -
		/// </summary>
		public void reset_cmdpar()
		{
			cl_dic_datastore_conns.Clear();
			reset_cmd_dictionaries();
			reset_cmd_parameters();
			prop_dbdir = false;
			prop_trklog = "0";
		}

		/// <summary>
		/// Initial call to class. Class reference - cmd_init_01
		/// </summary>
		/// <param name="pin_dscat">Datastore class reference.</param>
		/// <param name="pin_configuration_string">Either configuration blob or configuration file link.</param>
		/// <param name="pin_actconnmne">Connection mnemonic as per the configuration data.</param>
		/// <returns></returns>
		public bool init(string pin_dscat, string pin_configuration_string, string pin_actconnmne)
		{
			proc_opencmd(pin_dscat, pin_configuration_string);
			if (cur_db_conn_ok)
			{
				set_activecon(pin_actconnmne);
			}
			return cur_db_conn_ok;
		}

		/// <summary>
		/// Initials call to absorb added detail for database connection. Class reference  -cmd_init_02
		/// </summary>
		/// <param name="pin_dscat"></param>
		/// <param name="pin_configuration_string"></param>
		/// <param name="pin_actconnmne"></param>
		/// <param name="pin_dbdir"></param>
		/// <param name="pin_trklog"></param>
		/// <returns></returns>
		public bool init(string pin_dscat, string pin_configuration_string, string pin_actconnmne, string pin_dbdir, string pin_trklog)
		{
			prop_dbdir = ret_bool(pin_dbdir);
			prop_trklog = pin_trklog;
			prop_temp_actcon = pin_actconnmne;

			proc_opencmd(pin_dscat, pin_configuration_string);
			if (cur_db_conn_ok)
			{
				set_activecon(pin_actconnmne);
				if (tracklog)
				{
					tracking_clear();
				}
			}

			return cur_db_conn_ok;
		}

		/// <summary>
		/// Syslogin - Class reference - syslogin_ddmmyyyyTHHMM
		/// </summary>
		/// <param name="pin_cmdid"></param>
		/// <param name="pin_parname"></param>
		/// <param name="pin_parval"></param>
		/// <returns></returns>
		public bool syslogin(string pin_cmdid, string pin_parname, string pin_parval)
		{
			CMD_ID = pin_cmdid;
			set_par(pin_parname, pin_parval);
			if (bld_execute_statement())
			{
				cl_sessid = (string)ret_datarow_first()[0];
				if (cl_sessid != "0") { return true; }
			}
			return false;

		}

		#endregion

		#region tf functions
		/// <summary>
		/// tf_get_eccd_new_id - Class reference - ef_new_eccd_20150525T1144
		/// </summary>
		private string eccd_new_id
		{
			get { return eccd_chk(string.Empty); }
		}

		public string eccd_chk(string pin_eccd)
		{
			int int_eccd_nbr = 0;
			if (pin_eccd.Length == 20)
			{
				int.TryParse(pin_eccd.Substring(16), out int_eccd_nbr);
				if (int_eccd_nbr > 9990) { int_eccd_nbr = 0; }
				int_eccd_nbr++;
				return get_yyyyddd() + get_secs().ToString("D5") + cl_sessid + int_eccd_nbr.ToString("D4");
			}
			else
				return get_yyyyddd() + get_secs().ToString("D5") + cl_sessid + "0001";
		}

		public void eccd_dic_add_item(string pin_tblmne, string pin_item, object pin_val)
		{
			if (!cl_dic_tbldef.ContainsKey(pin_tblmne))
			{
				cl_dic_tbldef.Add(pin_tblmne, new cmd_main_dic());
			}
			cl_dic_tbldef[pin_tblmne].cl_dic_items.Add(pin_item, pin_val);
		}

		public bool eccd_chk_update_eccd(string pin_tblmne, string pin_pk, string pin_eccd)
		{

			string strwhere = string.Empty;
			string strcmd;

			string wherestr = " where " + pin_tblmne + "0 = '" + chk_txt(pin_pk) + "' and " + pin_tblmne + "_eccd = '" + chk_txt(pin_eccd) + "'";

			if ((bool)cl_dic_tbldef[pin_tblmne].cl_dic_items["eccd_internal"])
			{
				strwhere = pin_tblmne + "_eccd ='" + eccd_chk(pin_eccd) + "'";
			}
			else
			{
				strwhere = pin_tblmne + "_eccd = vdb_assb_corefunc_core_actions('eccd',[" + pin_tblmne + "_eccd]) ";
			}
			strcmd = "update " + cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString() + " set " + strwhere + wherestr;

			return execute_datastring("IUD", strcmd);
		}

		public bool eccd_chk_eccd(string pin_tblmne, string pin_pk, string pin_eccd)
		{
			string strwhere = string.Empty;
			string strcmd;

			string wherestr = " where " + pin_tblmne + "0 = '" + chk_txt(pin_pk) + "' and " + pin_tblmne + "_eccd = '" + chk_txt(pin_eccd) + "'";
			
			if ((bool)cl_dic_tbldef[pin_tblmne].cl_dic_items["eccd_internal"])
			{
				strwhere = pin_tblmne + "_eccd ='" + eccd_chk(pin_eccd) + "'";
			}
			else
			{
				strwhere = pin_tblmne + "_eccd = vdb_assb_corefunc_core_actions('eccd',[" + pin_tblmne + "_eccd]) ";
			}
			strcmd = "update " + cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString() + " set " + strwhere + wherestr;

			return execute_datastring("IUD", strcmd);
		}

		public string eccd_chk_upd_ret(string pin_tblmne, string pin_pk, string pin_eccd)
		{

			if (eccd_chk_update_eccd(pin_tblmne, pin_pk, pin_eccd))
			{
				return eccd_get_current(pin_tblmne, pin_pk);
			}
			else return null;

		}

		public string eccd_get_current(string pin_tblmne, string pin_pk)
		{
			string strcmd = "select " + pin_tblmne + "_eccd from " + cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString();
			string wherestr = " where " + pin_tblmne + "0 = '" + chk_txt(pin_pk) + "'";
			if (execute_datastring("SEL", strcmd + wherestr))
			{
				return ret_datarow_first()[0].ToString();
			}
			else return null;

		}

		public bool eccd_update_eccd(string pin_tblmne, string pin_pk, string pin_eccd)
		{
			string strwhere = string.Empty;
			string strwherepk = " where " + pin_tblmne + "0 = '" + chk_txt(pin_pk) + "'";
			if ((bool)cl_dic_tbldef[pin_tblmne].cl_dic_items["eccd_internal"])
			{
				strwhere = pin_tblmne + "_eccd ='" + eccd_chk(pin_eccd) + "'";
			}
			else
			{
				strwhere = pin_tblmne + "_eccd = vdb_assb_corefunc_core_actions('eccd',[" + pin_tblmne + "_eccd]) ";
			}
			string strcmd = "update " + cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString() + " set " + strwhere + strwherepk;

			return execute_datastring("IUD", strcmd);
		}

		#region table function type dcd notes functions
		public string tf_note_ins(string pin_tblmne, string pin_tblpk, string pin_note)
		{

			return tf_note_ins(pin_tblmne, pin_tblpk, pin_tblmne, pin_note);
		}
		public string tf_note_ins(string pin_tblmne, string pin_tblpk, string pin_note_mne, string pin_note)
		{
			// inserts danotes and note and then updates source for dcdnote

			string dcdnot = new_pk20;
			
			CMD_ID = "danotes_ins";
			set_par("danote0", dcdnot);
			set_par("mne", pin_note_mne);
			set_par("notes", pin_note);
			bld_execute_statement();
			CMD_ID = "danotes_upd_calling_tble";
			set_par("tbl_name", cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString());
			set_par("danote0", dcdnot);
			set_par("tbl_mne", pin_tblmne);
			set_par("tbl_pk", pin_tblpk);
			bld_execute_statement();
			return dcdnot;
		}

		public void tf_note_update(string pin_danote0, string pin_note)
		{
			// only used to update notes.

			CMD_ID = "danotes_upd";
			set_par("danote0", pin_danote0);
			set_par("notes", pin_note);
			bld_execute_statement();

		}

		public void tf_note_del(string pin_tblmne, string pin_tblpk)
		{
			// removes the note that the record links to
			CMD_ID = "danotes_sel_calling_tble";
			set_par("tbl_name", cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString());
			set_par("tbl_mne", pin_tblmne);
			set_par("tbl_pk", pin_tblpk);
			if (bld_execute_statement())
			{
				tf_note_del(pin_tblmne, pin_tblpk, ret_datarow_first()[0].ToString());
			}
		}

		public void tf_note_del(string pin_tblmne, string pin_tblpk, string pin_danote0)
		{
			// should only called when they want to remove a note.

			// soft delete
			CMD_ID = "danotes_del";
			set_par("danote0", pin_danote0);
			bld_execute_statement();
			CMD_ID = "danotes_upd_calling_tble";
			set_par("tbl_name", cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString());
			set_par("danote0", string.Empty);
			set_par("tbl_mne", pin_tblmne);
			set_par("tbl_pk", pin_tblpk);
			bld_execute_statement();
		}

		#endregion

		public bool tf_tbdef_load()
		{
			CMD_ID = "trgfw_tbdef";

			if (bld_execute_statement())
			{
				foreach (DataRow dr in ret_datatable.Rows)
				{
					eccd_dic_add_item(dr.Field<string>("tftade0"), "table", dr.Field<string>("tftade_name"));
					if (dr.Field<string>("tftade_eccd_code") == "db")
					{
						eccd_dic_add_item(dr.Field<string>("tftade0"), "eccd_internal", false);
					}
					else
					{
						eccd_dic_add_item(dr.Field<string>("tftade0"), "eccd_internal", true);
					}
				}
				return true;
			}
			else return false;
		}

		#endregion

		#region table function type delete 
		public bool tf_delete_rec(string pin_tblmne, string pin_pk)
		{
			string where_pk = " where " + pin_tblmne + "0 = '" + chk_txt(pin_pk) + "'";
			string exestm = "delete from " + cl_dic_tbldef[pin_tblmne].cl_dic_items["table"].ToString() + where_pk;
			cl_cmdid = "TF Delete";
			return execute_datastring("IUD", exestm);
		}
		#endregion

		#region tracking

		public bool comands_internal
		{
			get { return flg_sqlcmds_internal; }
			set { flg_sqlcmds_internal = value; }
		}

		public bool trackwindow
		{
			set { cl_trackevent = value; check_tracking(); }
		}

		public bool tracklog
		{
			get { return cl_tracklog; }
			set { cl_tracklog = value; check_tracking(); if (value) tracking_setdbcon(); }
		}

		public bool tracklog_specfic
		{
			get { return cl_trackspecfic; }
			set { cl_trackspecfic = value; }
		}

		private void check_tracking()
		{
			if (!cl_tracklog && !cl_trackevent)
			{
				cl_tracking = false;
			}
			else
			{
				cl_tracking = true;
			}

		}

		private void tracker()
		{
			if (cl_tracking)
			{
				if (cl_trackspecfic)
				{
					if (!cl_dic_datastore_conns[active_dataconnection].cmd_track) return;
				}
				if (cl_trackevent)
				{
					if (lib_track_del != null)
					{
						lib_track_del("CMD ID : " + cl_cmdid
							+ Environment.NewLine + cl_cmdstr);
					}
				}

				if (cl_tracklog)
				{
					tracking_ins_rec("SQL", cl_dic_datastore_conns[active_dataconnection].get_colval("sycmcm0").ToString(),
						("ID: " + cl_cmdid) +
						Environment.NewLine +
						"  SQL :" + Environment.NewLine +
						cl_cmdstr
						);
				}
			}

		}

		public void tracking_ins_rec(string pin_mne, string pin_linkid, string pin_data)
		{
			// the log file must be open
			connection_classes.ds_gencon conn = cl_dic_datastore_conns[cl_trklogdb].datastore.dbconnObj;
			if (!conn.execute_sql_InsUpdDel("insert into sy_trk_log (sytrlo0,sytrlo_mne,sytrlo_linkid,sytrlo_data ) values('" + new_pk15 + "','" + chk_txt(pin_mne) + "','" + chk_txt(pin_linkid) + "','" + chk_txt(pin_data) + "')"))
			{
				event_raise_err("DATABASE ERROR:Cannot log into connection : " + Environment.NewLine + cl_trklogdb);
			}
		}

		public void tracking_clear(string pin_mne)
		{
			if (cl_tracklog)
			{
				cl_dic_datastore_conns[cl_trklogdb].datastore.dbconnObj.execute_sql_InsUpdDel("delete from sy_trk_log where sytrlo_mne = '" + chk_txt(pin_mne) + "'");
			}
		}

		public void tracking_clear()
		{
			if (cl_tracklog)
			{
				cl_dic_datastore_conns[cl_trklogdb].datastore.dbconnObj.execute_sql_InsUpdDel("delete from sy_trk_log");
			}
		}

		private void tracking_setdbcon()
		{
			if (active_dataconnection != cl_trklogdb)
			{
				// work out the active database for tracking
				if (cl_dic_datastore_conns[active_dataconnection].conn_trklog != "0")
				{
					// store the log on the active database
					cl_trklogdb = active_dataconnection;
					cl_tracklog = true;
					tracking_clear();
				}
				else
				{
					// look for default
					cl_trklogdb = "!NS!";
					foreach (KeyValuePair<string, connections> item in cl_dic_datastore_conns)
					{
						if (item.Value.conn_trklog == "1")
						{
							cl_trklogdb = item.Key;
							cl_tracklog = true;
						}
					}
					if (cl_trklogdb == "!NS!")
					{
						// no tracking database set to default
						cl_tracklog = false;
						event_raise_err("DATABASE ERROR:" + Environment.NewLine +
							" Cannot log into connection : " + Environment.NewLine +
							active_dataconnection + Environment.NewLine +
							"No default logging database set");
					}
				}
			}
		}

		#endregion

		#region events and event services
		private void event_raise_err(string pin_evntmsg)
		{
			pin_evntmsg = "<loc>" + classinfo + "::event_raise_err</loc><msg>" + pin_evntmsg + "</msg>" ;

			if (cl_tracklog)
			{
				tracking_ins_rec("CMDP", "NA", pin_evntmsg);
			}
			if (lib_error_del != null)
			{
				if (cl_obj_codeparser.get_single_item("clsapp", pin_evntmsg) == "true")
				{
					lib_error_del(pin_evntmsg, true);
				}
				else
				{
					lib_error_del(pin_evntmsg, false);
				}
			}
		}

		private void event_conn_hndlr(string pin_evntmsg)
		{
			pin_evntmsg = "<loc>" + classinfo + "::event_conn_hndlr::" + CMD_ID +"</loc>" +  pin_evntmsg;
			// log to a db error logs

			if (cl_tracklog)
			{
				tracking_ins_rec("ERR-DB", "NA", pin_evntmsg);
			}
			if (lib_error_del != null)
			{
				lib_error_del(pin_evntmsg, true);
				
			}
		}

		public event track_delg lib_track_del;
		public event error_delg lib_error_del;
		#endregion

		#region data datastore access functions with get_schema_info

		public _ixtarix_ds_conns.dstore_conn pr_active_connection
		{
			get
			{
				return cl_dic_datastore_conns[active_dataconnection].datastore;
			}
		}
		/// <summary>
		/// Returns the tables (TBL) or the columns of the tables (COLTBL) of the active connection; null when the command fails.
		/// </summary>
		/// <param name="pin_info"></param>
		/// <returns></returns>
		public object get_schema_info(string pin_info)
		{
			switch (pin_info.ToUpper())
			{
				case "TBL":
					CMD_ID = "admin_sch_tbl";
					if (bld_execute_statement()) { return ret_datatable; }
					break;
				case "COLTBL":
					CMD_ID = "admin_sch_coltbl";
					if (bld_execute_statement()) { return ret_datatable; }
					break;
			}
			return null;
		}

		#endregion

		#region public session properties
		public void CMD_ID_chngconns(string pin_datacon, string pin_value)
		{
			active_dataconnection = pin_datacon;
			CMD_ID = pin_value;

		}

		/// <summary>
		/// Used to open a connection to a database and hold the connection for multiple updates
		/// </summary>
		/// <param name="pin_conn_mne"></param>
		/// <returns></returns>
		public bool CONpp_open(string pin_conn_mne)
		{
			if (cl_dic_datastore_conns.ContainsKey(pin_conn_mne))
			{
				if (cl_dic_datastore_conns[pin_conn_mne].open_connection())
				{
					cl_switched_activedatacon = active_dataconnection;
					active_dataconnection = pin_conn_mne;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Used to close the connection opened with CONpp_open.
		/// </summary>
		/// <param name="pin_conn_mne"></param>
		public void CONpp_close(string pin_conn_mne)
		{
			if (cl_dic_datastore_conns.ContainsKey(pin_conn_mne))
			{
				cl_dic_datastore_conns[pin_conn_mne].close_connection();
				active_dataconnection = cl_switched_activedatacon;
			}
		}

		/// <summary>
		/// Sets the active connection.
		/// </summary>
		private void set_activecon(string pin_actconnmne)
		{
			if (cl_dic_datastore_conns.ContainsKey(pin_actconnmne))
			{
				 active_dataconnection = pin_actconnmne;
				tracking_setdbcon();
				cmdpar_active = true;
			}
			else
			{
				event_raise_err("DATABASE CONNECTION ERROR : " + pin_actconnmne);
				active_dataconnection = null;
				cmdpar_active = false;
			}
		}

		/// <summary>
		/// Command id in sql to be used to retrieve the base sql string for building.
		/// </summary>
		public string CMD_ID
		{
			set
			{
				cl_cmdid = value;
				if (!String.IsNullOrEmpty(cl_cmdid))
				{
					reset_cmd_parameters();
					Execute_Statement = null;

					if (flg_sqlcmds_internal)
					{
						if (!cl_dic_datastore_conns[active_dataconnection].find_cmdp_id(value))
						{
							event_raise_err("SQL COMMAND ID : Command could not be found - " + active_dataconnection + " : " + value);
						}
					}
					else if (!cl_dic_datastore_conns[active_dataconnection].load_parser_command("select sy_cmdp_cmds.* from sy_cmdp_cmds where cmdp_id ='" + chk_txt(value) + "'"))
					{
						event_raise_err("SQL COMMAND ID : Command could not be found - " + active_dataconnection + " : " + value);
					}
				}
			}
			get
			{
				if (String.IsNullOrEmpty(cl_cmdid))
				{
					return "NULL";
				}
				return (cl_cmdid);
			}
		}

		public bool CMD_ID_set(string pin_cmdid)
		{
			cl_cmdid = pin_cmdid;
			reset_cmd_parameters();
			Execute_Statement = null;

			if (flg_sqlcmds_internal)
			{
				if (!cl_dic_datastore_conns[active_dataconnection].find_cmdp_id(pin_cmdid))
				{
					event_raise_err("SQL COMMAND ID : Command could not be found - " + active_dataconnection + " : " + pin_cmdid);
					return false;
				}
			}
			else
			{
				return cl_dic_datastore_conns[active_dataconnection].load_parser_command("select sy_cmdp_cmds.* from sy_cmdp_cmds where cmdp_id ='" + chk_txt(pin_cmdid) + "'");
				
			}
			return true;
		}

		/// <summary>
		/// Execute Statement String to store the executable command string.
		/// </summary>
		public string Execute_Statement
		{
			get { return cl_cmdstr; }
			set { cl_cmdstr = value; }
		}

		public string Execute_Statement_class
		{
			get { return cl_cmdstr_class; }
			set { cl_cmdstr_class = value; }
		}

		/// <summary>
		/// The base command to build. Null as it will be continuall changed.
		/// </summary>
		public string Base_Statement
		{
			get { return cl_dic_datastore_conns[active_dataconnection].get_colval("cmdp_cmd").ToString(); }
		}

		/// <summary>
		/// The class of the base command to build. Null as it will be continuall changed.
		/// </summary>
		public string Base_StmClass
		{
			get { return cl_dic_datastore_conns[active_dataconnection].get_colval("cmdp_class").ToString(); }
		}

		/// <summary>
		/// Return the number of records seleced or affected.
		/// </summary>
		public int ret_nbr_recs { get; set; }

		/// <summary>
		/// Return the Pass or fail of the insert update or delete.
		/// </summary>
		public bool cmd_processed { get; set; }

		/// <summary>
		/// As the select statements and other select statements can be run via this class return the datatable.
		/// </summary>
		public DataTable ret_datatable { get; set; }

		/// <summary>
		/// Return the first row of a datatable. Mainly as a convenience property.
		/// </summary>
		/// <returns></returns>
		public DataRow ret_datarow_first()
		{
			return ret_datatable.Rows[0];
		}

		/// <summary>
		/// Return the pin_rowx of a datatable. Mainly as a convenience property.
		/// </summary>
		/// <returns></returns>
		public DataRow ret_datarow_x(int pin_rowx)
		{
			return ret_datatable.Rows[pin_rowx];
		}



		public DataSet ret_dataset { get; set; }

		public DataRow ret_current_sqlid_record
		{
			get { return cl_dic_datastore_conns[active_dataconnection].current_row; }
		}

		#endregion

		#region pass of bin data functions

		public void image_ins(System.Drawing.Image pin_image, System.Drawing.Imaging.ImageFormat pin_formatOfImage)
		{
			if (pin_formatOfImage == null)
			{
				pin_formatOfImage = System.Drawing.Imaging.ImageFormat.Png;
			}
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				pin_image.Save(ms, pin_formatOfImage);
				cl_bin_data = ms.ToArray();
			}
		}

		public void binary_ins(System.IO.MemoryStream pin_ms)
		{
			cl_bin_data = pin_ms.ToArray();
		}

		/// <summary>
		/// pass data to sql server
		/// </summary>
		public byte[] bin_data
		{
			get { return cl_bin_data; }
			set { cl_bin_data = value; }
		}

		#endregion

		#region proc functions
		/// <summary>
		/// dlookup_recs - executes the function to return a single row and column. This routine does not take into account identifiers.
		/// </summary>
		/// <returns>Returns a single value - null if no record found</returns>
		public string dlookup_recs()
		{

			bld_cmd_statement(Base_Statement);
			if (dlookup_recs("RC>0", cl_cmdstr))
			{
				return ret_datatable.Rows[0].Field<object>(0)?.ToString();
			}
			else { return null; }
		}

		/// <summary>
		/// dlookup_recs - executes the function to return a single row and column. This function will do pre and post sql string builds
		/// </summary>
		/// <param name="pin_cmdid">The command id that points to the sql/command that is to be executed</param>
		/// <returns>Returns a single value - null if no record found</returns>
		public string dlookup_recs(string pin_cmdid)
		{
			CMD_ID = pin_cmdid;
			bld_cmd_statement(Base_Statement);
			if (dlookup_recs("RC>0", cl_cmdstr))
			{
				return ret_datatable.Rows[0].Field<object>(0)?.ToString();
			}
			else { return null; }
		}

		/// <summary>
		/// dlookup_rec_wco - This version will not require the command strings to be built as it has been done prior to this class is called
		/// </summary>
		/// <param name="pin_retact">RC>0 or RC=1 These actions will determine a positive based on either having records retuned
		/// or exactly 1 record returned.
		/// 
		/// ret_nbr_recs will be set with the number of rows returned
		/// </param>
		/// <returns></returns>
		public bool dlookup_rec_wco(string pin_retact)
		{
			bld_cmd_statement(Base_Statement);
			return dlookup_recs(pin_retact, cl_cmdstr);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pin_retact">RC>0 or RC=1 These actions will determine a positive based on either having records retuned
		/// or exactly 1 record returned.
		/// 
		/// ret_nbr_recs will be set with the number of rows returned
		/// </param>
		/// <param name="pin_sql"></param>
		/// <returns></returns>
		public bool dlookup_recs(string pin_retact, string pin_sql)
		{
			if (execute_datastring("SEL", pin_sql))
			{
				switch (pin_retact.ToUpper())
				{
					case "RC>0":
						if (ret_datatable.Rows.Count > 0)
						{
							ret_nbr_recs = ret_datatable.Rows.Count;
							return true;
						}
						break;
					case "RC=1":
						if (ret_datatable.Rows.Count == 1)
						{
							ret_nbr_recs = 1;
							return true;
						}
						break;
				}
				// Simply Set 
				ret_nbr_recs = ret_datatable.Rows.Count;
				return false;
			}
			ret_nbr_recs = -1;
			return false;
		}

		/// <summary>
		/// bld_cmd_statement action
		/// </summary>
		/// <returns></returns>
		public void bld_statement()
		{
			bld_cmd_statement(Base_Statement);

		}

		/// <summary>
		/// bld_execute_statement - build and execute the entered statement on the active connection
		/// </summary>
		/// <param name="pin_cmdstring"></param>
		/// <returns></returns>
		public bool bld_execute_statement_entered(string pin_cmdstring)
		{

			return bld_execute_statement(active_dataconnection, pin_cmdstring);
		}

		/// <summary>
		/// bld_execute_statement - build and execute a statement where the
		/// parameters are against the sql id inputed. The Cmd_Statement can be
		/// updated
		/// </summary>
		/// <param name="pin_cmdid">The command id of the statement to be run.</param>
		/// <param name="pin_pardic">The parameters to set.</param>
		/// <returns></returns>
		public bool bld_execute_statement(string pin_cmdid, Dictionary<string, string> pin_pardic)
		{
			CMD_ID = pin_cmdid;

			foreach (KeyValuePair<string, string> item in pin_pardic)
			{
				set_par(item.Key, item.Value);
			}

			return bld_execute_statement();
		}

		/// <summary>
		/// bld_execute_statement - build and execute a statement where the
		/// CMD_ID parameters have been set. The Cmd_Statement can be
		/// updated
		/// </summary>
		/// <returns></returns>
		public bool bld_execute_statement()
		{

			return bld_execute_statement(active_dataconnection, Base_Statement);
		}

		/// <summary>
		/// bld_execute_statement - build and execute a statement where the CMD_ID parameters have 
		/// been set. The parameters are processed before the command. Although the datatable is returned
		/// ret_nbr_recs is set and has a count of the retuned recs.
		/// </summary>
		/// <returns></returns>
		public int bld_execute_statement_reccount()
		{
			bld_execute_statement(active_dataconnection, Base_Statement);

			return ret_nbr_recs;
		}

		/// <summary>
		/// bld_execute_statement - build and execute a statement where the CMD_ID parameters have 
		/// been set. The parameters are processed before the command. Returned is the datatable result where the sql stm
		/// is an update or select. THe ret_nbr_recs is also set with a count of the rows returned. For update, select the 
		/// ret_datatable can be used directly. Null will be returned if no rows and no data table. The ret_datatable can also be used in those
		/// circumstances and will return a typed dataset.
		/// </summary>
		/// <returns></returns>
		public DataTable bld_execute_statement_datatable()
		{
			bld_execute_statement(active_dataconnection, Base_Statement);

			return ret_datatable;
		}

		/// <summary>
		/// bld_execute_statement 
		/// </summary>
		/// <param name="pin_db_con"></param>
		/// <param name="pin_cmd_StmClass"></param>
		/// <param name="pin_cmd_Statement"></param>
		/// <returns></returns>
		public bool bld_execute_statement(string pin_db_con, string pin_cmd_StmClass, string pin_cmd_Statement)
		{
			string acon = active_dataconnection;
			Execute_Statement = pin_cmd_Statement;
			active_dataconnection = pin_db_con;
			bool ret = execute_datastring(pin_cmd_StmClass, pin_cmd_Statement);
			active_dataconnection = acon;
			if (ret & ret_nbr_recs == 0 & pin_cmd_StmClass != "SCR")
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Execute a datastring on the active connection 
		/// </summary>
		/// <param name="pin_cmd_StmClass"></param>
		/// <param name="pin_cmd_Statement"></param>
		/// <returns></returns>
		public bool bld_execute_statement_on_activeconn(string pin_cmd_StmClass, string pin_cmd_Statement)
		{
			Execute_Statement = pin_cmd_Statement;
			return execute_datastring(pin_cmd_StmClass, pin_cmd_Statement);
		}

		/// <summary>
		/// Build and return the build command as a string
		/// </summary>
		/// <returns></returns>
		public string build_cmd_string()
		{
			bld_cmd_statement(Base_Statement);
			return Execute_Statement;
		}

		/// <summary>
		/// Overloaded function to build a build_cmd_string and allow the base sql command to be entered
		/// </summary>
		/// <param name="pin_cmd"></param>
		/// <returns></returns>
		public string build_cmd_string(string pin_cmd)
		{
			bld_cmd_statement(pin_cmd);
			return Execute_Statement;
		}

		/// <summary>
		/// bld_execute_statement - This overloaded function allos the statement and 
		/// connection to be entered. This is for multiple dll connections. The command will be entered
		/// into the base command and .
		/// </summary>
		/// <param name="pin_ds_con"></param>
		/// <param name="pin_exestm"></param>
		/// <returns></returns>
		public bool bld_execute_statement(string pin_ds_con, string pin_exestm)
		{
			bld_cmd_statement(pin_exestm);
			return bld_execute_statement(pin_ds_con, Base_StmClass, Execute_Statement);
		}

		/// <summary>
		/// Clears the command parameters when pr_clear_pars is set, otherwise sets pr_clear_pars again.
		/// </summary>
		public void reset_cmd_parameters()
		{
			if (pr_clear_pars)
			{
				clear_cmd_dics();
				// clear the commands that are entered based on sequence or part number count
				it_parct = 0;
				cl_cmdstr = string.Empty;
			}
			else
			{
				pr_clear_pars = true;
			}
		}

		/// <summary>
		/// reset_cmd_dictionaries - clears the parameter and command dictionaries.
		/// </summary>
		public void reset_cmd_dictionaries()
		{
			clear_cmd_dics();
		}

		/// <summary>
		/// set_par - set a named parameter for the base sql to be executed against a database.
		/// The parameter tag in the sql will determine the formating of the data passed.
		/// </summary>
		/// <param name="pin_name"></param>
		/// <param name="pin_value"></param>
		/// <returns></returns>
		public void set_par(string pin_name, string pin_value)
		{
			update_par_dic(pin_name, pin_value);
		}

		/// <summary>
		/// This overloaded function to set the parameters will assume the information is to be added to 
		/// a dictionary based on position. This for command statements in the comman statememt dictionary
		/// parameters will need to be entered in numeric order as it is sequence dependent. This included data.
		/// </summary>
		/// <param name="pin_value"></param>
		public void set_par(string pin_value)
		{
			it_parct++;
			update_par_dic(it_parct.ToString("D3"), pin_value);
		}

		/// <summary>
		/// set_insdatapar - function to set the insert and update parameters
		/// </summary>
		/// <param name="pin_fldname"></param>
		/// <param name="pin_datavalue"></param>
		/// <param name="pin_datatype"></param>
		public void set_insdatapar(string pin_fldname, string pin_datavalue, string pin_datatype)
		{
			set_insdatapar(pin_fldname, pin_datavalue, pin_datatype, "");
		}
		public void set_insdatapar(string pin_fldname, string pin_datavalue, string pin_datatype, string pin_orderby)
		{
			// Insert and update parameters
			inspar_cl inspar = new inspar_cl();
			int parnbr = cl_dic_cmd_datapar.Count + 1;
			inspar.fld_name = pin_fldname;
			inspar.data_value = pin_datavalue;
			inspar.data_type = pin_datatype;
			inspar.orderby = pin_orderby;

			cl_dic_cmd_datapar.Add(parnbr, inspar);
		}

		/// <summary>
		/// set_inswherepar - function to set the where parameters
		/// </summary>
		/// <param name="pin_fldname"></param>
		/// <param name="pin_datavalue"></param>
		/// <param name="pin_datatype"></param>
		public void set_inswherepar(string pin_fldname, string pin_datavalue, string pin_datatype, string pin_logic_operator)
		{
			// where parameters need to be entered in sequence.
			inspar_cl inspar = new inspar_cl();
			int parnbr = cl_dic_cmd_wherepar.Count + 1;
			inspar.fld_name = pin_fldname;
			inspar.data_value = pin_datavalue;
			inspar.data_type = pin_datatype;
			inspar.whr_oper = pin_logic_operator.ToLower();

			cl_dic_cmd_wherepar.Add(parnbr, inspar);
		}

		#endregion

		#region datastore functions
		private bool chkdatastore_dic(string pin_dsconn) { return cl_dic_datastore_conns.ContainsKey(pin_dsconn); }

		public bool dbcon_actions(string pin_action, string pin_dsconn, string pin_optional)
		{
			if (!chkdatastore_dic(pin_dsconn)) return false;
			switch (pin_action.ToUpper())
			{
				case "DB_CONN_OK":

					return cl_dic_datastore_conns[pin_dsconn].datastore.dbconnObj.chk_dbexists();
				case "DB_CREATEDB":
					return cl_dic_datastore_conns[pin_dsconn].datastore.dbconnObj.create_db(pin_optional);
				case "DB_DELETEDB":
					return cl_dic_datastore_conns[pin_dsconn].datastore.dbconnObj.delete_db();
			}
			return false;
		}

		/// <summary>
		/// datastore_open_loadcmds - this function is to be used when the sql commands will need to be loaded from the database.
		/// </summary>
		public void datastore_open_loadcmds()
		{	
			cl_dic_datastore_conns[active_dataconnection.ToUpper()].datastore.dbcon_open();
			ds_loadcmds(active_dataconnection.ToUpper());
		}

		/// <summary>
		/// datastore_open_connection
		/// </summary>
		/// <param name="pin_ds_con"></param>
		public void datastore_open_connection(string pin_ds_con)
		{
			active_dataconnection = pin_ds_con;
			datastore_open_connection();
		}

		public void datastore_open_connection()
		{
			cl_dic_datastore_conns[active_dataconnection.ToUpper()].datastore.dbcon_open();
		}

		public void datastore_open_connection_temp(string pin_conmne)
		{
			// opens a connection, no other connection settings are changed
			cl_dic_datastore_conns[pin_conmne].datastore.dbcon_open();
		}

		/// <summary>
		/// datastore_close
		/// </summary>
		/// <param name="db_con"></param>
		public void dbcon_close(string db_con)
		{
			cl_dic_datastore_conns[db_con.ToUpper()].datastore.dbcon_close();
		}

		/// <summary>
		/// datastore_close
		/// </summary>
		public void dbcon_close()
		{
			cl_dic_datastore_conns[active_dataconnection].datastore.dbcon_close();
		}

		public void db_set_settings(string db_conn, string settings_name, string settings_value)
		{
			cl_dic_datastore_conns[db_conn.ToUpper()].datastore.dbconnObj.dbsettings.set_dbconn_setting(settings_name, settings_value);
		}

		public void db_set_settings(string settings_name, string settings_value)
		{
			cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.dbsettings.set_dbconn_setting(settings_name, settings_value);
		}

		public string db_get_settings(string db_conn, string settings_name)
		{
			return cl_dic_datastore_conns[db_conn].datastore.dbconnObj.dbsettings.get_dbconn_setting(settings_name);
		}

		public bool db_chk_conn(string db_conn)
		{
			return cl_dic_datastore_conns.ContainsKey(db_conn);
		}

		private bool proc_opencmd(string pin_dscat, string pin_configuration_string)
		{
			string config = pin_configuration_string;
			if (config.ToUpper() == "DEF")
			{
				config = "cmdpconfig." + pin_dscat.ToLower();
			}
			switch (pin_dscat.ToUpper())
			{
				case "XML":
					cur_db_conn_ok = get_connections_XML(config);
					break;
				case "VISTADB":
				case "SQLITE":
				case "ACCESS":
				case "POSTGRESQL":
					cur_db_conn_ok = get_connections_SQL(config, pin_dscat.ToUpper());
					break;
				default:
					cur_db_conn_ok = false;
					break;
			}
			return cur_db_conn_ok;
		}

		private bool get_connections_XML(string pin_xmlfile)
		{
			_ixtarix_codeparser.codeparser xmlparser = new _ixtarix_codeparser.codeparser(true);
			System.IO.TextReader reader = new System.IO.StreamReader(pin_xmlfile);
			xmlparser.reset();
			xmlparser.search_string = reader.ReadToEnd();
			reader.Close();
			xmlparser.push_searchstring_stack();
			xmlparser.get_substring_from_srchstack("connection");
			string conn_mne;
			while (xmlparser.search_string != null)
			{
				conn_mne = xmlparser.get_single_item_srchitem("conn_mne");
				cl_dic_datastore_conns.Add(conn_mne, new connections());
				cl_dic_datastore_conns[conn_mne].hndlr_err_cmdpconn += new connections.delg_err_cmdp_conn(event_conn_hndlr);
				cl_dic_datastore_conns[conn_mne].conn_class = xmlparser.get_single_item_srchitem("conn_class");
				cl_dic_datastore_conns[conn_mne].conn_enabled = session.ret_bool(xmlparser.get_single_item_srchitem("conn_enable"));
				cl_dic_datastore_conns[conn_mne].conn_conn = session.ret_bool(xmlparser.get_single_item_srchitem("conn_conn"));
				cl_dic_datastore_conns[conn_mne].conn_cmdp = session.ret_bool(xmlparser.get_single_item_srchitem("conn_cmdp"));
				cl_dic_datastore_conns[conn_mne].conn_data = session.ret_bool(xmlparser.get_single_item_srchitem("conn_data"));
				cl_dic_datastore_conns[conn_mne].make_connectionObj();
				if (cl_dic_datastore_conns[conn_mne].conn_enabled)
				{
					if (session.ret_bool(xmlparser.get_single_item_srchitem("conn_active")))
					{
						if (string.IsNullOrEmpty(active_dataconnection))
						{
							active_dataconnection = conn_mne;
						}
					}
				}
				xmlparser.get_single_item_srchitem("conn_pars");
				if (xmlparser.return_substring != null)
				{
					xmlparser.push_returnstring_stack();
					xmlparser.get_substring_from_srchstack("ds_par");
					while (xmlparser.search_string != null)
					{
						string parval;
						if (!string.IsNullOrEmpty(cl_dbdirloc))
						{
							parval = cl_dbdirloc;
						}
						else
						{
							parval = xmlparser.get_single_item_srchitem("parval");
						}
						set_ds_par(conn_mne, xmlparser.get_single_item_srchitem("parname"), parval);
						xmlparser.get_substring_from_srchstack("ds_par");
					}
					xmlparser.pop_searchstring_stack();
				}
				xmlparser.get_substring_from_srchstack("connection");
			}
			conn_mne = active_dataconnection;
			load_cmdp();
			active_dataconnection = conn_mne;
			return true;
		}

		private bool get_connections_SQL(string pin_condbloc, string pin_ds_type)
		{
			string conn_mne = string.Empty;
			ds_set_conn("CNDB", pin_ds_type);
			cl_obj_codeparser.get_xmldata_fromstr(pin_condbloc);
			string sqlstr;
			string parval;
			if (cl_obj_codeparser.cl_dataout.Count > 0)
			{
				foreach (KeyValuePair<string, string> item in cl_obj_codeparser.cl_dataout)
				{
					cl_dic_datastore_conns["CNDB"].datastore.dbconnObj.dbsettings.set_dbconn_setting(item.Key.ToUpper(), item.Value);
				}
			}
			if (dbcon_actions("DB_CONN_OK", "CNDB", ""))
			{
				if (prop_dbdir)
				{
					conn_mne = prop_temp_actcon;
					cl_dic_datastore_conns.Add(conn_mne, new connections());
					cl_dic_datastore_conns[conn_mne].hndlr_err_cmdpconn += new connections.delg_err_cmdp_conn(event_conn_hndlr);
					cl_dic_datastore_conns[conn_mne].conn_class = pin_ds_type;
					cl_dic_datastore_conns[conn_mne].conn_enabled = true;
					cl_dic_datastore_conns[conn_mne].conn_conn = false;
					cl_dic_datastore_conns[conn_mne].conn_cmdp = true;
					cl_dic_datastore_conns[conn_mne].conn_data = true;
					cl_dic_datastore_conns[conn_mne].conn_open_onload = true;
					cl_dic_datastore_conns[conn_mne].conn_trklog = prop_trklog;
					cl_dic_datastore_conns[conn_mne].make_connectionObj();
					foreach (KeyValuePair<string, string> item in cl_obj_codeparser.cl_dataout)
					{
						set_ds_par(conn_mne, item.Key.ToUpper(), item.Value);
					}
				}
				else
				{
					datastore_open_connection("CNDB");
					sqlstr = "select sy_connections.*, sy_conn_par.* from sy_connections left outer join sy_conn_par on sy_conn_par.sycopa_syconn0 = sy_connections.syconn0 order by syconn0";
					active_dataconnection = "CNDB";
					if (execute_datastring("SEL", sqlstr))
					{
						foreach (DataRow dr in ret_datatable.Rows)
						{
							if (conn_mne != dr.Field<string>("conn_mne"))
							{
								conn_mne = dr.Field<string>("conn_mne");
								cl_dic_datastore_conns.Add(conn_mne, new connections());
								cl_dic_datastore_conns[conn_mne].hndlr_err_cmdpconn += new connections.delg_err_cmdp_conn(event_conn_hndlr);
								cl_dic_datastore_conns[conn_mne].conn_class = dr.Field<string>("conn_class");
								cl_dic_datastore_conns[conn_mne].conn_enabled = session.ret_bool(dr.Field<string>("conn_enable"));
								cl_dic_datastore_conns[conn_mne].conn_conn = session.ret_bool(dr.Field<string>("conn_conn"));
								cl_dic_datastore_conns[conn_mne].conn_cmdp = session.ret_bool(dr.Field<string>("conn_cmdp"));
								cl_dic_datastore_conns[conn_mne].conn_data = session.ret_bool(dr.Field<string>("conn_data"));
								cl_dic_datastore_conns[conn_mne].conn_open_onload = session.ret_bool(dr.Field<string>("conn_open_onload"));
								cl_dic_datastore_conns[conn_mne].conn_trklog = dr.Field<string>("conn_trklog");
								if (cl_dic_datastore_conns[conn_mne].conn_enabled)
								{
									cl_dic_datastore_conns[conn_mne].make_connectionObj();
								}
							}
							if (cl_dic_datastore_conns[conn_mne].conn_enabled && !string.IsNullOrEmpty(dr.Field<string>("par_name")))
							{
								if (dr.Field<string>("par_val").Contains(":LOCAL:"))
								{
									// replace the local path marker and store the resolved value
									parval = dr.Field<string>("par_val").Replace(":LOCAL:", prop_localpath);
									execute_datastring("IUD", "update sy_conn_par set par_val = '" + chk_txt(parval) + "' where sycopa0 = '" + chk_txt(dr.Field<string>("sycopa0")) + "'");
									set_ds_par(conn_mne, dr.Field<string>("par_name"), parval);
								}
								else
								{
									set_ds_par(conn_mne, dr.Field<string>("par_name"), dr.Field<string>("par_val"));
								}
							}
						}
					}
					cl_dic_datastore_conns["CNDB"].close_connection();
				}
			}
			else
			{
				return false;
			}
			cl_dic_datastore_conns.Remove("CNDB");
			load_cmdp();
			return true;
		}

		private void load_cmdp()
		{
			foreach (KeyValuePair<string, connections> item in cl_dic_datastore_conns)
			{
				if (item.Value.conn_enabled && item.Value.conn_cmdp)
				{
					try
					{
						item.Value.open_connection();
						ds_loadcmds(item.Key);
					}
					catch (Exception ex)
					{
						event_raise_err("SQL COMMANDS : Commands could not be loaded - " + item.Key + " : " + ex.Message);
					}
				}
				if (item.Value.conn_open_onload && !item.Value.conn_open) item.Value.datastore.dbcon_close();
			}
		}

		private bool ds_loadcmds(string pin_cmd_loc)
		{
			connections conn = cl_dic_datastore_conns[pin_cmd_loc];
			if ((conn.conn_cmdp || conn.conn_conn) && flg_sqlcmds_internal)
			{
				string db_type;
				if (conn.conn_cmdp && conn.conn_conn)
				{
					db_type = conn.datastore.dbconnObj.dbsettings.get_dbconn_setting("DB_TYPE").ToUpper();
					switch (db_type)
					{
						case "SQL":
							conn.conn_cmdblder = "SELECT sycmcm0, sycmcm_syconn_mne, conn_mne, cmdp_id, cmdp_class, cmdp_cmd, sy_cmdp_cmds.notes, track FROM sy_cmdp_cmds LEFT JOIN sy_connections ON sy_cmdp_cmds.sycmcm_syconn_mne = sy_connections.conn_mne";
							break;
						case "BSON":
							if (!System.IO.File.Exists("bsonexe_conn.cde")) return false;
							conn.conn_cmdblder = System.IO.File.ReadAllText("bsonexe_conn.cde");
							break;
					}
				}
				if (conn.conn_cmdp && !conn.conn_conn)
				{
					db_type = conn.datastore.dbconnObj.dbsettings.get_dbconn_setting("DB_TYPE").ToUpper();
					switch (db_type)
					{
						case "SQL":
							conn.conn_cmdblder = "select sycmcm0,sycmcm_syconn_mne,'def' as conn_mne, cmdp_id,cmdp_class,cmdp_cmd,notes,track from sy_cmdp_cmds";
							break;
						case "BSON":
							if (!System.IO.File.Exists("bsonexe.cde")) return false;
							conn.conn_cmdblder = System.IO.File.ReadAllText("bsonexe.cde");
							break;
					}
				}
				conn.load_parser_commands();
			}
			return true;
		}

		private void set_ds_par(string pin_dsid, string pin_parname, string pin_parval)
		{
			cl_dic_datastore_conns[pin_dsid].datastore.dbconnObj.dbsettings.set_dbconn_setting(pin_parname, pin_parval);
		}

		private void ds_set_conn(string pin_ds_conn, string pin_db_class)
		{
			if (!chkdatastore_dic(pin_ds_conn))
			{
				cl_dic_datastore_conns.Add(pin_ds_conn, new connections());
				cl_dic_datastore_conns[pin_ds_conn].hndlr_err_cmdpconn += new connections.delg_err_cmdp_conn(event_conn_hndlr);
			}
			active_dataconnection = pin_ds_conn;
			cl_dic_datastore_conns[pin_ds_conn].datastore.setdbconn(pin_db_class);
			if (cl_dic_datastore_conns[pin_ds_conn].datastore.dbconnObj.dbsettings.get_dbconn_setting("DATA_FORMATTING") == "0")
			{
				cl_format_data = false;
			}
			else
			{
				cl_format_data = true;
			}
		}

		/// <summary>
		/// Executes the statement on the active connection according to its category
		/// (SEL, IUD, SCR, BIU, BSL) and sets ret_nbr_recs and cmd_processed.
		/// </summary>
		private bool execute_datastring(string pin_stm_cat, string pin_ex_datastr)
		{
			cl_cmdstr = pin_ex_datastr;
			tracker();
			bool ret = true;
			ret_nbr_recs = 0;
			switch (pin_stm_cat)
			{
				case "SEL":
					ret_dataset = null;
					ret_datatable = null;
					if (cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.execute_sql_select(pin_ex_datastr))
					{
						ret_dataset = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.ret_dataset.Copy();
						if (ret_dataset.Tables.Count > 1)
						{
							ret_datatable = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.ret_dataset.Tables[0].Copy();
						}
						else
						{
							ret_datatable = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.ret_datatable.Copy();
						}
						ret_nbr_recs = ret_datatable.Rows.Count;
					}
					else
					{
						ret_nbr_recs = -1;
						ret = false;
					}
					break;
				case "IUD":
					if (cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.execute_sql_InsUpdDel(pin_ex_datastr))
					{
						ret_nbr_recs = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.records_affected;
						if (ret_nbr_recs == 0)
						{
							ret = false;
						}
					}
					else
					{
						ret_nbr_recs = -1;
						ret = false;
					}
					break;
				case "SCR":
					if (cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.execute_sql_script(pin_ex_datastr))
					{
						ret_nbr_recs = 0;
					}
					else
					{
						ret_nbr_recs = -1;
						ret = false;
					}
					break;
				case "BIU":
					cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.bin_data = cl_bin_data;
					if (cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.execute_sql_image_set(pin_ex_datastr))
					{
						ret_nbr_recs = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.records_affected;
					}
					else
					{
						ret_nbr_recs = -1;
						ret = false;
					}
					break;
				case "BSL":
					if (cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.execute_sql_image_get(pin_ex_datastr))
					{
						ret_nbr_recs = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.records_affected;
						cl_bin_data = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.bin_data;
					}
					else
					{
						ret_nbr_recs = -1;
						ret = false;
					}
					break;
			}
			process_after();
			cmd_processed = ret;
			return ret;
		}
		#endregion

		#region statement building
		private void update_par_dic(string key, string val)
		{
			if (cl_dic_cmd_pars.ContainsKey(key))
			{
				cl_dic_cmd_pars[key] = val;
			}
			else
			{
				cl_dic_cmd_pars.Add(key, val);
			}
		}

		/// <summary>
		/// Replaces the tags of the form &lt;xxx:...&gt; in the base statement and stores the result in cl_cmdstr.
		/// </summary>
		private void bld_cmd_statement(string pin_base_stm)
		{
			string stm = string.Empty;
			string tag;
			string replacement = string.Empty;
			int pos = 0;
			int endpos = 1;
			int taglen = 0;
			cl_cmdstr = string.Empty;
			stm = pin_base_stm;
			while ((pos = stm.IndexOf('<', pos)) != -1)
			{
				if (pos + 4 < stm.Length && stm.Substring(pos + 4, 1) == ":")
				{
					endpos = stm.IndexOf('>', pos);
					taglen = endpos - pos + 1;
					tag = stm.Substring(pos, taglen);
					replacement = string.Empty;
					switch (stm.Substring(pos + 1, 4).ToLower())
					{
						case "par:":
							replacement = bld_par(stm.Substring(pos + 1, taglen - 2));
							break;
						case "cmd:":
							replacement = bld_cmd(stm.Substring(pos + 1, taglen - 2));
							break;
						case "con:":
							replacement = execute_connection_cmd(stm.Substring(pos + 1, taglen - 2));
							break;
						case "ins:":
							replacement = execute_ins_command(stm.Substring(pos + 1, taglen - 2));
							break;
						case "pre:":
							break;
						case "pst:":
							break;
					}
					stm = stm.Replace(tag, replacement);
					pos += replacement.Length;
				}
				else
				{
					pos++;
				}
			}
			cl_cmdstr = stm;
		}

		private string str_txt_chr(string pin_data)
		{
			if (pin_data == "null")
			{
				return pin_data;
			}
			return "'" + chk_txt(pin_data) + "'";
		}

		private string format_op(string pin_frmt, string pin_data)
		{
			if (cl_format_data)
			{
				switch (pin_frmt.ToLower())
				{
					case "txt":
						return str_txt_chr(pin_data);
					case "nbr":
						return pin_data;
					case "tnl":
						if (pin_data == "null" || string.IsNullOrEmpty(pin_data))
						{
							return " is null ";
						}
						return "= '" + chk_txt(pin_data) + "'";
					case "dte":
						if (pin_data == "null")
						{
							return pin_data;
						}
						return "'" + chk_txt(pin_data) + "'";
					case "abs":
						return pin_data;
					case "str":
						return str_txt_chr(pin_data);
					case "chr":
						return str_txt_chr(pin_data);
				}
			}
			return pin_data;
		}

		private string bld_command(string pin_cmd)
		{
			switch (pin_cmd.ToLower())
			{
				case "neweccd":
					return eccd_new_id;
				case "newpk":
					return new_counter_pk;
				case "now":
					return DateTime.Now.ToString(nowformat_clprp);
				case "date":
					return DateTime.Today.ToString(dateformat_clprp);
			}
			return "error";
		}

		private string bld_cmd(string parstr)
		{
			string[] parts = parstr.Split(ch_split);
			string cmdval = bld_command(parts[1].ToLower());
			if (parts.Length >= 3)
			{
				return format_op(parts[2].ToLower(), cmdval);
			}
			return cmdval;
		}

		private string execute_ins_command(string pin_str)
		{
			string[] parts = pin_str.Split(ch_split);
			switch (parts[1].ToLower())
			{
				case "fldsql":
					return ins_fldsql();
				case "valsql":
					return ins_valsql();
				case "updsql":
					return ins_updsql();
				case "whrsql":
					return ins_whrsql();
				case "fldbsn":
					return ins_fldbsn();
				case "whrbsn":
					return ins_whrbsn();
			}
			return "error";
		}

		private string ins_fldsql()
		{
			string fields = string.Empty;
			for (int i = 1; i <= cl_dic_cmd_datapar.Count; i++)
			{
				fields = fields + cl_dic_cmd_datapar[i].fld_name + ",";
			}
			return fields.TrimEnd(',');
		}

		private string ins_valsql()
		{
			string values = string.Empty;
			for (int i = 1; i <= cl_dic_cmd_datapar.Count; i++)
			{
				values = values + format_op(cl_dic_cmd_datapar[i].data_type, cl_dic_cmd_datapar[i].data_value) + ",";
			}
			return values.TrimEnd(',');
		}

		private string ins_updsql()
		{
			string updates = string.Empty;
			for (int i = 1; i <= cl_dic_cmd_datapar.Count; i++)
			{
				updates = updates + cl_dic_cmd_datapar[i].fld_name + "=";
				updates = updates + format_op(cl_dic_cmd_datapar[i].data_type, cl_dic_cmd_datapar[i].data_value) + ",";
			}
			return updates.TrimEnd(',');
		}

		private string ins_whrsql()
		{
			string where = string.Empty;
			for (int i = 1; i <= cl_dic_cmd_wherepar.Count; i++)
			{
				where = where + cl_dic_cmd_wherepar[i].fld_name + "=";
				where += format_op(cl_dic_cmd_wherepar[i].data_type, cl_dic_cmd_wherepar[i].data_value);
				if (cl_dic_cmd_wherepar[i].whr_oper != null)
				{
					where = where + " " + cl_dic_cmd_wherepar[i].whr_oper + " ";
				}
			}
			return where;
		}

		private string ins_fldbsn()
		{
			string fields = string.Empty;
			string start_code = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.start_code;
			string end_code = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.end_code;
			for (int i = 1; i <= cl_dic_cmd_datapar.Count; i++)
			{
				fields = fields + "fld" + start_code;
				fields = fields + "fldname" + start_code + cl_dic_cmd_datapar[i].fld_name + end_code;
				fields = fields + "datavalue" + start_code + cl_dic_cmd_datapar[i].data_value + end_code;
				fields = fields + "datatype" + start_code + cl_dic_cmd_datapar[i].data_type + end_code;
				fields = fields + "orderby" + start_code + cl_dic_cmd_datapar[i].orderby + end_code;
				fields = fields + end_code + "fld";
			}
			return fields;
		}

		private string ins_whrbsn()
		{
			string where = string.Empty;
			string start_code = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.start_code;
			string end_code = cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.end_code;
			for (int i = 1; i <= cl_dic_cmd_wherepar.Count; i++)
			{
				where = where + cl_dic_cmd_wherepar[i].fld_name + "=";
				where += format_op(cl_dic_cmd_wherepar[i].data_type, cl_dic_cmd_wherepar[i].data_value);
				if (cl_dic_cmd_wherepar[i].whr_oper != null)
				{
					where = where + "fld" + start_code;
					where = where + "fldname" + start_code + cl_dic_cmd_wherepar[i].fld_name + end_code;
					where = where + "datavalue" + start_code + cl_dic_cmd_wherepar[i].data_value + end_code;
					where = where + "datatype" + start_code + cl_dic_cmd_wherepar[i].data_type + end_code;
					where = where + "logop" + start_code + cl_dic_cmd_wherepar[i].whr_oper + end_code;
					where = where + end_code + "fld";
				}
			}
			return where;
		}

		private string execute_connection_cmd(string pin_str)
		{
			string[] parts = pin_str.Split(ch_split);
			string ret = string.Empty;
			switch (parts[1].ToLower())
			{
				case "chgtempstartchar":
					add_to_after("con:chgstartchar:" + cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.start_code);
					cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.start_code = parts[2];
					ret = "";
					break;
				case "chgtempendchar":
					add_to_after("con:chgendchar:" + cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.end_code);
					cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.end_code = parts[2];
					ret = "";
					break;
				case "chgstartchar":
					cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.start_code = parts[2];
					break;
				case "chgendchar":
					cl_dic_datastore_conns[active_dataconnection].datastore.dbconnObj.code_parser.end_code = parts[2];
					break;
			}
			return ret;
		}

		private void add_to_after(string pin_item)
		{
			cl_dic_after.Add(cl_dic_after.Count + 1, pin_item);
		}

		private void process_after()
		{
			if (cl_dic_after.Count > 0)
			{
				int count = cl_dic_after.Count;
				for (int i = 1; i <= count; i++)
				{
					if (cl_dic_after[i].Substring(0, 3) == "con")
					{
						execute_connection_cmd(cl_dic_after[i]);
					}
				}
				cl_dic_after.Clear();
			}
		}

		private string bld_par(string parstr)
		{
			string[] parts = parstr.Split(ch_split);
			if (cl_dic_cmd_pars.ContainsKey(parts[1]))
			{
				if (cl_dic_cmd_pars[parts[1]] == "null" || string.IsNullOrEmpty(cl_dic_cmd_pars[parts[1]])) cl_dic_cmd_pars[parts[1]] = "null";
				if (parts.Length >= 3)
				{
					return format_op(parts[2].ToLower(), cl_dic_cmd_pars[parts[1]]);
				}
				return cl_dic_cmd_pars[parts[1]];
			}
			return "<" + parstr + ">";
		}

		private string chk_txt(string pin_chkstr)
		{
			if (pin_chkstr == null)
			{
				return pin_chkstr;
			}
			return pin_chkstr.Replace("'", "''");
		}

		private void clear_cmd_dics()
		{
			cl_dic_cmd_pars.Clear();
			cl_dic_cmd_datapar.Clear();
			cl_dic_cmd_wherepar.Clear();
		}

		private int get_secs()
		{
			int secs = DateTime.Now.Second;
			secs += DateTime.Now.Minute * 60;
			secs += DateTime.Now.Hour * 60 * 60;
			return secs;
		}

		private string get_yyyyddd()
		{
			return DateTime.Today.ToString("yyyy") + DateTime.Today.DayOfYear.ToString("D3");
		}

		private int rdmInt(int pin_max)
		{
			Random rnd = new Random();
			return rnd.Next(pin_max);
		}

		private string rdmStr(int pin_rdnlen, bool pin_lowerCase)
		{
			StringBuilder sb = new StringBuilder();
			Random rnd = new Random();
			char ch;
			for (int i = 0; i < pin_rdnlen; i++)
			{
				ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26d * rnd.NextDouble() + 65d)));
				sb.Append(ch);
			}
			if (pin_lowerCase) return sb.ToString().ToLower();
			return sb.ToString();
		}
		#endregion

		#region public utility functions
		public bool ret_bool(string pin_bool)
		{
			if (String.IsNullOrEmpty(pin_bool))
			{
				return false;
			}
			switch (pin_bool.ToLower())
			{
				case "1":
					return true;
				case "t":
					return true;
				case "true":
					return true;
				case "vero":
					return true;
				case "v":
					return true;
			}
			return false;
		}

		public string ret_bool(bool pin_bool)
		{
			if (pin_bool)
			{
				return cl_bol_true;
			}
			else
			{
				switch (cl_bol_true)
				{
					case "1":
						return "0";
					case "t":
						return "f";
					case "true":
						return "false";
					case "vero":
						return "falso";
					case "v":
						return "f";
				}
				return "err";
			}
		}

		public string dateformat_clprp { get { return cl_str_dateformat; } set { cl_str_dateformat = value; } }
		public string nowformat_clprp { get { return cl_str_nowformat; } set { cl_str_nowformat = value; } }
		/// <summary>
		/// ecco_new_id
		/// Returns a possional id of 7 charcters
		/// </summary>
		public string new_pk7
		{
			get
			{
				return get_yyyyddd();
			}
		}

		/// <summary>
		/// ecco_new_id
		/// Returns a possional id of 12 charcters
		/// </summary>
		public string new_pk12
		{
			get
			{
				return get_yyyyddd() + get_secs().ToString("D5");
			}
		}

		/// <summary>
		/// ecco_new_id
		/// Returns a possional unique id of 15 charcters
		/// </summary>
		public string new_pk15
		{
			get
			{
				cl_pkct++;
				string pknew;
				if (cl_pkct > 995)
				{
					if (cl_pkct_lastsec == get_secs())
					{
						pknew = rdmStr(3, false);
					}
					else
					{
						cl_pkct_lastsec = get_secs();
						cl_pkct = 1;
						pknew = cl_pkct.ToString("D3");
					}
				}
				else
				{
					pknew = cl_pkct.ToString("D3");
				}

				return get_yyyyddd() + get_secs().ToString("D5") + pknew;
			}
		}

		/// <summary>
		/// new_pk20
		/// Returns an unique id of 20 charcters
		/// </summary>
		public string new_pk20
		{
			get
			{
				cl_pkct++;
				if (cl_pkct > 999)
				{
					// will never get this in 2 seconds
					if (cl_pkct_lastsec == get_secs())
					{
						// Fake it at this state
						if (cl_ascii == 57)
						{
							cl_ascii = 64;
						}
						cl_ascii++;
						cl_pkct = 1;
					}
					else
					{
						cl_ascii = 48;
						cl_pkct_lastsec = get_secs();
						cl_pkct = 1;
					}
				}

				return get_yyyyddd() + get_secs().ToString("D5") + (char)cl_ascii + cl_pkct.ToString("D3") + cl_sessid;
			}
		}

		/// <summary>
		/// rd_counter_pk
		/// Depending n the setting of cl_int_pklen the correct pknew is retuned.
		/// </summary>
		public string new_counter_pk
		{
			get
			{
				switch (cl_int_pklen)
				{
					case 15:
						return new_pk15;
					case 20:
						return new_pk20;
					case 12:
						return new_pk12;
					case 7:
						return new_pk7;
				}
				return "null";
			}
		}

		public bool log_activety
		{
			get { return bl_logflg; }
			set
			{
				bl_logflg = value;
				if (bl_logflg)
				{
					// turn logging on.
					cl_dic_datastore_conns["LOG_DB"] = cl_dic_datastore_conns["DATA_DB"];
				}
				else
				{
					// turn logging off.
					if (cl_dic_datastore_conns.ContainsKey("LOG_DB"))
					{
						cl_dic_datastore_conns.Remove("LOG_DB");
					}
				}
			}
		}
		#endregion
	}
}
