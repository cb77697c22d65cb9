// Part of the gateway server stand-in: one loaded plug-in, with its config folder hostdata/NAME/
// and its logger writing hostdata/NAME/log/.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using OzCommon;
using ozForm;

namespace GatewayHost
{
	public abstract class Instance
	{
		public Host Host;
		public string Name;
		public OzLogger Logger;
		public object PluginObject;
		readonly Hashtable lastResults = new Hashtable();

		/// <summary>The API base class the plug-in's class derives from.</summary>
		public abstract Type PluginBase { get; }

		public string ConfigDir
		{
			get { return Path.GetFullPath(Path.Combine(Host.DataDir, Name)); }
		}

		public string SettingsFile
		{
			get { return Path.Combine(ConfigDir, "settings.txt"); }
		}

		public Assembly PluginAssembly
		{
			get { return PluginObject.GetType().Assembly; }
		}

		public void Setup(Host host, string name, object plugin)
		{
			Host = host;
			Name = name;
			PluginObject = plugin;
			Directory.CreateDirectory(Path.Combine(ConfigDir, "log"));
			Logger = new OzLogger("GatewayHost", "1.0", name);
			Logger.OnLogWrite = line => Host.Print(Name, line);
			ozHashtable logSettings = new ozHashtable();
			logSettings["LOGDIRECTORY"] = Path.Combine(ConfigDir, "log");
			Logger.Init(logSettings);
			Logger.Start();
		}

		/// <summary>Calls the plug-in's DoInit; returns what to print.</summary>
		public abstract string Init();

		public virtual string Configure(string parameters) { return Unsupported("config"); }
		public virtual string ConfigMenu() { return Unsupported("menu"); }
		public virtual string Connect() { return Unsupported("connect"); }
		public virtual string Disconnect() { return Unsupported("disconnect"); }
		public virtual string Enable() { return Unsupported("enable"); }
		public virtual string Disable() { return Unsupported("disable"); }
		protected virtual object MenuClick(string item) { throw new NotSupportedException("menu items"); }
		protected virtual object FormPost(Hashtable postData, string item) { throw new NotSupportedException("form posts"); }
		protected abstract void OnShutdown();

		protected string Unsupported(string command)
		{
			return "error: " + command + " is not supported by " + Name;
		}

		public string Menu(string item)
		{
			object result = MenuClick(item);
			lastResults[item] = result;
			return Host.RenderResult(result, PluginAssembly);
		}

		/// <summary>
		/// For a Form result of the item, the posted values first go into the live form's controls.
		/// </summary>
		public string Post(string item, ozHashtable postData)
		{
			object shown = lastResults.ContainsKey(item) ? lastResults[item] : MenuClick(item);
			if (shown is Form)
				Host.FillControls((Form)shown, postData);
			object result = FormPost(postData, item);
			lastResults[item] = result;
			return Host.RenderResult(result, PluginAssembly);
		}

		public void Shutdown()
		{
			try
			{
				OnShutdown();
			}
			finally
			{
				Logger.Stop();
			}
		}

		public void Log(string entry)
		{
			Logger.Log(entry);
		}

		#region Settings
		/// <summary>The stored settings (hostdata/NAME/settings.txt) with the KEY=value&amp;... keys merged in.</summary>
		protected ozHashtable MergeSettings(string parameters)
		{
			ozHashtable settings = new ozHashtable();
			string error;
			if (File.Exists(SettingsFile) && !settings.Load(SettingsFile, out error))
				Log(error);
			foreach (DictionaryEntry entry in Host.ParseParams(parameters, true))
				settings[entry.Key] = entry.Value;
			return settings;
		}

		/// <summary>Saves the text values of the settings (not the validator's results).</summary>
		protected void KeepSettings(ozHashtable settings)
		{
			ozHashtable keep = new ozHashtable();
			foreach (DictionaryEntry entry in settings)
				if (entry.Value is string)
					keep[entry.Key] = entry.Value;
			string error;
			if (!keep.Save(SettingsFile, out error))
				Log(error);
		}
		#endregion

		#region LoadForm / SaveForm
		string FullPath(string fileName)
		{
			return Path.IsPathRooted(fileName) ? fileName : Path.Combine(ConfigDir, fileName);
		}

		public bool LoadForm(Form form, string fileName)
		{
			if (!File.Exists(FullPath(fileName)))
				return false;
			ozGUIForm gui = new ozGUIForm();
			gui.CreateFrom(form);
			string error;
			bool ok = gui.loadForm(FullPath(fileName), out error);
			if (!ok)
				Log(error);
			return ok;
		}

		public bool SaveForm(Form form, string fileName)
		{
			ozGUIForm gui = new ozGUIForm();
			gui.CreateFrom(form);
			string error;
			bool ok = gui.saveForm(FullPath(fileName), out error);
			if (!ok)
				Log(error);
			return ok;
		}

		public bool LoadForm(string formName, string fileName, out Hashtable settings)
		{
			ozHashtable values = new ozHashtable();
			settings = values;
			if (!File.Exists(FullPath(fileName)))
				return false;
			string error;
			bool ok = values.Load(FullPath(fileName), out error);
			if (!ok)
				Log(error);
			return ok;
		}

		public bool SaveForm(string formName, string fileName, Hashtable settings)
		{
			ozHashtable values = new ozHashtable();
			foreach (DictionaryEntry entry in settings)
				if (entry.Value is string && (string)entry.Key != "formName")
					values[entry.Key] = entry.Value;
			string error;
			bool ok = values.Save(FullPath(fileName), out error);
			if (!ok)
				Log(error);
			return ok;
		}
		#endregion
	}
}
