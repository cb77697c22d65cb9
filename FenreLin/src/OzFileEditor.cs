/*
 * Loads a text file's lines into memory once, lets callers query and rewrite that in-memory list,
 * and writes it back only when Save is called. The constructor reads through
 * OzFileLocal.ReadLines, which leaves an append writer open, and then closes that handle so the
 * editor holds no open stream while it edits. Every query and edit works on the same private list,
 * so earlier edits change what later searches see. The string overloads match by plain substring,
 * except ReplaceLine, which treats its pattern as a regular expression. Save can back the file up
 * first, then truncates it and writes the list out.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace FenreLin
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class OzFileEditor
    {
        /// <summary>
        /// Initialized once, when the type is first used, as a sub-source of the base log source;
        /// the static Log helper tags every editor error with it.
        /// </summary>
        public static OzLogSource LogSource = OzBase.LogSource.RegisterSubSource("FileManager/OzFileEditor");

        /// <summary>
        /// The whole file as one entry per line, without line terminators; null when the read in
        /// the constructor failed, which is why several members test for null before touching it.
        /// </summary>
        private List<string> lines;

        /// <summary>
        /// Constructor, load the file into memory.
        /// </summary>
        /// <param name="fileLocal">File to be loaded.</param>
        public OzFileEditor(OzFileLocal fileLocal)
        {
            this.File = fileLocal;
            // ReadLines reopens the file for append after reading, so the Close that follows
            // releases that writer; Save later opens the file again itself, with truncation.
            this.lines = this.File.ReadLines();
            this.File.Close();
        }

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <value>
        /// The file.
        /// </value>
        public OzFileLocal File { get; private set; }

        /// <summary>
        /// Checks if a line exists in the file lines.
        /// </summary>
        /// <param name="pattern">Pattern of search.</param>
        /// <returns>True if the pattern matches a line in the file lines.</returns>
        public bool LineExists(string pattern)
        {
            if (this.lines != null)
            {
                foreach (var line in this.lines)
                {
                    // This is a plain substring test, not a regex; an empty pattern matches any
                    // line because every string contains the empty string.
                    if (line.Contains(pattern))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool LineExists(Regex regex)
        {
            // Returns true as soon as any line has a regex match anywhere within it, because Any
            // stops at the first match.
            return this.lines.Any(regex.IsMatch);
        }
        
        /// <summary>
        /// Replaces lines containing the pattern.
        /// </summary>
        /// <param name="pattern">Pattern to match lines.</param>
        /// <param name="replacement">Replacement string.</param>
        public void ReplaceLine(string pattern, string replacement)
        {
            for (int i = 0; i < this.lines.Count; i++)
            {
                // Runs pattern as a regular expression over every line and replaces all of its
                // matches, so regex metacharacters in pattern must be escaped to match literally;
                // a line with no match is stored back unchanged. Example: pattern "port=\d+" with
                // replacement "port=80" turns "port=8080" into "port=80".
                this.lines[i] = Regex.Replace(this.lines[i], pattern, replacement);
            }
        }

        /// <summary>
        /// Remove lines containing the pattern.
        /// </summary>
        /// <param name="pattern">Pattern to be removed</param>
        public void RemoveLine(string pattern)
        {
            // Indexes of matching lines are gathered first, because removing while scanning
            // forward would shift later lines down and skip the line after each removal.
            var linesToBeRemoved = new List<int>();

            for (int i = 0; i < this.lines.Count; i++)
            {
                if (this.lines[i].Contains(pattern))
                {
                    linesToBeRemoved.Add(i);
                }
            }

            linesToBeRemoved.Reverse();

            foreach (int toRemove in linesToBeRemoved)
            {
                this.lines.RemoveAt(toRemove);
            }            
        }

        /// <summary>
        /// Removes the matches of the pattern from the lines.
        /// </summary>
        /// <param name="pattern">Pattern to be removed</param>
        public void RemoveLine(Regex pattern)
        {
            for (int i = 0; i < this.lines.Count; i++)
            {
                // Unlike the string overload, this deletes only the matched text and keeps each
                // line, so a line matched in full remains as an empty string.
                this.lines[i] = pattern.Replace(this.lines[i], string.Empty);
            }
        }

        /// <summary>
        /// Inserts lines before lines containing the pattern.
        /// </summary>
        /// <param name="pattern">Pattern to match lines.</param>
        /// <param name="line">Line to be inserted.</param>
        public void InsertLineBefore(string pattern, string line)
        {
            if (this.lines != null)
            {
                var linesToBeInserted = new List<int>();

                for (int i = 0; i < this.lines.Count; i++)
                {
                    if (this.lines[i].Contains(pattern))
                    {
                        linesToBeInserted.Add(i);
                    }
                }

                // Insertions run from the last match to the first so each collected index still
                // points at its original line. Example: lines L0 to L4 with matches at L1 and L3;
                // inserting at 3 and then at 1 puts the new line above both, while ascending order
                // would put the second copy above L2 instead.
                linesToBeInserted.Reverse();

                foreach (int i in linesToBeInserted)
                {
                    int pos = i;

                    if (pos < 0)
                    {
                        pos = 0;
                    }

                    // Inserting at the match's own index pushes the matched line down one, which
                    // places the new line directly before it; inserted lines are never rescanned
                    // because the matches were gathered beforehand.
                    this.lines.Insert(pos, line);
                }
            }
        }

        /// <summary>
        /// Inserts lines before lines containing the pattern.
        /// </summary>
        /// <param name="pattern">Pattern to match lines.</param>
        /// <param name="line">Line to be inserted.</param>
        public void InsertLineBefore(Regex pattern, string line)
        {
            if (this.lines != null)
            {
                var linesToBeInserted = new List<int>();

                for (int i = 0; i < this.lines.Count; i++)
                {
                    // Same as the string overload, except that a line qualifies when the regex
                    // matches anywhere in it.
                    if (pattern.IsMatch(this.lines[i]))
                    {
                        linesToBeInserted.Add(i);
                    }
                }

                linesToBeInserted.Reverse();

                foreach (int i in linesToBeInserted)
                {
                    int pos = i;

                    if (pos < 0)
                    {
                        pos = 0;
                    }

                    this.lines.Insert(pos, line);
                }
            }
        }

        /// <summary>
        /// Inserts lines after lines containing the pattern.
        /// </summary>
        /// <param name="pattern">Pattern to match lines.</param>
        /// <param name="line">Line to be inserted.</param>
        public void InsertLineAfter(string pattern, string line)
        {
            if (this.lines != null)
            {
                var linesToBeInserted = new List<int>();

                for (int i = 0; i < this.lines.Count; i++)
                {
                    if (this.lines[i].Contains(pattern))
                    {
                        linesToBeInserted.Add(i);
                    }
                }

                linesToBeInserted.Reverse();

                foreach (int i in linesToBeInserted)
                {
                    // Inserting at index + 1 puts the line directly below the match; for a match
                    // on the last line this equals Count, which List.Insert accepts as an append.
                    int pos = i + 1;

                    if (pos < 0)
                    {
                        pos = 0;
                    }

                    this.lines.Insert(pos, line);
                }
            }
        }

        /// <summary>
        /// True when some line containing firstLine is immediately followed by a line containing
        /// secondLine. The counter i mirrors the foreach position so that the next line can be
        /// indexed, and the bounds check skips a match on the last line.
        /// </summary>
        public bool LineAfterLine(string firstLine, string secondLine)
        {
            var i = 0;

            foreach (var line in lines)
            {
                if (line.Contains(firstLine))
                {
                    if (i + 1 < lines.Count && lines[i+1].Contains(secondLine))
                    {
                        return true;
                    }
                }

                i++;
            }

            return false;
        }

        public void InsertLineAfterFirst(string pattern, string line)
        {
            if (this.lines != null)
            {
                for (var i = 0; i < this.lines.Count; i++)
                {
                    if (this.lines[i].Contains(pattern))
                    {
                        // Only the first matching line gets the new line; returning right after
                        // the insert also keeps the scan from reaching the inserted line at i + 1.
                        this.lines.Insert(i+1, line);
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Inserts lines after lines containing the pattern.
        /// </summary>
        /// <param name="pattern">Pattern to match lines.</param>
        /// <param name="line">Line to be inserted.</param>
        public void InsertLineAfter(Regex pattern, string line)
        {
            if (this.lines != null)
            {
                var linesToBeInserted = new List<int>();

                for (int i = 0; i < this.lines.Count; i++)
                {
                    if (pattern.IsMatch(this.lines[i]))
                    {
                        linesToBeInserted.Add(i);
                    }
                }

                linesToBeInserted.Reverse();

                foreach (int i in linesToBeInserted)
                {
                    int pos = i + 1;

                    if (pos < 0)
                    {
                        pos = 0;
                    }

                    this.lines.Insert(pos, line);
                }
            }
        }

        /// <summary>
        /// Gets the first matching line.
        /// </summary>
        /// <param name="pattern">Pattern to match the required result.</param>
        /// <returns>The first matching line.</returns>
        public string GetFirstLine(string pattern)
        {
            // An empty string is returned when nothing matches or when no lines were loaded.
            var result = string.Empty;

            if (this.lines != null)
            {
                foreach (var line in this.lines)
                {
                    if (line.Contains(pattern))
                    {
                        return line;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets all line that matches to the pattern.
        /// </summary>
        /// <param name="pattern">Pattern to match the required result.</param>
        /// <returns>All matching line.</returns>
        public List<string> GetLines(string pattern)
        {
            // A new list is returned, so the caller may change it without altering the editor's
            // lines.
            var result = new List<string>();

            if (this.lines != null)
            {
                foreach (var line in this.lines)
                {
                    if (line.Contains(pattern))
                    {
                        result.Add(line);
                    }
                }
            }

            return result;
        }

        public List<string> GetAllLines()
        {
            // This returns the editor's own list rather than a copy, so any change the caller
            // makes to it is written by the next Save.
            return lines;
        }

        public List<string> GetLines(Regex pattern)
        {
            var result = new List<string>();

            if (this.lines != null)
            {
                foreach (var line in this.lines)
                {
                    if (pattern.IsMatch(line))
                    {
                        result.Add(line);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Scans forward and moves the start to each later line that contains startPattern,
        /// stopping at the first line containing endPattern once a start has been seen; the start
        /// test runs before the end test on each line.
        /// </summary>
        public List<string> GetRange(string startPattern, string endPattern)
        {
            var result = new List<string>();
            var startline = -1;
            var endline = -1;

            if (this.lines != null)
            {
                for (var i = 0; i < this.lines.Count; i++)
                {
                    if (this.lines[i].Contains(startPattern))
                    {
                        startline = i;
                    }

                    if (this.lines[i].Contains(endPattern) && startline != -1)
                    {
                        endline = i;
                        break;
                    }
                }

                if (startline != -1 && endline != -1)
                {
                    result = this.lines.GetRange(startline, endline - startline);
                }
            }

            return result;
        }

        public bool LineExistsInRange(string linePattern, string startPattern, string endPattern)
        {
            // Null or empty range markers return false before any scan is made.
            if (string.IsNullOrEmpty(startPattern) || string.IsNullOrEmpty(endPattern))
            {
                return false;
            }

            // The end line lies outside the range that GetRange returns, so a linePattern that
            // appears only on the end line gives false.
            var range = this.GetRange(startPattern, endPattern);

            foreach (var line in range)
            {
                if (line.Contains(linePattern))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Writes the file.
        /// </summary>
        /// <param name="createBackUp">True to create a backup copy before writing.</param>
        /// <returns>True if the file saved successfully.</returns>
        public bool Save(bool createBackUp = true)
        {
            try
            {
                // Backup copies the current on-disk file before it is overwritten; Backup catches
                // and logs its own failures, so a failed backup does not stop the save.
                if (createBackUp)
                {
                    File.Backup();
                }

                if (this.lines != null)
                {
                    var fileInfo = new FileInfo(this.File.FullFilePath);

                    // Releases any append writer this OzFileLocal still holds, so that writer does
                    // not block the truncating open below.
                    this.File.Close();

                    // FileMode.Truncate requires the file to exist and empties it; if the file is
                    // gone, the open throws and the catch returns false.
                    using (TextWriter tw = new StreamWriter(fileInfo.Open(FileMode.Truncate)))
                    {
                        foreach (var line in this.lines)
                        {
                            // Each line is written with the platform newline appended, so the
                            // saved file ends with a line break, and every original LF or CRLF
                            // ending becomes Environment.NewLine.
                            tw.Write(line + Environment.NewLine);
                        }

                        return true;
                    }
                }

                // Reached only when lines is null, meaning the initial read failed; the file is
                // then left as it was, apart from any backup.
                return false;
            }
            catch (Exception ex)
            {
                Log(LogLevel.ERROR, "Error during file saving. Error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the message through the shared static LogSource.
        /// </summary>
        private static void Log(LogLevel logLevel, string logMessage)
        {
            OzLogger.Log(LogSource, logLevel, logMessage);
        }
    }
}
