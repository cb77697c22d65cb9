namespace FenreLin
{
	using System.Collections.Generic;

	/// <summary>
	/// Base class for file access
	/// SHOULD NOT BE USED DIRECTLY
	/// </summary>
	public class OzFile
	{
		/// <summary>
		/// One log source is shared by all instances.
		/// </summary>
		public static OzLogSource logSource = OzBase.LogSource.RegisterSubSource("FileManager/OzFile");

		private string _filename;

		public OzFile(string filename)
		{
			this._filename = filename;
		}

		public string Filename
		{
			get
			{
				return this._filename;
			}
		}

		/// <summary>
		/// Every entry goes to the shared FileManager/OzFile source, whatever the file.
		/// </summary>
		public void Log(LogLevel logLevel, string logMessage)
		{
			OzLogger.Log(logSource, logLevel, logMessage);
		}

		/// <summary>
		/// Open file for appending
		/// </summary>
		/// <returns></returns>
		public virtual bool OpenForAppend()
		{
			// Base members do nothing and report success. Derived classes override them to do real
			// file access.
			return true;
		}


		/// <summary>
		/// Create file
		/// </summary>
		/// <returns></returns>
		public virtual bool Create()
		{
			return true;
		}

		/// <summary>
		/// Close file
		/// </summary>
		/// <returns></returns>
		public virtual bool Close()
		{
			return true;
		}

		/// <summary>
		/// Delete file
		/// </summary>
		/// <returns></returns>
		public virtual bool Delete()
		{
			return true;
		}

		/// <summary>
		/// Read whole file
		/// </summary>
		/// <returns></returns>
		public virtual string ReadToEnd()
		{
			return string.Empty;
		}


		/// <summary>
		/// Read file as lines
		/// </summary>
		/// <returns></returns>
		public virtual List<string> ReadLines()
		{
			// The base returns null, not an empty list, so callers must handle null.
			return null;
		}

		/// <summary>
		/// Read last vars in file
		/// </summary>
		/// <param name="byteCount"></param>
		/// <returns></returns>
		public virtual string ReadTail(int byteCount)
		{
			// The base returns an empty string for any byteCount.
			return string.Empty;
		}

		/// <summary>
		/// Write a string to file without linebreak
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public virtual bool Write(string s)
		{
			return true;
		}

		/// <summary>
		/// Write a string to file with linebreak
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public virtual bool WriteLine(string s)
		{
			return true;
		}
	}
}
