namespace FenreLin.Net
{
	/// <summary>
	/// Base of the server placeholders in OzMessaging.cs.
	/// </summary>
	public class OzProtocolStack
	{
	}

	public class OzConnDetails
	{
	}
}
