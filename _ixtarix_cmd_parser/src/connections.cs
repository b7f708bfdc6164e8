/*
 * Keeps one data-store connection (dstore_conn) and a table of parser commands, each found by its
 * cmdp_id. Callers set conn_class, then call make_connectionObj to build the connection and read
 * its DATA_FORMATTING setting. load_parser_commands runs the conn_cmdblder query and copies the
 * result into datastore_cmds. find_cmdp_id then selects current_row, which get_colval reads.
 * Data-store errors are passed on through hndlr_err_cmdpconn with this class's location prefixed.
 */
using System;
using System.Data;
using System.Linq;
using _ixtarix_ds_conns;

namespace _ixtarix_cmd_parser
{
    class connections
    {
        public delegate void delg_err_cmdp_conn(String pin_evntmsg);
        /// <summary>
        /// Raised with a message that starts with a &lt;loc&gt; tag naming this class and handler.
        /// </summary>
        public event delg_err_cmdp_conn hndlr_err_cmdpconn;

        dstore_conn o_dstore_conn;
        public dstore_conn datastore { get { return o_dstore_conn; } set { o_dstore_conn = value; } }
       
        DataTable o_datastore_cmds;
        public DataTable datastore_cmds { get { return o_datastore_cmds; } set { o_datastore_cmds = value; } }

        DataRow o_current_row;
        public DataRow current_row { get { return o_current_row; } set { o_current_row = value; } }

        private String o_conn_class;
        private String o_conn_mne;
        private String o_conn_cmdblder;
        private Boolean o_conn_enabled;
        private Boolean o_conn_open_onload;
        private Boolean o_format_data;

        private Boolean o_conn_conn;
        private Boolean o_conn_cmdp;
        private Boolean o_conn_data;
        private Boolean o_conn_open;

        private String o_conn_trklog;
        private Boolean o_cmd_track;

        public String conn_class { get { return o_conn_class; } set { o_conn_class = value; } }
        public String conn_mne { get { return o_conn_mne; } set { o_conn_mne = value; } }
        public String conn_cmdblder { get { return o_conn_cmdblder; } set { o_conn_cmdblder = value; } }
        public Boolean conn_enabled { get { return o_conn_enabled; } set { o_conn_enabled = value; } }
        public Boolean conn_open_onload { get { return o_conn_open_onload; } set { o_conn_open_onload = value; } }
        public Boolean format_data { get { return o_format_data; } set { o_format_data = value; } }
        public Boolean conn_conn { get { return o_conn_conn; } set { o_conn_conn = value; } }
        public Boolean conn_cmdp { get { return o_conn_cmdp; } set { o_conn_cmdp = value; } }
        public Boolean conn_data { get { return o_conn_data; } set { o_conn_data = value; } }
        public Boolean conn_open { get { return o_conn_open; } set { o_conn_open = value; } }

        public String conn_trklog { get { return o_conn_trklog; } set { o_conn_trklog = value; } }
        public Boolean cmd_track { get { return o_cmd_track; } set { o_cmd_track = value; } }

        /// <summary>
        /// Holds this class's name, used inside the &lt;loc&gt; tags of error messages.
        /// </summary>
        private string classinfo = System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType.Name;

        /* -----------------------------
        Constructor/Destructors
        ----------------------------- */
        public connections()
        {
            datastore = new dstore_conn();
            // Subscribes so errors raised by the data store reach this class's own event.
            datastore.hndlr_err_dsconn += new dstore_conn.delg_err_ds_conn(hndlr_err_dsconn);
            datastore_cmds = new DataTable();
            conn_open = false;
        }

        ~connections()
        { }

        /* -----------------------------
        Event listners
        ----------------------------- */
        public void hndlr_err_dsconn(String pin_evntmsg)
        {
            // With no subscriber the message is dropped.
            if (hndlr_err_cmdpconn != null)
            {
                hndlr_err_cmdpconn("<loc>" + classinfo + "::hndlr_err_dsconn " + "</loc>" + pin_evntmsg);
            }
        }

        /* -----------------------------
        External method to locate the row for specified cmdp_id
        ----------------------------- */
        public Boolean find_cmdp_id(String pin_cmdp_id)
        {
            try {
                // Doubling quotes keeps the filter valid, so O'Neil becomes 'O''Neil', and a null
                // id is searched as empty. With no match, [0] throws before the assignment, so
                // current_row stays as it was and false is returned.
                current_row = datastore_cmds.Select("cmdp_id = '" + (pin_cmdp_id ?? "").Replace("'", "''") + "'")[0];
            
                // Only the exact string "1" turns tracking on, and a null value turns it off.
                if (current_row.Field<String>("track") == "1")
                {
                    cmd_track = true;
                }
                else {
                    cmd_track = false;
                }

                return true;
            }
            catch {
                return false;
            }
        }

        /* -----------------------------
        External method to get column value for located cmdp_id row
        ----------------------------- */
        public object get_colval(String pin_colname)
        {
            try {
                // Field<object> gives null for a DBNull value. An unknown column name or a null
                // current_row throws instead.
                return current_row.Field<object>(pin_colname);
            }
            catch
            {
                hndlr_err_dsconn("<loc>" + classinfo + "::get_colval" + "</loc><msg>Error with located CMD ID row </msg><clsapp>true</clsapp>");
                // Callers get the string "ERROR" rather than an exception, once the error event
                // has carried clsapp true.
                return "ERROR";
            }
        }

        public void set_datastore_cmds_pk()
        {
            DataColumn[] cmds_key = new DataColumn[1];
            // Copies the result because the shared ret_datatable is cleared below and will be
            // reused by later queries.
            datastore_cmds = datastore.dbconnObj.ret_datatable.Copy();

            cmds_key[0] = datastore_cmds.Columns["cmdp_id"];
            // Setting the key throws if the copied rows repeat a cmdp_id.
            datastore_cmds.PrimaryKey = cmds_key;

            datastore.dbconnObj.ret_datatable.Clear();

            // Leaves a detached, empty row with the table's columns, so get_colval works before
            // any find_cmdp_id call.
            current_row = datastore_cmds.NewRow();
        }

        public void make_connectionObj()
        {
            // conn_class must be set before this call, since it chooses the connection to build.
            datastore.setdbconn(conn_class);

            // Only "0" turns formatting off, and any other value, null included, turns it on.
            if (datastore.dbconnObj.dbsettings.get_dbconn_setting("DATA_FORMATTING") == "0")
            {
                format_data = false;
            }
            else
            {
                format_data = true;
            }
        }

        public void load_parser_commands()
        {
            // On a failed query datastore_cmds keeps whatever it held before.
            if (datastore.dbconnObj.execute_sql_select(conn_cmdblder) == true)
            {
                set_datastore_cmds_pk();
            }
        }

        public Boolean load_parser_command(String pin_sql)
        {
            // The row count check avoids an exception at Rows[0]. On false, current_row is left
            // unchanged.
            if (datastore.dbconnObj.execute_sql_select(pin_sql) == true && datastore.dbconnObj.ret_datatable.Rows.Count > 0)
            {
                // Only the first row is kept, copied free of the shared table.
                this.current_row = datastore.dbconnObj.ret_datatable.Copy().Rows[0];
            }
            else { 
                return false;
            }            

            return true;
        }

        /* -----------------------------
        Check for conn_enabled set to true
        ----------------------------- */
        public void open_connection_ifenabled()
        {
            // When disabled, nothing is opened and conn_open keeps its value.
            if (conn_enabled) {
                open_connection();
            }
        }

        /* -----------------------------
        Open database connection
        ---------------------------- */
        public Boolean open_connection()
        {
            // conn_open follows whatever dbcon_open reports.
            conn_open = datastore.dbcon_open();
            return conn_open;
        }

        /* -----------------------------
        Close database connection gracefully
        ---------------------------- */
        public void close_connection()
        {
            datastore.dbcon_close();
            // Marked closed whatever dbcon_close does.
            conn_open = false;
        }
    }


}
