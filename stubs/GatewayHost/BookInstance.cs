// Part of the gateway server stand-in: an address book (ozAddressbookAPI), given a logger and its
// folder; its contacts are imported from and exported to Excel files.
using System;
using System.IO;
using System.Linq;
using OzCommon;
using ozAddressbookAPI;

namespace GatewayHost
{
	public class BookInstance : Instance
	{
		public IAddressbookEvents Plugin;

		public override Type PluginBase
		{
			get { return typeof(IAddressbookEvents); }
		}

		public override string Init()
		{
			Plugin = (IAddressbookEvents)PluginObject;
			Plugin.DoInit(Logger, ConfigDir);
			return "(" + Plugin.AddressbookName + ")" + Environment.NewLine + Configure("") + Environment.NewLine + Connect();
		}

		/// <summary>
		/// Merges the keys into hostdata/NAME/settings.txt and calls OnConfigure with them.
		/// </summary>
		public override string Configure(string parameters)
		{
			ozHashtable settings = MergeSettings(parameters);
			Plugin.OnConfigure(settings);
			KeepSettings(settings);
			return "configured";
		}

		public override string Connect()
		{
			return Plugin.OnConnect().ToString();
		}

		public override string Disconnect()
		{
			Plugin.OnDisconnect();
			return "disconnected";
		}

		protected override void OnShutdown()
		{
			Plugin.OnDisconnect();
			Plugin.OnShutdown();
		}

		public string Import(string fileName)
		{
			return "import: " + Plugin.Import(Path.GetFullPath(fileName), FormatType.Excel);
		}

		/// <summary>The whole book, or only the members of the named group.</summary>
		public string Export(string fileName, string groupName)
		{
			ozContactGroup group = null;
			if (groupName != "" && (group = Plugin.FindGroup(groupName, PropertyType.Name)) == null)
				return "error: no group " + groupName;
			MemoryStream ms;
			ContactResult result = Plugin.Export(out ms, FormatType.Excel, group);
			if (result == ContactResult.Successful)
				File.WriteAllBytes(fileName, ms.ToArray());
			return "export: " + result;
		}

		/// <summary>The name the book gives to a number or address.</summary>
		public string Lookup(string address)
		{
			return "lookup " + address + ": " + Plugin.LookupName(address);
		}

		/// <summary>The numbers the book gives for a contact or group name, and its error.</summary>
		public string Resolve(string name)
		{
			string error;
			string addresses = Plugin.ResolveAddr(name, "SMS:TEXT", out error);
			return "resolve " + name + ": " + addresses + (string.IsNullOrEmpty(error) ? "" : " (error: " + error + ")");
		}

		/// <summary>One line per contact: its name, its non-empty fields and its groups.</summary>
		public string Contacts()
		{
			return string.Join(Environment.NewLine, Plugin.Contacts.Select(c => c.Name
				+ Field("mobile", c.MobileStr) + Field("telephone", c.TelephoneStr) + Field("fax", c.FaxStr) + Field("email", c.EmailStr)
				+ Field("im", c.ImStr) + Field("other", c.OtherStr) + Field("comment", c.Comment)
				+ Field("groups", string.Join(",", Plugin.Groups.Where(g => g.Contacts.Contains(c)).Select(g => g.Name)))))
				+ Environment.NewLine + Plugin.Contacts.Count + " contacts";
		}

		static string Field(string name, string value)
		{
			return string.IsNullOrEmpty(value) ? "" : " " + name + "=" + value;
		}
	}
}
