using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GatewayHost;
using ozConnectionAPI;
using Xunit;

namespace Security.Tests
{
	// fenriBex run by the gateway host stand-in against stubs/TdsServer, with a test driver.
	public class fenriBexTests : IDisposable
	{
		// Accepts each message but those to "refused"; Hold keeps its submits (and so the reports) back.
		class TestDriver : OzConnectionEventsImpl
		{
			/// <summary>
			/// Starts signalled, so submits pass straight through until a test calls Reset; Dispose
			/// sets it again before quitting, so a submit blocked here can return.
			/// </summary>
			public readonly ManualResetEvent Hold = new ManualResetEvent(true);

			public override int OnSubmit(OzConnectionSMS sms, ref int errorCode, ref string errorMessage)
			{
				// While Hold is reset, this blocks the engine's submitting thread, which keeps a
				// row at stat 2 waiting for its report.
				Hold.WaitOne();
				if (sms.Receiver == "refused")
				{
					errorMessage = "receiver refused";
					return (int)OzQueueItemResultCode.ProtocolError;
				}
				// This callback id is what ends up in msgreferences.reference, which a test
				// expects to start with "ref".
				sms.CallbackId = "ref" + sms.MessageId;
				return (int)OzQueueItemResultCode.OK;
			}
		}

		readonly string dir = Path.Combine(Path.GetTempPath(), "fenriBexTests-" + Guid.NewGuid().ToString("N"));
		readonly TdsServer.Server server;
		readonly Host host = new Host(TextWriter.Null);
		readonly TestDriver driver = new TestDriver();
		readonly string connectionString;
		readonly string outTable, inTable;

		public fenriBexTests()
		{
			Directory.CreateDirectory(dir);
			server = new TdsServer.Server(0, Path.Combine(dir, "smsgateway.db"), "smsuser", "secret");
			server.Start();
			// The port is read from the server only after Start.
			connectionString = "Server=127.0.0.1," + server.Port + ";User ID=smsuser;password=secret;Database=smsgateway";
			List<string> schema = fenriBex.OzDBScripts.DefineDB();
			foreach (string sql in schema)
				Sql(sql);
			// Table names come from the schema script: the first CREATE TABLE name ending in
			// "out", followed by a space. For example "TABLE msgout (" yields msgout.
			outTable = Regex.Match(string.Join(" ", schema), @"TABLE (\w+out) ").Groups[1].Value;
			inTable = Regex.Match(string.Join(" ", schema), @"TABLE (\w+in) ").Groups[1].Value;
			host.DataDir = Path.Combine(dir, "hostdata");
			// Loaded as application "sql", so its settings file lands under hostdata/sql.
			host.Execute("load app sql " + typeof(fenriBex.Main).Assembly.Location);
			// The driver is registered by hand: it is set up as "drv", added to the instance list
			// under that list's lock, initialised, and then connected by name.
			var conn = new ConnInstance();
			conn.Setup(host, "drv", driver);
			lock (host.Instances)
				host.Instances.Add(conn);
			conn.Init();
			host.Execute("connect drv");
		}

		public void Dispose()
		{
			driver.Hold.Set();
			host.Execute("quit");
			server.Stop();
			// Drops pooled connections that still point at the stopped server.
			SqlConnection.ClearAllPools();
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Returns the first column of every row as a string, for example "3" for a count(*). A
		/// statement without a result set gives an empty list.
		/// </summary>
		List<string> Sql(string sql)
		{
			var values = new List<string>();
			// Enlist=false: Mono's WCF can leave a completed ambient transaction on a pooled test thread.
			using (var conn = new SqlConnection(connectionString + ";Enlist=false"))
			using (var cmd = new SqlCommand(sql, conn))
			{
				conn.Open();
				using (SqlDataReader reader = cmd.ExecuteReader())
					while (reader.Read())
						values.Add(Convert.ToString(reader[0]));
			}
			return values;
		}

		void Insert(params string[] receivers)
		{
			// Each row starts at stat 1. After the engine runs, the batch test expects 3 for
			// accepted rows and 4 for the refused one.
			foreach (string receiver in receivers)
				Sql("INSERT INTO " + outTable + " (sender,receiver,msg,stat) VALUES ('1111111','" + receiver + "','hello " + receiver + "','1')");
		}

		string Post(string cs)
		{
			// With a batch size of 2, three rows are sent in two batches, which is why the batch
			// test waits for "id in (1,2)".
			return host.Execute("post sql MS SQL settings CONNECTIONSTRING=" + Uri.EscapeDataString(cs) + "&BATCHSIZE=2&UPDATEAFTERSELECT=on&STOREREFINFO=on");
		}

		bool WaitUntil(Func<bool> condition)
		{
			// Polls every 100 ms for up to 15 s. Unlike host.WaitFor, it can wait on database
			// contents.
			for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 15000; Thread.Sleep(100))
				if (condition())
					return true;
			return false;
		}

		bool ReturnsPromptly(string command)
		{
			// Reports whether the command returned within 5 s. A command that hangs is left
			// running instead of blocking the test.
			return Task.Run(() => host.Execute(command)).Wait(5000);
		}

		[Fact]
		public void MenuShowsTheFormAndPostSavesItAndRestartsAnEnabledEngine()
		{
			Assert.Contains("BATCHSIZE", host.Execute("menu sql MS SQL settings").ToUpperInvariant());
			Post(connectionString);
			string saved = File.ReadAllText(Path.Combine(dir, "hostdata", "sql", "mssqlconfig.txt"));
			Assert.Contains("BATCHSIZE=2", saved);
			Assert.Contains("STOREREFINFO=on", saved);
			Assert.Contains("Server=127.0.0.1," + server.Port, saved);
			// Posting alone starts nothing: no connection line appears until "enable sql".
			Assert.False(host.WaitFor("database connection", 1000));
			host.Execute("enable sql");
			Assert.True(host.WaitFor("Successfull database connection"));
			Post(connectionString);
			// Posting again while enabled reconnects, so the success line appears a second time.
			Assert.True(WaitUntil(() => { lock (host.Lines) return host.Lines.Count(l => l.Contains("Successfull database connection")) == 2; }));
		}

		[Fact]
		public void EnabledEngineSendsTheRowsInBatchesAndStoresTheReferences()
		{
			Insert("2001", "2002", "refused");
			Post(connectionString);
			host.Execute("enable sql");
			Assert.True(WaitUntil(() => Sql("select count(*) from " + outTable + " where stat>2")[0] == "3"));
			Assert.Equal(new[] { "3", "3", "4" }, Sql("select stat from " + outTable + " order by id"));
			// Ids 1 and 2 form the first batch of two and are updated together.
			Assert.True(host.WaitFor("set stat=2 where id in (1,2)"));
			Assert.Equal(new[] { "1", "2", "3" }, Sql("select id from msgreferences order by id"));
			Assert.StartsWith("ref", Sql("select reference from msgreferences where id=1")[0]);
			Assert.Equal("receiver refused", Sql("select errormessage from msgreferences where id=3")[0]);
		}

		[Fact]
		public void IncomingSmsIsStoredInTheIncomingTable_AlsoAfterAFailedWrite()
		{
			// With the incoming table renamed away, the first write fails. Renaming it back lets a
			// later attempt store the message, and the quote, apostrophe and backslash must come
			// through unchanged.
			Sql("ALTER TABLE " + inTable + " RENAME TO gone");
			Post(connectionString);
			host.Execute("enable sql");
			Assert.True(host.WaitFor("Successfull database connection"));
			driver.SmsServer.MessageReceived(new OzConnectionSMS { Sender = "+3611", Receiver = "+3622", MessageData = "it's \\here\"", MessageType = "SMS:TEXT", SentTime = DateTime.Now });
			Assert.True(host.WaitFor("Cannot execute SQL commands"));
			Sql("ALTER TABLE gone RENAME TO " + inTable);
			Assert.True(WaitUntil(() => Sql("select count(*) from " + inTable)[0] == "1"));
			Assert.Equal("it's \\here\"", Sql("select msg from " + inTable)[0]);
			Assert.Equal("+3611", Sql("select sender from " + inTable)[0]);
		}

		[Fact]
		public void DisableStopsTheEnginePromptlyJustAfterEnableAndWhileABatchWaitsForReports()
		{
			Post(connectionString);
			host.Execute("enable sql");
			// Disable is tried right after enable, and again while Hold keeps the row's submit
			// blocked.
			Assert.True(ReturnsPromptly("disable sql"));
			Insert("2001");
			driver.Hold.Reset();
			host.Execute("enable sql");
			Assert.True(WaitUntil(() => Sql("select stat from " + outTable)[0] == "2"));
			Assert.True(ReturnsPromptly("disable sql"));
		}

		[Theory]
		[InlineData(false, "Cannot connect to database server")]
		[InlineData(true, "Login failed for user 'smsuser'")]
		public void AnUnreachableServerOrARefusedLoginIsLogged(bool serverUp, string logged)
		{
			// A free port gives the unreachable case, and the real port with a wrong password
			// gives the refused login. Connect Timeout=2 keeps the first case short.
			int port = serverUp ? server.Port : TestNet.FreePort();
			Post("Server=127.0.0.1," + port + ";User ID=smsuser;password=wrong;Database=smsgateway;Connect Timeout=2");
			host.Execute("enable sql");
			Assert.True(host.WaitFor(logged));
			Assert.True(ReturnsPromptly("disable sql"));
		}

		[Fact]
		public void AFailedStatusUpdateIsRetriedUntilDisable()
		{
			// Taking id 1 in msgreferences beforehand makes the status update for row 1 fail. The
			// row stays at stat 2 after disable.
			Sql("insert into msgreferences (id,reference) values (1,'taken')");
			Insert("2001");
			Post(connectionString);
			host.Execute("enable sql");
			Assert.True(host.WaitFor("Could not execute status update on database"));
			Assert.True(ReturnsPromptly("disable sql"));
			Assert.Equal("2", Sql("select stat from " + outTable)[0]);
		}
	}
}
