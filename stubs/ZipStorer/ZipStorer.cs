// Stand-in for the outside ZipStorer class (not served by any package registry): the members that
// FenreLin (OzFileLocal) and OzCommon (OzLogger) call, written over System.IO.Compression.ZipArchive.
using System;
using System.IO;

namespace System.IO.Compression
{
	public class ZipStorer : IDisposable
	{
		public enum Compression : ushort { Store = 0, Deflate = 8 }

		private readonly FileStream stream;
		private readonly ZipArchive archive;

		private ZipStorer(string path)
		{
			stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			archive = new ZipArchive(stream, ZipArchiveMode.Create);
		}

		public static ZipStorer Create(string path, string comment)
		{
			return new ZipStorer(path);
		}

		public void AddFile(Compression method, string srcPath, string nameInZip, string comment)
		{
			var entry = archive.CreateEntry(nameInZip, method == Compression.Store ? CompressionLevel.NoCompression : CompressionLevel.Optimal);
			entry.LastWriteTime = File.GetLastWriteTime(srcPath);
			using (var input = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (var output = entry.Open())
				input.CopyTo(output);
		}

		public void Dispose()
		{
			archive.Dispose();
			stream.Dispose();
		}
	}
}
