/*
 * A List whose Clone builds a new list holding the same elements in order.
 */
using System;
using System.Collections.Generic;

namespace FenreLin
{
	public class OzList<T> : List<T>, ICloneable
	{
		public object Clone()
		{
			OzList<T> nl = new OzList<T>();

			foreach (T item in this)
				nl.Add(item);

			return nl;
		}

	}
}
