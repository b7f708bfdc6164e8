using System;
using System.Collections.Generic;

namespace _ixtarix_codeparser
{
	/// <summary>
	/// Tag parser over text of the form start_code + tag + end_code + text + start_code + "/" + tag + end_code.
	/// The texts being searched are kept on a stack, each with the position where its last search stopped.
	/// </summary>
	public class codeparser
	{
		private List<string> cl_stack_text = new List<string>();
		private List<int> cl_stack_pos = new List<int>();

		public Dictionary<string, string> cl_dataout = new Dictionary<string, string>();
		public string start_code { get; set; }
		public string end_code { get; set; }
		public string search_string { get; set; }
		public string return_substring { get; private set; }

		public codeparser(bool pin_reset)
		{
			if (pin_reset)
			{
				reset();
			}
		}

		/// <summary>
		/// Empties the stack and the strings and sets the tag delimiters back to &lt; and &gt;.
		/// </summary>
		public void reset()
		{
			start_code = "<";
			end_code = ">";
			search_string = null;
			return_substring = null;
			cl_stack_text.Clear();
			cl_stack_pos.Clear();
		}

		public void push_searchstring_stack()
		{
			cl_stack_text.Add(search_string);
			cl_stack_pos.Add(0);
		}

		public void push_returnstring_stack()
		{
			cl_stack_text.Add(return_substring);
			cl_stack_pos.Add(0);
		}

		public void pop_searchstring_stack()
		{
			cl_stack_text.RemoveAt(cl_stack_text.Count - 1);
			cl_stack_pos.RemoveAt(cl_stack_pos.Count - 1);
		}

		/// <summary>
		/// Puts the next pin_tag element of the top text, from where the last call stopped, into search_string; null when none is left.
		/// </summary>
		public string get_substring_from_srchstack(string pin_tag)
		{
			int top = cl_stack_text.Count - 1;
			int endpos;
			search_string = find_tag(pin_tag, cl_stack_text[top], cl_stack_pos[top], out endpos);
			cl_stack_pos[top] = endpos;
			return search_string;
		}

		public string get_single_item_srchitem(string pin_tag)
		{
			return_substring = get_single_item(pin_tag, search_string);
			return return_substring;
		}

		public string get_single_item(string pin_tag, string pin_text)
		{
			int endpos;
			return find_tag(pin_tag, pin_text, 0, out endpos);
		}

		/// <summary>
		/// Fills cl_dataout anew with the name and text of each element in pin_text.
		/// </summary>
		public void get_xmldata_fromstr(string pin_text)
		{
			cl_dataout = new Dictionary<string, string>();
			int pos = 0;
			int nameend;
			string name;
			string text;
			while ((pos = pin_text.IndexOf(start_code, pos, StringComparison.Ordinal)) != -1)
			{
				nameend = pin_text.IndexOf(end_code, pos + start_code.Length, StringComparison.Ordinal);
				if (nameend == -1) break;
				name = pin_text.Substring(pos + start_code.Length, nameend - pos - start_code.Length);
				text = find_tag(name, pin_text, pos, out pos);
				if (text == null) break;
				cl_dataout[name] = text;
			}
		}

		private string find_tag(string pin_tag, string pin_text, int pin_from, out int pin_endpos)
		{
			pin_endpos = pin_from;
			if (pin_text == null) return null;
			string open = start_code + pin_tag + end_code;
			string close = start_code + "/" + pin_tag + end_code;
			int start = pin_text.IndexOf(open, pin_from, StringComparison.Ordinal);
			if (start == -1) return null;
			start += open.Length;
			int stop = pin_text.IndexOf(close, start, StringComparison.Ordinal);
			if (stop == -1) return null;
			pin_endpos = stop + close.Length;
			return pin_text.Substring(start, stop - start);
		}
	}
}
