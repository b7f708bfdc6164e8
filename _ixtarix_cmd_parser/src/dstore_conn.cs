/*
 * Maps a class name, in any case, to one concrete ds_gencon and relays that object's error text
 * through hndlr_err_dsconn, so a caller subscribes once here whichever database class is chosen.
 */
using System;
using connection_classes;

namespace _ixtarix_ds_conns
{
	/// <summary>
	/// Holds the database class object of one connection and routes its errors to hndlr_err_dsconn.
	/// </summary>
	public class dstore_conn
	{
		public delegate void delg_err_ds_conn(String pin_evntmsg);
		public event delg_err_ds_conn hndlr_err_dsconn;

		public ds_gencon dbconnObj { get; set; }

		public void setdbconn(string pin_class)
		{
			switch (pin_class.ToUpper())
			{
				case "SQLITE":
					dbconnObj = new ds_sqlite();
					break;
				case "POSTGRESQL":
					dbconnObj = new ds_postgresql();
					break;
				case "VISTADB":
					dbconnObj = new ds_vistadb();
					break;
				case "ACCESS":
					dbconnObj = new ds_access();
					break;
				// An unknown name leaves dbconnObj null after reporting it; dbcon_open then
				// returns false and dbcon_close does nothing.
				default:
					dbconnObj = null;
					raise_err("<loc>dstore_conn::setdbconn</loc><msg>Unknown connection class : " + pin_class + "</msg>");
					return;
			}
			// Subscribed only after a known class is built, since the default branch has no object
			// to subscribe to.
			dbconnObj.hndlr_err_gencon += raise_err;
		}

		public bool dbcon_open()
		{
			return dbconnObj != null && dbconnObj.db_open();
		}

		public void dbcon_close()
		{
			if (dbconnObj != null)
			{
				dbconnObj.db_close();
			}
		}

		private void raise_err(String pin_evntmsg)
		{
			if (hndlr_err_dsconn != null)
			{
				hndlr_err_dsconn(pin_evntmsg);
			}
		}
	}
}
