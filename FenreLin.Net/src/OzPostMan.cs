/*
 * Raises OnMessageReceived with this object as sender; copying the delegate before the null check
 * keeps a concurrent unsubscribe from nulling it mid-call.
 */
using System;

namespace FenreLin.Net
{
	public class OzPostMan
	{
		public void SubmitMessage(OzMessage msg)
		{
			
		}
		
        public event EventHandler<OzMessageArgs> OnMessageReceived;
		
        public void CallOnMessageReceived(OzMessageArgs args)
        {
            EventHandler<OzMessageArgs> handler = this.OnMessageReceived;
			
			if (handler != null)
			{
				handler(this, args);
			}
        }
	}
}
