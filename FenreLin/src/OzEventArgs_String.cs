using System;
using FenreLin.Logger;

namespace FenreLin
{
	// Need a new EventArgs class for each type of Event. Each EventArgs takes
	// all of the parameters that you want to send from your class

	public class OzEventArgs_String : EventArgs
	{
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public string Str { get; private set; }
		
		public OzEventArgs_String(string s) 
		{
			Str = s;
		}
	}
}
