namespace FenreLin.Net
{
	/// <summary>
	/// OzMessage Encoding strategy
    /// </summary>
	public class OzMessageEncoder
	{		
		/// <summary>
		/// Returns the given instance itself, not a copy.
		/// </summary>
		private OzMessage EncodeMessage(OzMessage msg)
		{
			return msg; // STUB
		}
	}
}
