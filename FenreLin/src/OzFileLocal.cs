/*
 * Wraps one file on disk, addressed by directory and name, that is created on construction if
 * missing and can be appended to, read whole or from its tail, deleted, zipped or backed up. Each
 * instance keeps at most one append writer in _sw; ReadLines, Write and Delete close it first,
 * ReadLines always reopens it afterwards and Write reopens it only if it was open. The
 * _fileIsAvailable flag records whether the last open or write succeeded and gates WriteLine. One
 * static lock, shared by all instances, serializes the appending and reading methods across every
 * file.
 */
using System.IO;
using System.Text;

using System;
using System.Collections.Generic;
using System.IO.Compression;

namespace FenreLin
{
    public class OzFileLocal : OzFile
    {
        /// <summary>
        /// Because this is static, a write to one file waits for a read of any other file;
        /// ReadLines calls OpenForAppend while already holding it, which works because C# locks are
        /// re-entrant for the same thread.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Set true by Init, Create, OpenForAppend and a successful Write, and false by Close,
        /// Delete and failures; WriteLine refuses to write while it is false.
        /// </summary>
        private bool _fileIsAvailable = false;
        /// <summary>
        /// The UTF-16 append writer opened by OpenForAppend; Close closes it but leaves the
        /// reference in place.
        /// </summary>
        private StreamWriter _sw;

        public string Directoryname { get; set; }

        public FileInfo FileInfo
        {
            get
            {
                // A new FileInfo is built on each access, so its size and timestamps reflect the
                // disk at that moment.
                return new FileInfo(FullFilePath);
            }
        }

        public void Init(string directoryName, string fileName)
        {
            this.Directoryname = directoryName;
            // Directory creation and file creation below each overwrite the flag, so it ends up
            // reflecting the last step that ran; WriteLine still needs OpenForAppend to have set
            // the writer first.
            this._fileIsAvailable = true;

            if (!Directory.Exists(this.Directoryname))
            {
                this._fileIsAvailable = OzFileManager.CreateDir(directoryName);
            }

            if (!File.Exists(this.FullFilePath))
            {
                this._fileIsAvailable = this.Create();
            }
        }


        public OzFileLocal(string fullFilePath) : base(Path.GetFileName(fullFilePath))
        {
            // Splits a full path into its directory and name; the base class receives only the
            // name.
            this.Init(Path.GetDirectoryName(fullFilePath), Path.GetFileName(fullFilePath));
        }

        public OzFileLocal(string directoryName, string fileName) : base(fileName)
        {
            this.Init(directoryName, fileName);
        }

        public string FullFilePath
        {
            // Joined with the separator from OzCommonStrings; for example, directory "logs" and
            // name "a.txt" give "logs", then the separator, then "a.txt".
            get { return this.Directoryname + OzCommonStrings.FileSep + Filename; }
        }

        public override bool Create()
        {
            try
            {
                // File.Create truncates an existing file, so calling Create on a file with content
                // empties it, and the empty Write leaves zero bytes.
                using (StreamWriter sw = new StreamWriter(File.Create(this.FullFilePath)))
                {
                    sw.Write(string.Empty);
                    this._fileIsAvailable = true;                
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.ERROR, "Cannot create file '" + this.FullFilePath + "'. " + ex.Message);
                this._fileIsAvailable = false;
                return false;
            }
        }

        public override bool OpenForAppend()
        {
            lock (lockObject)
            {
                // Closing first keeps an earlier writer from still holding the file when it is
                // reopened.
                this.Close();

                try
                {
                    // Appends in UTF-16 (Encoding.Unicode), the same encoding ReadTail decodes
                    // with; the file is created if it is absent.
                    this._sw = new StreamWriter(this.FullFilePath, true, Encoding.Unicode);
                    this._fileIsAvailable = true;
                    return true;
                }
                catch (Exception ex)
                {
                    Log(LogLevel.ERROR, "Cannot open file for append '" + this.FullFilePath + "'. " + ex.Message);
                    this._fileIsAvailable = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes a line into the file.
        /// </summary>
        /// <param name="s">Line to be written.</param>
        /// <returns>True if the file writing was successful</returns>
        public override bool WriteLine(string s)
        {
            lock (lockObject)
            {
                try
                {
                    if (this._fileIsAvailable)
                    {
                        this._sw.WriteLine(s);
                        // Flushing after every line makes it visible at once to readers such as
                        // ReadTail, which open the file with shared read-write access.
                        this._sw.Flush();
                        return true;
                    }

                    Log(LogLevel.ERROR, "Cannot write line '" + s + "' into file '" + this.FullFilePath + "'. The file is not open for writing.");
                    return false;
                }
                catch (Exception ex)
                {
                    Log(LogLevel.ERROR, "Cannot write line '" + s + "' into file '" + this.FullFilePath + "'. " + ex.Message);
                    // After a failure the flag stays false, so later WriteLine calls log and
                    // return false until OpenForAppend succeeds again.
                    this._fileIsAvailable = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the file lines.
        /// </summary>
        /// <returns>The list of lines in the file.</returns>
        public override List<string> ReadLines()
        {
            lock (lockObject)
            {
                // The writer is closed before reading and reopened afterwards, so a successful
                // ReadLines also leaves the file open for appending.
                this.Close();

                try
                {
                    var linelist = new List<string>();

                    using (var sr = new StreamReader(this.FullFilePath))
                    {
                        while (!sr.EndOfStream)
                        {
                            // ReadLine drops line terminators; the reader takes the encoding from
                            // a byte order mark if one is present and otherwise uses UTF-8.
                            linelist.Add(sr.ReadLine());
                        }
                    }

                    this.OpenForAppend();
                    return linelist;
                }
                catch (Exception ex)
                {
                    Log(LogLevel.ERROR, "Cannot read line '' from file '" + this.FullFilePath + "'. " + ex.Message);
                    // On failure null is returned and the writer is not reopened, so the file
                    // stays closed and _fileIsAvailable stays false from the Close above.
                    return null;
                }
            }
        }

        /// <summary>
        /// Deletes the file
        /// </summary>
        /// <returns>True if the file deleted successfully.</returns>
        public override bool Delete()
        {
            try
            {
                // The open writer is closed first because its handle could otherwise block the
                // deletion.
                this.Close();
                File.Delete(this.FullFilePath);
                this._fileIsAvailable = false;
                return true;
            }
            catch (Exception ex)
            {
                Log(LogLevel.ERROR, "Cannot delete file '" + this.FullFilePath + "'. " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Close the file.
        /// </summary>
        /// <returns>True if the file closed successfully</returns>
        public override bool Close()
        {
            try
            {
                if (this._sw != null)
                {
                    this._sw.Close();
                }

                // The flag is cleared even when no writer exists, so WriteLine fails until
                // OpenForAppend runs.
                this._fileIsAvailable = false;
                return true;
            }
            catch (Exception ex)
            {
                Log(LogLevel.ERROR, "Cannot close file '" + this.FullFilePath + "'. " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes string to file.
        /// </summary>
        /// <param name="s">String to be written.</param>
        /// <returns>True if file written successfully.</returns>
        public override bool Write(string s)
        {
            lock (lockObject)
            {
                // An open append writer is closed for the write and reopened afterwards; the
                // string itself goes through its own stream in UTF-8.
                var reopen = this._sw != null && this._sw.BaseStream != null;
                this.Close();

                try
                {
                    using (var fs = new FileStream(this.FullFilePath, FileMode.Append))
                    {
                        using (var sw = new StreamWriter(fs, Encoding.UTF8))
                        {
                            sw.Write(s);
                            this._fileIsAvailable = true;
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log(LogLevel.ERROR, "Cannot write file '" + this.FullFilePath + "'. " + ex.Message);
                    this._fileIsAvailable = false;
                    return false;
                }
                finally
                {
                    // The finally block runs after the return in the try as well as after a
                    // failure, so the append writer is restored in both cases.
                    if (reopen)
                    {
                        this.OpenForAppend();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the file content.
        /// </summary>
        /// <returns>A string representation of the whole file.</returns>
        public override string ReadToEnd()
        {
            // Encoding.Default is used only when the reader finds no byte order mark at the start
            // of the file.
            return this.ReadToEnd(Encoding.Default);
        }

        /// <summary>
        /// Returns the file content.
        /// </summary>
        /// <returns>A string representation of the whole file.</returns>
        public string ReadToEnd(Encoding encoding)
        {
            var result = string.Empty;
            
            lock (lockObject)
            {
                try
                {
                    // FileShare.ReadWrite lets this open succeed while the append writer still has
                    // the file open. On failure the error is logged and an empty string is
                    // returned, the same result as for an empty file.
                    var sr = new StreamReader(new FileStream(this.FullFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), encoding);
                    result = sr.ReadToEnd();
                    sr.Close();
                }
                catch (Exception ex)
                {
                    Log(LogLevel.ERROR, "Cannot read file '" + this.FullFilePath + "'. " + ex.Message);
                }
            }

            return result;
        }

        public override string ReadTail(int byteCount)
        {
            var result = string.Empty;
            lock (lockObject)
            {
                try
                {
                    // Decoded as UTF-16, which matches the append writer's encoding.
                    var sr = new StreamReader(new FileStream(this.FullFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Unicode);
                    // Only a file longer than byteCount is seeked; a shorter file is read whole.
                    // Example: a 1000-byte file with byteCount 200 is read from offset 800 to the
                    // end.
                    if (sr.BaseStream.Length > byteCount)
                    {
                        sr.BaseStream.Seek(-byteCount, SeekOrigin.End);
                    }

                    result = sr.ReadToEnd();
                    sr.Close();
                }
                catch (Exception ex)
                {
                    Log(LogLevel.ERROR, "Cannot read log cache '" + this.FullFilePath + "'. " + ex.Message);
                }
            }

            return result;
        }

        public bool Zip(string zipFileName)
        {
            try
            {
                using (var zip = ZipStorer.Create(Directoryname + OzCommonStrings.FileSep + zipFileName, string.Empty))
                {
                    // The archive is created in the same directory as the file and holds one entry
                    // named after the file alone, without its directory.
                    zip.AddFile(ZipStorer.Compression.Deflate, this.FullFilePath, this.Filename, string.Empty);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.ERROR, "Cannot zip file '" + this.FullFilePath + "' as '" + zipFileName + "'. " + ex.Message);
                return false;
            }
        }

        public void Backup(string extension = ".bak")
        {
            try
            {
                if (this.FileInfo.Directory != null)
                {
                    var parentDir = this.FileInfo.Directory.FullName;
                    var filenameWithExtension = this.FileInfo.Name + extension;
                    var targetPath = Path.Combine(parentDir, filenameWithExtension);
                    // The copy goes next to the file, with the extension appended to the full
                    // name, so "a.txt" becomes "a.txt.bak" and any earlier backup is replaced
                    // because overwrite is true; failures are only logged.
                    File.Copy(this.FileInfo.FullName, targetPath, true);
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.ERROR, "Cannot create backup file '" + FullFilePath + "' as '" + extension + "'. " + ex.Message);
            }
        }
    }
}
