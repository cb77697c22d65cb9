/*
 * Exercises the FenreLin host end to end: the static BootLoader and its events, the console and
 * window front ends, the app log and file log consumers, and library parts such as ItemManager,
 * OzThreadModule, the file helpers, process capture and OzCypher. Private fields and the
 * non-public DoLog method are reached by reflection, so log writes can run synchronously and UI
 * controls can be inspected. Starting, stopping and logging finish on other threads, so the tests
 * wait on TestNet.WaitFor for the state they expect. BootLoader state, its static events and the
 * saved log configuration are shared by every test, so handlers are detached and the thread
 * setting is switched off again after use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using FenreLin;
using FenreLin.Logger;
using Xunit;

// One class: the BootLoader and the app log are process-wide, so these tests run one after another.
public class FenreLinTests
{
	/// <summary>
	/// Reads a non-public instance field by name from the object's runtime type. If no field has
	/// that name, GetField returns null and the call throws a NullReferenceException.
	/// </summary>
	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	/// <summary>
	/// Creates a new directory under the system temp path on each call, named with a GUID without
	/// dashes. Nothing here deletes it afterwards.
	/// </summary>
	static string Temp()
	{
		var dir = Path.Combine(Path.GetTempPath(), "fenrelin-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	#region Program start

	[Fact]
	public void BootLoader_StartStopRestartAndHalt_AsTheFrontEndsCallIt()
	{
		var events = new List<string>();
		// Handlers may run on BootLoader threads, so every add to the shared list is made under
		// its lock.
		EventHandler<EventArgs> startRequested = (s, e) => { lock (events) events.Add("start requested"); };
		EventHandler<EventArgs> started = (s, e) => { lock (events) events.Add("started"); };
		EventHandler<EventArgs> stopRequested = (s, e) => { lock (events) events.Add("stop requested"); };
		EventHandler<EventArgs> stopped = (s, e) => { lock (events) events.Add("stopped"); };
		EventHandler<EventArgs> halted = (s, e) => { lock (events) events.Add("halted"); };
		// The events are static, so the handlers are removed in finally. Left attached, they would
		// record events from later tests.
		BootLoader.OnStartRequested += startRequested;
		BootLoader.OnStartCompleted += started;
		BootLoader.OnStopRequested += stopRequested;
		BootLoader.OnStopCompleted += stopped;
		BootLoader.OnExecutionHalted += halted;
		try
		{
			// StartExecution leaves Stopped before it returns but reaches Running only once the
			// start has completed. That is why the test waits for both start events.
			BootLoader.StartExecution(false);
			Assert.NotEqual(BootLoader.BootLoaderState.Stopped, BootLoader.BootState);
			TestNet.WaitFor(() => { lock (events) return events.Count == 2; });
			Assert.Equal(BootLoader.BootLoaderState.Running, BootLoader.BootState);
			// A second start while already running raises no events: the expected list below has
			// no entries for it.
			BootLoader.StartExecution(false);

			// Restart as the tray does it: Start right after Stop returns.
			BootLoader.Stop();
			// Stop is synchronous. The state is Stopped as soon as it returns, and it raises stop
			// requested and stopped but not halted.
			Assert.Equal(BootLoader.BootLoaderState.Stopped, BootLoader.BootState);
			BootLoader.StartExecution(false);
			// Six events: two for the first start, two for the Stop and two for the restart.
			TestNet.WaitFor(() => { lock (events) return events.Count == 6; });

			// StopExecution stops like Stop and also raises halted. Called again when already
			// stopped, it raises only halted, which is why the expected list ends with two.
			BootLoader.StopExecution();
			Assert.Equal(BootLoader.BootLoaderState.Stopped, BootLoader.BootState);
			BootLoader.StopExecution();
		}
		finally
		{
			BootLoader.OnStartRequested -= startRequested;
			BootLoader.OnStartCompleted -= started;
			BootLoader.OnStopRequested -= stopRequested;
			BootLoader.OnStopCompleted -= stopped;
			BootLoader.OnExecutionHalted -= halted;
		}
		Assert.Equal(new[] { "start requested", "started", "stop requested", "stopped", "start requested", "started",
			"stop requested", "stopped", "halted", "halted" }, events);
	}

	[Fact]
	public void Console_LogsWithPromptAndEndsWhenStopped()
	{
		var output = new StringWriter();
		var console = Console.Out;
		// The console thread and the logger write at the same time, so output goes to a
		// synchronized writer. finally puts the real writer back.
		Console.SetOut(TextWriter.Synchronized(output));
		try
		{
			// OpenConsole blocks for the console's whole lifetime, so it runs on its own thread
			// while the test halts execution from here.
			var thread = new Thread(StartConsole.OpenConsole);
			thread.Start();
			TestNet.WaitFor(() => BootLoader.BootState == BootLoader.BootLoaderState.Running);
			BootLoader.StopExecution();
			// The five-second join bounds the test if the console does not end after the halt.
			Assert.True(thread.Join(5000));
		}
		finally
		{
			Console.SetOut(console);
		}
		// The start log line must be followed directly by the "> " prompt.
		Assert.Matches(@"INFO Bootloader: FenreLin started\.\r?\n> ", output.ToString());
		Assert.Contains("FenreLin stopped.", output.ToString());
	}

	[Fact]
	public void Window_StartsByItself_StopStartRestartClearMessagesAndExit()
	{
		// Connecting to Xvfb fails now and then on this machine; each domain connects anew.
		for (int attempt = 1; ; attempt++)
		{
			var setup = AppDomain.CurrentDomain.SetupInformation;
			setup.ApplicationBase = Path.GetDirectoryName(typeof(FenreLinTests).Assembly.Location);
			// A failed static initializer stays failed for the lifetime of its domain, so each
			// attempt gets a new domain based in the test assembly's folder. Only the first two
			// TypeInitializationExceptions are swallowed; a third propagates. The domain is
			// unloaded after every attempt.
			var domain = AppDomain.CreateDomain("window " + attempt, null, setup);
			try
			{
				// DoCallBack needs a static method with no captured state. The return after
				// success ends the retry loop.
				domain.DoCallBack(RunWindow);
				return;
			}
			catch (TypeInitializationException) when (attempt < 3)
			{
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}
	}

	static void RunWindow()
	{
		// Both are written by the UI thread and read by the polling below. A startup exception is
		// stored and rethrown by the wait, so it fails the test instead of timing out.
		StartApplication form = null;
		Exception uiError = null;
		var ui = new Thread(() =>
		{
			try { form = new StartApplication(); Application.Run(form); }
			catch (Exception ex) { uiError = ex; }
		});
		// The WinForms message loop needs a single-threaded apartment.
		ui.SetApartmentState(ApartmentState.STA);
		ui.Start();
		try
		{
			TestNet.WaitFor(() => { if (uiError != null) throw uiError; return form != null && form.IsHandleCreated; });
			// Property reads and clicks go through Invoke, so they run on the UI thread that owns
			// the form.
			Func<Func<object>, object> onUi = f => form.Invoke(f);
			Func<string, Button> button = name => Field<Button>(form, name);
			Func<string> logText = () => (string)onUi(() => Field<TextBox>(form, "logMsgText").Text);

			var notifyIcon = Field<NotifyIcon>(form, "notifyIcon1");
			Assert.NotNull(notifyIcon.Icon);
			// The form starts the boot loader by itself. The Stop button becomes enabled only once
			// the start has completed and been logged.
			TestNet.WaitFor(() => logText().Contains("FenreLin started.") && (bool)onUi(() => button("bStop").Enabled));
			Assert.Equal(BootLoader.BootLoaderState.Running, BootLoader.BootState);

			// The click runs synchronously on the UI thread, so the state is already Stopped when
			// Invoke returns.
			onUi(() => { button("bStop").PerformClick(); return null; });
			Assert.Equal(BootLoader.BootLoaderState.Stopped, BootLoader.BootState);
			TestNet.WaitFor(() => (bool)onUi(() => button("bStart").Enabled));
			onUi(() => { button("bStart").PerformClick(); return null; });
			TestNet.WaitFor(() => (bool)onUi(() => button("bStop").Enabled));

			var tray = notifyIcon.ContextMenuStrip.Items.Cast<ToolStripItem>();
			onUi(() => { tray.First(i => i.Text == "Restart service").PerformClick(); return null; });
			// Two full stop/start sequences must appear: one from the buttons and one from the
			// tray's Restart service item.
			TestNet.WaitFor(() => Regex.IsMatch(logText(), @"Stop requested\.[\s\S]*stopped\.[\s\S]*Start requested\.[\s\S]*started\.[\s\S]*Stop requested\.[\s\S]*stopped\.[\s\S]*Start requested\.[\s\S]*started\."));

			// button1 clears the log box. The test logs a line after clearing and waits for it,
			// which shows new messages still arrive; only then must the earlier start lines be
			// gone.
			onUi(() => { button("button1").PerformClick(); return null; });
			OzLogger.Log(OzBase.LogSource, LogLevel.INFO, "after clearing");
			TestNet.WaitFor(() => logText().Contains("after clearing"));
			Assert.DoesNotContain("Start requested", logText());

			// ShowMessage is called from the test thread. The wait reads the display box on the UI
			// thread until the text appears.
			form.ShowMessage("shown message");
			TestNet.WaitFor(() => (string)onUi(() => Field<TextBox>(form, "textBoxDisplay").Text) == "shown message");

			// Exit ends Application.Run, so the UI thread finishes and the tray icon is hidden.
			// The check after the try shows that exiting also stops execution.
			onUi(() => { Field<ToolStripMenuItem>(form, "exitToolStripMenuItem").PerformClick(); return null; });
			Assert.True(ui.Join(10000));
			Assert.False(notifyIcon.Visible);
		}
		catch
		{
			// The window closes when execution halts.
			BootLoader.StopExecution();
			// Rethrowing keeps the original failure after the halt has closed the window.
			throw;
		}
		Assert.Equal(BootLoader.BootLoaderState.Stopped, BootLoader.BootState);
	}

	#endregion

	#region Log file

	[Fact]
	public void AppLog_GoesToTheConfiguredFileOnItsThreadUntilClosed()
	{
		// Load(null) and Save(null) use the config's default location, which OpenLogFile reads, so
		// UseThread must be saved before opening. The end of the test saves it as off again.
		var config = (OzLogConsumerFileConfig)new OzLogConsumerFileConfig().Load(null);
		config.UseThread = true;
		config.Save(null);
		OzAppLogger.OpenLogFile();
		// The worker is the private _myThread of the static _logFile consumer. It is fetched so
		// the test can check that closing stops it.
		var worker = (OzThreadModule)typeof(OzLogConsumer).GetField("_myThread", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(typeof(OzAppLogger).GetField("_logFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
		var line = "to the file " + Guid.NewGuid();
		OzLogger.Log(OzBase.LogSource, LogLevel.WARNING, line);
		// The file is read as UTF-16. The expected line has the level, then the source name Base,
		// then the text.
		Func<string> text = () => File.ReadAllText(Path.Combine(config.LogDirectory, config.LogFilename), Encoding.Unicode);
		TestNet.WaitFor(() => text().Contains(" WARNING Base: " + line));

		// After CloseLogFile the worker has stopped, and a later message no longer reaches the
		// file.
		OzAppLogger.CloseLogFile();
		Assert.False(worker.Running);
		OzLogger.Log(OzBase.LogSource, LogLevel.WARNING, "after closing " + line);
		Assert.DoesNotContain("after closing " + line, text());
		config.UseThread = false;
		config.Save(null);
	}

	[Fact]
	public void LogFile_RotatesBySize_AndReloadsItsCacheWithLevels()
	{
		var dir = Temp();
		// Going by the 1024-byte check below, LogMaxFileSize counts kilobytes. Forty lines of over
		// 40 characters each rotate the file several times, and only two history files are kept.
		var config = new OzLogConsumerFileConfig { LogDirectory = dir, LogFilename = "Test.txt", LogMaxFileSize = 1, LogHistoryCount = 2, LogCacheSize = 5 };
		var consumer = new OzLogConsumerFile(config);
		// DoLog is called directly through reflection, so each write happens synchronously with no
		// worker thread.
		var doLog = typeof(OzLogConsumer).GetMethod("DoLog", BindingFlags.NonPublic | BindingFlags.Instance);
		var source = new OzLogSource("Rotation");
		var written = new List<string>();
		for (int i = 0; i < 40; i++)
		{
			var message = new OzLogMessage(source, i % 2 == 0 ? LogLevel.ERROR : LogLevel.DEBUG, String.Empty, "line " + i + " " + new string('x', 40));
			doLog.Invoke(consumer, new object[] { message });
			written.Add(message.ToString());
		}

		Assert.True(File.Exists(Path.Combine(dir, "Test.txt.1")));
		Assert.True(File.Exists(Path.Combine(dir, "Test.txt.2")));
		Assert.False(File.Exists(Path.Combine(dir, "Test.txt.3")));
		Assert.True(new FileInfo(Path.Combine(dir, "Test.txt")).Length <= 1024);

		// A new consumer rebuilds its cache from the file. With LogCacheSize 5 it holds messages
		// 35 to 39, and their levels are parsed back: 35 is odd and so DEBUG, 36 is ERROR.
		var reloaded = new OzLogConsumerFile(config).GetLogCacheCopy();
		Assert.Equal(written.Skip(35), reloaded.Select(m => m.ToString()));
		Assert.Equal(LogLevel.DEBUG, reloaded[0].LogLevel);
		Assert.Equal(LogLevel.ERROR, reloaded[1].LogLevel);
	}

	[Fact]
	public void LogFile_InAFolderThatCannotBeMadeOrWithNoName_LogsNothingAndGoesOn()
	{
		// A regular file stands where a folder is needed, so the Logs folder cannot be created
		// under it. The second config has an empty file name.
		var file = Path.Combine(Temp(), "file");
		File.WriteAllText(file, "");
		var doLog = typeof(OzLogConsumer).GetMethod("DoLog", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (var config in new[] { new OzLogConsumerFileConfig { LogDirectory = Path.Combine(file, "Logs"), LogFilename = "Log.txt" },
			new OzLogConsumerFileConfig { LogDirectory = Temp(), LogFilename = "" } })
		{
			var consumer = new OzLogConsumerFile(config);
			doLog.Invoke(consumer, new object[] { new OzLogMessage(new OzLogSource("Unusable"), LogLevel.INFO, String.Empty, "kept in memory") });
			// The message still reaches the in-memory cache and no exception escapes, while the
			// blocking file stays empty.
			Assert.Single(consumer.GetLogCacheCopy());
		}
		Assert.Equal("", File.ReadAllText(file));
	}

	[Fact]
	public void ConfigXml_SavesAndLoadsWithTheDefaultConstructor()
	{
		// Save(null) and Load(null) use the default location. Loading into a fresh instance shows
		// that both values come back from the saved data.
		var config = new OzLogConsumerConfig { LogCacheSize = 77, UseThread = true };
		Assert.True(config.Save(null));
		var loaded = (OzLogConsumerConfig)new OzLogConsumerConfig().Load(null);
		Assert.Equal(77, loaded.LogCacheSize);
		Assert.True(loaded.UseThread);
	}

	#endregion

	#region Library

	/// <summary>
	/// A minimal ManagedItem with one persisted property. DataMember marks Text for serialization.
	/// </summary>
	[DataContract]
	public class Note : ManagedItem
	{
		[DataMember]
		public string Text { get; set; }
	}

	[Fact]
	public void ItemManager_Persistent_SavesLoadsAndRaisesEvents()
	{
		// A unique directory name under ExeDir keeps runs apart. The directory is deleted once the
		// persistent part is done.
		var dirName = "items-" + Guid.NewGuid().ToString("N");
		var events = new List<string>();
		var manager = new ItemManager<Note>();
		manager.OnItemAdded += (s, e) => events.Add("added " + e.Item.ID);
		manager.OnItemDeleted += (s, e) => events.Add("deleted " + e.Item.ID);
		manager.OnItemUpdated += (s, e) => events.Add("updated " + e.Item.ID);
		manager.MakePersistent(dirName, "note_");
		manager.Add(new Note { ID = "a", Text = "first" });
		// A second item with an ID already present is stored under the suffixed key a.1 and
		// reported as added with that ID.
		manager.Add(new Note { ID = "a", Text = "second" });
		manager.UpdateItem(new Note { ID = "a", Text = "changed" });

		// A second manager on the same directory loads both items from their files, including the
		// update to a.
		var again = new ItemManager<Note>();
		again.MakePersistent(dirName, "note_");
		Assert.Equal(new[] { "a", "a.1" }, again.Items.Keys.OrderBy(k => k));
		Assert.Equal("changed", again.Items["a"].Text);
		Assert.Equal("second", again.Items["a.1"].Text);

		Assert.True(manager.Remove("a"));
		// Remove deletes the item's file, whose name is the prefix followed by the ID.
		Assert.False(File.Exists(OzFileManager.ExeDir + dirName + OzCommonStrings.FileSep + "note_a"));
		Assert.Equal(new[] { "added a", "added a.1", "updated a", "deleted a" }, events);
		Directory.Delete(OzFileManager.ExeDir + dirName, true);

		var updated = new List<string>();
		var memory = new ItemManager<Note>();
		memory.OnItemUpdated += (s, e) => updated.Add(e.Item.ID);
		// Without MakePersistent the manager works only in memory. UpdateItem returns true and
		// raises the event only for an ID it already holds.
		memory.Add(new Note { ID = "b" });
		Assert.True(memory.UpdateItem(new Note { ID = "b" }));
		Assert.False(memory.UpdateItem(new Note { ID = "c" }));
		Assert.Equal(new[] { "b" }, updated);
	}

	[Fact]
	public void ThreadModule_PriorityOrder_StopRestartAndHandlerErrors()
	{
		// A unique name per run keeps this module apart from those of other tests.
		var module = new OzThreadModule("test " + Guid.NewGuid());
		var seen = new List<int>();
		module.OnMessageReceived += (s, e) =>
		{
			// IDs below WM_APP are ignored here. WM_APP+9 throws so the test can see how handler
			// errors are handled.
			if (e.ThreadMessage.MessageId == OzThreadModule.WM_APP + 9)
				throw new InvalidOperationException("bad message");
			if (e.ThreadMessage.MessageId >= OzThreadModule.WM_APP)
				lock (seen) seen.Add(e.ThreadMessage.MessageId - OzThreadModule.WM_APP);
		};
		string exceptionLine = null;
		module.LocalExceptionHandler = line => exceptionLine = line;

		// Messages posted before Start wait in the queue: 1 and 2 in order, then priority message
		// 3, which runs after 1 but ahead of 2.
		module.PostMessage(this, OzThreadModule.WM_APP + 1);
		module.PostMessage(this, OzThreadModule.WM_APP + 2);
		module.PostPriorityMessage(this, OzThreadModule.WM_APP + 3, null, null);
		module.StartAndWait();
		TestNet.WaitFor(() => { lock (seen) return seen.Count == 3; });
		Assert.Equal(new[] { 1, 3, 2 }, seen);

		// StopAndWait returns once the thread has ended, and the same module can then be started
		// again.
		module.StopAndWait();
		Assert.False(module.Running);
		module.Start();
		// The handler's exception goes to LocalExceptionHandler and into this message's
		// ExecutionResult. The thread carries on and handles WM_APP+4.
		var failing = module.PostMessage(this, OzThreadModule.WM_APP + 9);
		module.PostMessage(this, OzThreadModule.WM_APP + 4);
		TestNet.WaitFor(() => { lock (seen) return seen.Count == 4; });
		Assert.Contains("bad message", exceptionLine);
		Assert.Contains("bad message", failing.ExecutionResult);
		module.StopAndWait();
	}

	[Fact]
	public void FileLocal_AppendTailBackupAndZip()
	{
		var dir = Temp();
		var file = new OzFileLocal(dir, "data.txt");
		// OpenForAppend comes before the writes, and each WriteLine appends one line.
		Assert.True(file.OpenForAppend());
		Assert.True(file.WriteLine("one"));
		Assert.True(file.WriteLine("two"));
		Assert.True(file.WriteLine("three"));
		Assert.Equal(new[] { "one", "two", "three" }, file.ReadLines());
		// ReadTail is given twice the length of the last line, yet it returns only that line.
		Assert.Equal("three" + Environment.NewLine, file.ReadTail(2 * ("three" + Environment.NewLine).Length));

		// Backup copies the file beside itself with a .bak suffix.
		file.Backup();
		Assert.Equal(File.ReadAllText(file.FullFilePath), File.ReadAllText(file.FullFilePath + ".bak"));

		Assert.True(file.Zip("data.zip"));
		// The first local entry: its name, then its deflated data.
		var zip = File.ReadAllBytes(Path.Combine(dir, "data.zip"));
		// In a ZIP local header the name length is at offset 26 and the extra-field length at 28.
		// The name starts at 30, after the fixed header, and the compressed data follows the name
		// and extra field.
		int nameLength = BitConverter.ToUInt16(zip, 26), dataStart = 30 + nameLength + BitConverter.ToUInt16(zip, 28);
		Assert.Equal("data.txt", Encoding.ASCII.GetString(zip, 30, nameLength));
		// The entry is raw deflate. Its text, decoded as UTF-16, must equal the file's contents.
		using (var reader = new StreamReader(new DeflateStream(new MemoryStream(zip, dataStart, zip.Length - dataStart), CompressionMode.Decompress), Encoding.Unicode))
			Assert.Equal(File.ReadAllText(file.FullFilePath), reader.ReadToEnd());
	}

	[Fact]
	public void FileEditor_LineEditsAreSaved()
	{
		var dir = Temp();
		File.WriteAllLines(Path.Combine(dir, "edit.txt"), new[] { "alpha", "beta", "gamma" });
		var editor = new OzFileEditor(new OzFileLocal(dir, "edit.txt"));
		// Trace: "before gamma" goes ahead of gamma, the regex puts "first" before alpha, "after
		// beta" follows beta, and alpha becomes ALPHA. RemoveLine("after") then drops "after
		// beta", so a plain string need not match the whole line.
		editor.InsertLineBefore("gamma", "before gamma");
		editor.InsertLineBefore(new Regex("^alpha$"), "first");
		editor.InsertLineAfter("beta", "after beta");
		editor.ReplaceLine("alpha", "ALPHA");
		editor.RemoveLine("after");
		// Save writes the edited lines and keeps the unedited file as edit.txt.bak.
		Assert.True(editor.Save());

		Assert.Equal(new[] { "first", "ALPHA", "beta", "before gamma", "gamma" }, File.ReadAllLines(Path.Combine(dir, "edit.txt")));
		Assert.Equal(new[] { "alpha", "beta", "gamma" }, File.ReadAllLines(Path.Combine(dir, "edit.txt.bak")));
	}

	[Fact]
	public void Process_CapturesOutputAndErrors()
	{
		var levels = new List<string>();
		var process = new OzProcess();
		// Output events may come from two reader threads, hence the lock. Standard error lines
		// arrive at ERROR level and standard output lines at INFO.
		process.OnLogDataReceived += (s, e) => { lock (levels) levels.Add((e.Level == LogLevel.ERROR ? "error " : "info ") + e.LogData); };
		process.ExecuteAndLog("/bin/sh", "-c \"echo out; echo err >&2\"");
		// The two streams have no fixed order between them, so the lines are sorted before
		// comparing.
		Assert.Equal(new[] { "error err", "info out" }, levels.OrderBy(l => l));
		// The static helper returns the captured standard output, newline included.
		Assert.Equal("a b" + Environment.NewLine, OzProcess.OzExecuteAndLog("/bin/echo", "a b"));
	}

	[Fact]
	public void Cypher_RoundTripsWithAndWithoutHashing()
	{
		// Both modes must round-trip text with a non-ASCII letter, and the two modes must encrypt
		// the same input differently.
		foreach (var hashing in new[] { true, false })
		{
			var secret = OzCypher.Encrypt("pass wörd", hashing);
			Assert.NotEqual("pass wörd", secret);
			Assert.Equal("pass wörd", OzCypher.Decrypt(secret, hashing));
		}
		Assert.NotEqual(OzCypher.Encrypt("x", true), OzCypher.Encrypt("x", false));
	}

	#endregion
}
