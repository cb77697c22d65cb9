/*
 * Parses delimited text lines. FindSeparatorChar decides whether a line uses comma or semicolon,
 * and SplitCsvLine cuts a line into fields on a given separator while honouring double-quoted
 * sections. The result of the first is meant to be passed as sepchar to the second.
 */
using System;
using System.Collections;

namespace OzCommon
{
    public class OzCsv
    {

        /// <summary>
        /// Returns the first ',' or ';' that lies outside quotes, and ',' when there is none. For
        /// "\"a;b\",c;d" the quoted ';' is skipped and the first outside character found is ',', so
        /// ',' is returned.
        /// </summary>
        public static char FindSeparatorChar(string line)
        {
            char sepchar = ',';

            int curpos = 0;
            bool hasFoundSepChar = false;
            bool inCitation = false;
            while (curpos < line.Length && !hasFoundSepChar)
            {
                if (line[curpos] == '\"') inCitation = !inCitation;

                if (!inCitation && line[curpos] == ';') { sepchar = ';'; hasFoundSepChar = true; }
                if (!inCitation && line[curpos] == ',') { sepchar = ','; hasFoundSepChar = true; }


                curpos++;
            }

            return sepchar;
        }


        public static string[] SplitCsvLine(string line, char sepchar)
        {
            ArrayList tmp = new ArrayList();

            int curpos = 0;
            bool inCitation = false;
            string addString = "";
            while (curpos < line.Length)
            {
                if (line[curpos] == '\"')
                {
                    // Inside quotes, a doubled quote yields one literal quote, and the second is
                    // skipped by the extra curpos++. Any other quote only toggles quoting and is
                    // never copied. "\"a\"\"b\",c" gives a"b and c.
                    if (inCitation && curpos + 1 < line.Length && line[curpos + 1] == '\"')
                    {
                        addString += "\"";
                        curpos++;
                    }
                    else
                    {
                        inCitation = !inCitation;
                    }
                }
                else
                {
                    // Outside quotes the separator ends the field. Inside quotes it is kept as
                    // ordinary text.
                    if (!inCitation)
                    {
                        if (line[curpos] == sepchar)
                        {
                            tmp.Add(addString);
                            addString = "";
                        }
                        else 
                        {
                            addString += line[curpos].ToString();
                        }
                    }
                    else
                    {
                        addString += line[curpos].ToString();   
                    }
                }

                curpos++;
            }

            // The last field is always added. An empty line gives one empty field, and "a," gives
            // "a" and "". With an unclosed quote, the rest of the line lands in the last field.
            tmp.Add(addString);

            string[] strArr = new string[tmp.Count];
            for (int i = 0; i < tmp.Count; i++)
            {
                strArr[i] = (string)tmp[i];
            }

            return strArr;
        }




    }
}
