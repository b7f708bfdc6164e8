using System;
using System.Collections.Generic;

namespace _ixtarix_cmd_parser
{
    class inspar_cl
    {
        public string fld_name { get; set; }
        public string data_type { get; set; }
        public string data_value { get; set; }
        public string whr_oper { get; set; }

        public string orderby { get; set; }
    }

    // non contiene dati globali
    // restituisce gli oggetti in base all'elemento ricercato
    public class cmd_main_dic
    {
        //DIZIONARIO PER GLI ITEM SEMPLICI NEL file DI RACCOLTA res_list_var_std+mle
        public Dictionary<string, object> cl_dic_items = new Dictionary<string, object>();
        // DIZIONARIO PER GRUPPI DI ITEM complessi contenuti nei file delle feature generati nella cartella units
        public Dictionary<string, sub_dic> cl_dic_complex_items = new Dictionary<string, sub_dic>();

        // ricerca in dizionario cl_dic_items item dove il valore corrispondo a val
        public object find_val(object pin_val)
        {
            // Returns the key (a string) of the match, or null when no value matches or the
            // dictionary is empty.
            object ret_obj = null;
            foreach (KeyValuePair<string,object> item in cl_dic_items)
            {
                // A null value just doesn't match; the first matching key is returned, so
                // with duplicate values the result depends on enumeration order.
                if(Equals(item.Value, pin_val))
                {
                    ret_obj = item.Key;
                    break;
                }
            }
            return ret_obj;
        }

        // ricerca in dizionario cl_dic_complex_items item dove l'elemento contiene val
        public object find_val(string pin_element, object pin_val)
        {
            object ret_obj = null;
            foreach (KeyValuePair<string, sub_dic> item in cl_dic_complex_items)
            {
                // Throws KeyNotFoundException if any group lacks pin_element; a null value just
                // doesn't match. Groups are checked in dictionary enumeration order.
                if (Equals(item.Value.getitem_obj(pin_element), pin_val))
                {
                    ret_obj = item.Key;
                    break;
                }
            }
            return ret_obj;
        }
    }


    public class sub_dic
    {
        //cl_dic istanziato per sotto dizionario che contine elementi di ogni istruzione
        Dictionary<string, object> cl_dic = new Dictionary<string, object>();

        public void set_item(string pin_key, object pin_val)
        {
            // Adds a new key or overwrites an existing one, so duplicate keys never throw.
            if (!cl_dic.ContainsKey(pin_key))
            {
                cl_dic.Add(pin_key, pin_val);

            }
            else cl_dic[pin_key] = pin_val;
        }

        public object getitem_obj(string pin_key)
        {
            // Missing keys throw KeyNotFoundException; there is no default value.
            return cl_dic[pin_key];
        }

        public string getitem_str(string pin_key)
        {
            return cl_dic[pin_key].ToString();
        }

        public Int32 getitem_int32(string pin_key)
        {
            // A stored long, double or numeric string is converted.
            return Convert.ToInt32(cl_dic[pin_key]);
        }

        public double getitem_double(string pin_key)
        {
            return Convert.ToDouble(cl_dic[pin_key]);
        }

        public Dictionary<string, sub_dic> getitem_dic(string pin_key)
        {
            return (Dictionary<string, sub_dic>)cl_dic[pin_key];
        }
        public bool getitem_bool(string pin_key)
        {
            return ret_bool(cl_dic[pin_key].ToString());
        }


        public bool ret_bool(string pin_bool)
        {

            if (string.IsNullOrEmpty(pin_bool)) return false;

            // Case-insensitive match of Italian and English true words; anything else, including
            // "0" or "false", is false.
            switch (pin_bool.ToLower())
            {
                case "1":       return true;
                case "t":       return true;
                case "true":    return true;
                case "vero":    return true;
                case "v":       return true;
                default:        return false;
            }

           
        }
    }


    static class session
    {
        public static string cur_connection { get; set; }// connessione in uso
        static string pr_str_bol { get; set; }

        static session()
        {
            // Default true word used by bool_chk.
            pr_str_bol = "1";
        }

        public static bool ret_bool(string pin_bool)
        {
            // As in sub_dic.ret_bool, null is false.
            if (string.IsNullOrEmpty(pin_bool)) return false;
            switch (pin_bool.ToLower())
            {
                case "1": return true;
                case "t": return true;
                case "true": return true;
                case "vero": return true;
                case "v": return true;
                default: return false;
            }
        }

        public static string bool_chk(bool pin_bool)
        {
            if (pin_bool == true) return pr_str_bol;
            else
            {
                // The false word is chosen to pair with pr_str_bol, e.g. "vero" gives "falso"; any
                // other setting returns "err".
                switch (pr_str_bol)
                {
                    case "1": return "0"; 
                    case "t": return "f";
                    case "true": return "false";
                    case "vero": return "falso";
                    case "v": return "f";
                    default: return "err";
                }
            }
        }


    }


    public delegate void error_delg(string pin_val, bool pin_clsapp);
    public delegate void track_delg(string pin_val);
}
