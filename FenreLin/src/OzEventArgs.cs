/*
 * Wraps one value of any type for passing through an event.
 */
using System;
namespace FenreLin
{
	public class OzEventArgs<T> : EventArgs
	{
		public T Item
		{
			get;
			set;
		}

		public OzEventArgs(T item)
		{
			this.Item = item;
		}
	}
}
