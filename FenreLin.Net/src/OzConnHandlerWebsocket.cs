namespace FenreLin.Net
{
	/// <summary>
	/// Allows websocket transport for data that is coming from above
	/// </summary>
	public class OzConnHandlerWebsocket : OzConnHandler
	{
		/// <summary>
		/// Implicitly uses the base parameterless constructor; no account is passed.
		/// </summary>
		public OzConnHandlerWebsocket ()
		{
		}
	}
}
