// Stand-in for MS SQL Server (it can't run here), for the SqlClient of fenriBex:
// TdsServer.exe PORT DBFILE USER PASSWORD listens on 127.0.0.1:PORT and speaks as much of the TDS
// protocol as SqlClient uses (pre-login without encryption, login with USER/PASSWORD, SQL batches,
// begin/commit/rollback requests, attention). Each batch runs on the SQLite file DBFILE after the
// rewrites T-SQL needs (SELECT TOP n, int IDENTITY(seed,step)). Lines typed on standard input are
// run the same way, a batch ending at a line "go", and their rows are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace TdsServer
{
	public class Result
	{
		public string[] Names;
		public List<object[]> Rows = new List<object[]>();
	}

	public class Server
	{
		private const int PacketSize = 4096;
		private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private static readonly byte[] CollationValue = { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private static readonly Regex Top = new Regex(@"^\s*select\s+top\s+(\d+)\s+(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex Identity = new Regex(@"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)", RegexOptions.IgnoreCase);

		private readonly TcpListener listener;
		private readonly string connectionString, user, password;
		private long lastTransaction;
		public int Port;

		public Server(int port, string dbFile, string user, string password)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			connectionString = "Data Source=" + dbFile;
			this.user = user;
			this.password = password;
		}

		public void Start()
		{
			using (var conn = Open())
			using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = "PRAGMA journal_mode=WAL";
				cmd.ExecuteNonQuery();
			}
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		public SqliteConnection Open()
		{
			var conn = new SqliteConnection(connectionString);
			conn.Open();
			return conn;
		}

		/// <summary>
		/// Only a batch that begins with SELECT TOP n is rewritten, and LIMIT n goes at its very
		/// end. TOP (n), TOP n PERCENT and a TOP anywhere else reach SQLite unchanged, although SQL
		/// Server accepts them.
		/// </summary>
		public static string Rewrite(string sql)
		{
			// Seed and step are dropped. The column becomes SQLite's integer primary key
			// autoincrement, which counts from 1 by 1 and becomes the key, whereas SQL Server
			// honours IDENTITY(seed,step).
			sql = Identity.Replace(sql, "integer primary key autoincrement");
			Match m = Top.Match(sql);
			return m.Success ? "select " + m.Groups[2].Value + " limit " + m.Groups[1].Value : sql;
		}

		public static List<Result> Execute(SqliteConnection conn, string sql, out int affected)
		{
			var results = new List<Result>();
			using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = Rewrite(sql);
				using (var reader = cmd.ExecuteReader())
				{
					do
					{
						if (reader.FieldCount == 0)
							continue;
						var result = new Result { Names = new string[reader.FieldCount] };
						for (int i = 0; i < reader.FieldCount; i++)
							result.Names[i] = reader.GetName(i);
						while (reader.Read())
						{
							var row = new object[reader.FieldCount];
							reader.GetValues(row);
							result.Rows.Add(row);
						}
						results.Add(result);
					} while (reader.NextResult());
					affected = reader.RecordsAffected;
				}
			}
			return results;
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			SqliteConnection conn = null;
			try
			{
				using (client)
				{
					Stream stream = client.GetStream();
					byte type;
					byte[] msg;
					while ((msg = ReadMessage(stream, out type)) != null)
					{
						var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
						switch (type)
						{
							case 0x12:
								PreLogin(w);
								break;
							case 0x10:
								if (!Login(msg, w))
								{
									Send(stream, w);
									return;
								}
								conn = Open();
								break;
							case 0x01:
								Batch(conn, Encoding.Unicode.GetString(msg, BitConverter.ToInt32(msg, 0), msg.Length - BitConverter.ToInt32(msg, 0)), w);
								break;
							case 0x0E:
								TransactionRequest(conn, msg, w);
								break;
							// Attention only gets a DONE reply here. A batch runs to its end
							// before the next message is read, so nothing is cancelled, unlike SQL
							// Server.
							case 0x06:
								Done(w, 0x20, 0);
								break;
							default:
								Error(w, 50000, 16, "Request type " + type + " is not supported by this stand-in");
								Done(w, 0x02, 0);
								break;
						}
						Send(stream, w);
					}
				}
			}
			catch (Exception x)
			{
				Console.WriteLine("connection closed: " + x.Message);
			}
			finally
			{
				if (conn != null)
					conn.Dispose();
			}
		}

		private static void PreLogin(BinaryWriter w)
		{
			// VERSION, ENCRYPTION = not supported, INSTOPT, MARS, terminator; offsets big-endian
			w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF });
			w.Write(new byte[] { 11, 0, 0, 0, 0, 0, 2, 0, 0 });
		}

		private bool Login(byte[] msg, BinaryWriter w)
		{
			// Only the single USER/PASSWORD pair from the command line is accepted, with the name
			// compared without case. The database named at login is echoed back but never opened,
			// since every session uses DBFILE, whereas SQL Server refuses an unknown database.
			string loginUser = Field(msg, 40);
			var pw = new StringBuilder();
			int offset = BitConverter.ToUInt16(msg, 44), length = BitConverter.ToUInt16(msg, 46);
			for (int i = 0; i < length; i++)
			{
				int lo = Unscramble(msg[offset + 2 * i]), hi = Unscramble(msg[offset + 2 * i + 1]);
				pw.Append((char)(hi << 8 | lo));
			}
			string database = Field(msg, 68);
			if (!string.Equals(loginUser, user, StringComparison.OrdinalIgnoreCase) || pw.ToString() != password)
			{
				Console.WriteLine("login refused for " + loginUser);
				Error(w, 18456, 14, "Login failed for user '" + loginUser + "'.");
				Done(w, 0x02, 0);
				return false;
			}
			Console.WriteLine("login " + loginUser + " database " + database);
			EnvChange(w, 1, Chars(database == "" ? "master" : database), Chars("master"));
			EnvChange(w, 7, CollationValue, new byte[] { 0 });
			var ack = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
			ack.Write((byte)1);
			ack.Write(new byte[] { 0x74, 0, 0, 4 });
			ack.Write(Chars("TdsServer"));
			ack.Write(new byte[] { 11, 0, 0, 0 });
			w.Write((byte)0xAD);
			w.Write((ushort)ack.BaseStream.Length);
			w.Write(((MemoryStream)ack.BaseStream).ToArray());
			// The packet size asked for at login is never read: 4096 is always announced, and Send
			// always uses it.
			EnvChange(w, 4, Chars(PacketSize.ToString()), Chars(PacketSize.ToString()));
			Done(w, 0, 0);
			return true;
		}

		private static int Unscramble(byte b)
		{
			b ^= 0xA5;
			return (b >> 4) | ((b & 0x0F) << 4);
		}

		private static string Field(byte[] msg, int at)
		{
			return Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, at), 2 * BitConverter.ToUInt16(msg, at + 2));
		}

		private static byte[] Chars(string s)
		{
			var b = new byte[1 + 2 * s.Length];
			b[0] = (byte)s.Length;
			Encoding.Unicode.GetBytes(s, 0, s.Length, b, 1);
			return b;
		}

		private static void Batch(SqliteConnection conn, string sql, BinaryWriter w)
		{
			Console.WriteLine("sql " + sql);
			List<Result> results;
			int affected;
			try
			{
				results = Execute(conn, sql, out affected);
			}
			catch (Exception x)
			{
				Error(w, 50000, 16, x.Message);
				Done(w, 0x02, 0);
				return;
			}
			foreach (Result result in results)
			{
				WriteResult(w, result);
				Done(w, 0x11, result.Rows.Count);
			}
			Done(w, affected >= 0 ? 0x10 : 0, Math.Max(affected, 0));
		}

		private static void WriteResult(BinaryWriter w, Result result)
		{
			// each column becomes bigint, float or nvarchar(max), as its values are
			int n = result.Names.Length;
			// Declared column types are ignored. A column with no rows or only NULLs is sent as
			// bigint, one with a double as float, and one with anything else as nvarchar(max). SQL
			// Server sends the declared type instead.
			var kinds = new char[n];
			for (int i = 0; i < n; i++)
			{
				kinds[i] = 'i';
				foreach (object[] row in result.Rows)
				{
					if (row[i] is double && kinds[i] == 'i')
						kinds[i] = 'f';
					else if (!(row[i] is long || row[i] is double || row[i] is DBNull))
						kinds[i] = 's';
				}
			}
			w.Write((byte)0x81);
			w.Write((ushort)n);
			for (int i = 0; i < n; i++)
			{
				w.Write(0);
				w.Write((ushort)1);
				if (kinds[i] == 's')
				{
					w.Write((byte)0xE7);
					w.Write((ushort)0xFFFF);
					w.Write(Collation);
				}
				else
				{
					w.Write(kinds[i] == 'i' ? (byte)0x26 : (byte)0x6D);
					w.Write((byte)8);
				}
				w.Write(Chars(result.Names[i]));
			}
			foreach (object[] row in result.Rows)
			{
				w.Write((byte)0xD1);
				for (int i = 0; i < n; i++)
				{
					if (kinds[i] == 's')
					{
						if (row[i] is DBNull)
						{
							w.Write(ulong.MaxValue);
							continue;
						}
						byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
						w.Write((ulong)text.Length);
						if (text.Length > 0)
						{
							w.Write(text.Length);
							w.Write(text);
						}
						w.Write(0);
					}
					else if (row[i] is DBNull)
						w.Write((byte)0);
					else
					{
						w.Write((byte)8);
						if (kinds[i] == 'i')
							w.Write((long)row[i]);
						else
							w.Write(Convert.ToDouble(row[i]));
					}
				}
			}
		}

		private void TransactionRequest(SqliteConnection conn, byte[] msg, BinaryWriter w)
		{
			int request = BitConverter.ToUInt16(msg, BitConverter.ToInt32(msg, 0));
			// Only begin, commit and rollback are served, and any isolation level is ignored.
			// BEGIN IMMEDIATE takes SQLite's single write lock at once, so only one session can
			// hold a transaction at a time.
			string sql = request == 5 ? "BEGIN IMMEDIATE" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : null;
			Console.WriteLine("transaction " + (sql ?? request.ToString()));
			try
			{
				if (sql == null)
					throw new NotSupportedException("Transaction request " + request + " is not supported by this stand-in");
				using (var cmd = conn.CreateCommand())
				{
					cmd.CommandText = sql;
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception x)
			{
				Error(w, 50000, 16, x.Message);
				Done(w, 0x02, 0);
				return;
			}
			byte[] descriptor = new byte[9];
			descriptor[0] = 8;
			BitConverter.GetBytes(request == 5 ? Interlocked.Increment(ref lastTransaction) : lastTransaction).CopyTo(descriptor, 1);
			if (request == 5)
				EnvChange(w, 8, descriptor, new byte[] { 0 });
			else
				EnvChange(w, request == 7 ? (byte)9 : (byte)10, new byte[] { 0 }, descriptor);
			Done(w, 0, 0);
		}

		private static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
		{
			w.Write((byte)0xE3);
			w.Write((ushort)(1 + newValue.Length + oldValue.Length));
			w.Write(type);
			w.Write(newValue);
			w.Write(oldValue);
		}

		private static void Error(BinaryWriter w, int number, byte severity, string text)
		{
			var token = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
			token.Write(number);
			token.Write((byte)1);
			token.Write(severity);
			token.Write((ushort)text.Length);
			token.Write(Encoding.Unicode.GetBytes(text));
			token.Write(Chars("TdsServer"));
			token.Write((byte)0);
			token.Write(1);
			w.Write((byte)0xAA);
			w.Write((ushort)token.BaseStream.Length);
			w.Write(((MemoryStream)token.BaseStream).ToArray());
		}

		private static void Done(BinaryWriter w, int status, long count)
		{
			w.Write((byte)0xFD);
			w.Write((ushort)status);
			w.Write((ushort)0);
			w.Write(count);
		}

		private static byte[] ReadMessage(Stream stream, out byte type)
		{
			var message = new MemoryStream();
			var head = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadFull(stream, head))
					return null;
				type = head[0];
				var body = new byte[(head[2] << 8 | head[3]) - 8];
				if (!ReadFull(stream, body))
					return null;
				message.Write(body, 0, body.Length);
				if ((head[1] & 1) != 0)
					return message.ToArray();
			}
		}

		private static bool ReadFull(Stream stream, byte[] buffer)
		{
			for (int done = 0, n; done < buffer.Length; done += n)
				if ((n = stream.Read(buffer, done, buffer.Length - done)) <= 0)
					return false;
			return true;
		}

		private static void Send(Stream stream, BinaryWriter w)
		{
			byte[] data = ((MemoryStream)w.BaseStream).ToArray();
			int at = 0;
			byte id = 1;
			do
			{
				int n = Math.Min(PacketSize - 8, data.Length - at);
				var packet = new byte[n + 8];
				packet[0] = 0x04;
				packet[1] = (byte)(at + n == data.Length ? 1 : 0);
				packet[2] = (byte)((n + 8) >> 8);
				packet[3] = (byte)(n + 8);
				packet[5] = 0x34;
				packet[6] = id++;
				Array.Copy(data, at, packet, 8, n);
				stream.Write(packet, 0, packet.Length);
				at += n;
			} while (at < data.Length);
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				Console.Error.WriteLine("usage: TdsServer.exe PORT DBFILE USER PASSWORD");
				return 2;
			}
			var server = new Server(int.Parse(args[0]), args[1], args[2], args[3]);
			server.Start();
			Console.WriteLine("listening on 127.0.0.1:" + server.Port + ", database file " + args[1]);
			var batch = new StringBuilder();
			string line;
			using (var conn = server.Open())
				while ((line = Console.ReadLine()) != null)
				{
					if (!line.Trim().Equals("go", StringComparison.OrdinalIgnoreCase))
					{
						batch.AppendLine(line);
						continue;
					}
					try
					{
						int affected;
						foreach (Result result in Server.Execute(conn, batch.ToString(), out affected))
						{
							Console.WriteLine(string.Join("\t", result.Names));
							foreach (object[] row in result.Rows)
								Console.WriteLine(string.Join("\t", row));
						}
						if (affected >= 0)
							Console.WriteLine("(" + affected + " rows affected)");
					}
					catch (Exception x)
					{
						Console.WriteLine("error: " + x.Message);
					}
					batch.Length = 0;
				}
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
