/*
 * Holds a grid of strings and renders it as a fixed-width text table or as an HTML table. Columns
 * must be added with AddColumn before cells are set with Add, because Add indexes columnSize by
 * column. columnSize keeps the widest entry per column, header included, and both print methods
 * take widths from it. The FromHashtable methods fill a two-column Name/Value table from a
 * Hashtable. Each of them calls AddColumn, so calling two of them on one instance adds a second
 * pair of columns.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;
using System.Net;

namespace OzCommon
{
	public class OzDisplayTable {
		public void AddColumn(string colname) {
			columns .Add(colname);
			// A column starts as wide as its header.
			columnSize.Add(colname.Length);
		}

		/// <summary>
		/// Grows the row list and the row itself as needed, so cells can be set in any order;
		/// skipped positions hold null. col must be below the number of added columns, or
		/// columnSize[col] throws. data must not be null, since its Length is read.
		/// </summary>
		public void Add(int row, int col, string data) {
			while (records.Count < row + 1) 	records.Add(new ArrayList());
			ArrayList record = (ArrayList) records[row];
			while (record.Count < col + 1)		record.Add(null);
			record[col] = data;

			// re-evaluate width of column
			if ((int)columnSize[col] < data.Length) columnSize[col] = data.Length;
		}


        /////
        /////    Prints the data to a string builder
        /////
        public void Print(StringBuilder dest)
        {
            // Border line. Each column gets its width plus 2 dashes, one for the space on each
            // side of the cell. With widths 4 and 5 this prints "+------+-------+".
            dest.Append("+");
            for (int i = 0; i < columns.Count; i++)
            {
                OzCommonStrings.StreamMakeString("-", (int)columnSize[i] + 2, dest);
                dest.Append("+");
            }
            dest.Append(OzCommonStrings.Eol);

            dest.Append("|");
            for (int i = 0; i < columns.Count; i++)
            {
                dest.Append(" ");
                OzCommonStrings.StreamWriteTailPadded((string)columns[i], " ", (int)columnSize[i], dest);
                dest.Append(" ");
                dest.Append("|");
            }
            dest.Append(OzCommonStrings.Eol);

            dest.Append("+");
            for (int i = 0; i < columns.Count; i++)
            {
                OzCommonStrings.StreamMakeString("-", (int)columnSize[i] + 2, dest);
                dest.Append("+");
            }
            dest.Append(OzCommonStrings.Eol);

            foreach (Object rec in records)
            {
                dest.Append("|");
                for (int i = 0; i < columns.Count; i++)
                {
                    dest.Append(" ");
                    // Rows with fewer cells than there are columns print "" for the missing ones.
                    OzCommonStrings.StreamWriteTailPadded(i < ((ArrayList)rec).Count ? (string)((ArrayList)rec)[i] : "", " ", (int)columnSize[i], dest);
                    dest.Append(" ");
                    dest.Append("|");
                }
                dest.Append(OzCommonStrings.Eol);
            }

            dest.Append("+");
            for (int i = 0; i < columns.Count; i++)
            {
                OzCommonStrings.StreamMakeString("-", (int)columnSize[i] + 2, dest);
                dest.Append("+");
            }
            dest.Append(OzCommonStrings.Eol);

            // The count includes empty rows created by gaps in Add.
            dest.Append(records.Count.ToString() + " rows in set" + OzCommonStrings.Eol);
        }


        /////
        /////    Prints the data to a string builder as an HTML formatted string.
        /////
        public void PrintHtml(StringBuilder dest)
        {   
            dest.Append("<TABLE>");
            dest.Append("<TR bgcolor=#ceceff style='font-size:16px; font-weight:bold'>");

            for (int i = 0; i < columns.Count; i++)
            {
                dest.Append("<TD>");
                OzCommonStrings.StreamWriteTailPadded((string)columns[i], " ", (int)columnSize[i], dest);
                dest.Append("</TD>");
            }

            dest.Append("</TR>");

            foreach (Object rec in records)
            {
                dest.Append("<TR bgcolor=#ceceff >");

                for (int i = 0; i < columns.Count; i++)
                {
                    dest.Append("<TD>");
                    // Only cell values pass through WebUtility.HtmlEncode. The width passed is
                    // still the raw length measured in Add.
                    OzCommonStrings.StreamWriteTailPadded(WebUtility.HtmlEncode(i < ((ArrayList)rec).Count ? (string)((ArrayList)rec)[i] : ""), " ", (int)columnSize[i], dest);
                    dest.Append("</TD>");
                }

                dest.Append("</TR>");
            }

            dest.Append("</TABLE>");
        }

        public void FromHashtable(Hashtable arr)
        {
            AddColumn("Name");
            AddColumn("Value");

            IEnumerator it = arr.GetEnumerator();
            int rc = 0;
            // Rows follow the Hashtable's enumeration order, which is not sorted.
            while (it.MoveNext())
            {
                if (it.Current != null)
                {
                    string val = ((DictionaryEntry)it.Current).Value.ToString();
                    string key = ((DictionaryEntry)it.Current).Key.ToString();
                    Add(rc, 0, key);
                    Add(rc, 1, val);
                }
                rc++;
            }
        }

        public void FromHashtableWithoutLoc(Hashtable hT)
        {
            AddColumn("Name");
            AddColumn("Value");
            // Keys must be strings, or CopyTo throws InvalidCastException. They are sorted, and
            // keys containing '_' are skipped. rc only advances for kept keys, so there are no
            // blank rows.
            string[] str = new string[hT.Count];
            hT.Keys.CopyTo(str, 0);
            Array.Sort(str);
            int rc = 0;
            foreach (string s in str)
            {
                if (s.IndexOf("_") < 0)
                {
                    Add(rc, 0, s);
                    Add(rc, 1, hT[s].ToString());
                    rc++;
                }
            }
        }
        public void FromHashtableDiffWithoutLoc(Hashtable newtable, Hashtable oldtable)
        {
            AddColumn("Name");
            AddColumn("Value");

            Hashtable newonlyTable = new Hashtable();

            foreach (object skey in newtable.Keys)
            {
                // Skips keys containing '_' and the key "BUTTON" in any case. A key is kept when
                // oldtable is null, when the old value is missing, or when the trimmed string
                // values differ. Given new {A:"1 ", B:"2"} and old {A:"1", B:"3"}, only B is kept.
                if (skey.ToString().IndexOf("_") < 0 && skey.ToString().ToUpper(CultureInfo.InvariantCulture) != "BUTTON")
                {
                    if (oldtable == null || oldtable[skey] == null || newtable[skey].ToString().Trim() != oldtable[skey].ToString().Trim())
                    {
                        newonlyTable.Add(skey, newtable[skey]);
                    }
                }
            }

            string[] str = new string[newonlyTable.Count];
            newonlyTable.Keys.CopyTo(str, 0);
            Array.Sort(str);

            int rc = 0;
            foreach (string s in str)
            {
                Add(rc, 0, s);
                // The value shown is the new table's value, untrimmed.
                Add(rc, 1, newtable[s].ToString());
                rc++;
            }
           
        }



		/// <summary>
		/// records holds one ArrayList of cell strings per row. columnSize holds ints that run
		/// parallel to columns.
		/// </summary>
		readonly ArrayList    records  = new ArrayList();   // each element is an ArrayList
		readonly ArrayList    columns  = new ArrayList();
		readonly ArrayList    columnSize    = new ArrayList();

    }
}
