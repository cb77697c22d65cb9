using System.Collections.Generic;

namespace FenreLin.Net
{
	/// <summary>
	/// Oz ethernet factory.
	/// </summary>
	public static class OzEthernetFactory
	{
		/// <summary>
		/// Keyed by account name, so there is one handler per name for the whole process.
		/// </summary>
		public static Dictionary<string, OzConnHandler> Connections
		{
			get; set;
		}

		static OzEthernetFactory()
		{
			Connections = new Dictionary<string, OzConnHandler>();
		}

		/// <summary>
		/// Creates the ethernet instance.
        /// </summary>
		/// <returns>The ethernet instance.</returns>
		/// <param name="acc">Acc.</param>
		public static OzConnHandler CreateEthernetInstance(OzAcc acc)
		{
			OzConnHandler connection;
			
			// A reused handler gets the new account, so the latest settings apply to every earlier
			// caller holding it.
			if (Connections.ContainsKey(acc.Name))
			{
				connection = Connections[acc.Name];
				connection.Account = acc;
				
				return connection;
			}
			
			connection = new OzEthernet(acc);
			Connections.Add(acc.Name, connection);
			
			return connection;
		}

		/// <summary>
		/// Creates the ethernet instance.
        /// </summary>
		/// <returns>The ethernet instance.</returns>
		/// <param name="accMan">Acc man.</param>
		/// <param name="acc">Acc.</param>
		public static OzConnHandler CreateEthernetInstance(OzAccMan accMan, OzAcc acc)
		{
			OzConnHandler eth = CreateEthernetInstance(acc);
			// Overwrites any manager set on a reused handler.
			eth.AccountManager = accMan;
			
			return eth;
		}
	}
}
