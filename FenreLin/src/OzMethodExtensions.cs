/*
 * Keeps IManagedItem objects in a concurrent dictionary keyed by their ID, with optional file
 * persistence and change events. Nothing touches disk until MakePersistent sets the directory and
 * file prefix. After that, Add and TryAdd write each item as DataContract XML to directory +
 * prefix + ID, updates rewrite it, and removals delete it. AddItem is the shared insert path: it
 * renames a clashing ID via GetNewID, inserts, saves when asked, then raises OnItemAdded. Load
 * reads every prefixed file back through AddItem without saving again, and exceptions from event
 * handlers are logged rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Collections;
using Microsoft.VisualBasic;

namespace FenreLin
{
	public class ItemManager<T> : ICollection<T> where T : IManagedItem
	{
		/// <summary>
		/// Static per closed generic type, so each T gets its own sub-source named after T.
		/// </summary>
		protected static OzLogSource LogSourceItemManager = OzBase.LogSource.RegisterSubSource("OzItemManager<" + typeof(T).Name + ">");
		/// <summary>
		/// Instance log source; MakePersistent replaces it with one scoped to the chosen directory.
		/// </summary>
		public OzLogSource logSource = LogSourceItemManager;

		public ConcurrentDictionary<string, T> Items
		{
			get;
			set;
		}

		public bool LogListChanges = false;

		private bool _persistent = false;
		private string _dir;
		private string _filePrefix;

		public ItemManager()
		{
			this.Items = new ConcurrentDictionary<string, T>();
		}


		public void MakePersistent(string directoryName, string filePrefix, bool loadValues = true)
		{
			// The directory is relative to the executable's folder and is made to end with a
			// separator so file names can be appended directly.
			this._dir = OzFileManager.ExeDir + directoryName;

			if (!this._dir.EndsWith(OzCommonStrings.FileSep.ToString()))
				this._dir += OzCommonStrings.FileSep;

			this.logSource = LogSourceItemManager.RegisterSubSource(directoryName + OzCommonStrings.FileSep);
			this._filePrefix = filePrefix;

			OzFileManager.CreateDirIfNe(this._dir);
			this._persistent = true;

			if (loadValues)
			{
				this.Load();
			}
		}

		/// <summary>
		/// This loads configuration items from xml files from an adjacent configuration directory
		/// </summary>
		public void Load()
		{
			if (!this._persistent)
			{
				OzLogger.Log(logSource, LogLevel.ERROR, ("Cannot load items. Call MakePersistent first."));
				return;
			}

			OzLogger.Log(logSource, LogLevel.INFO, "Loading items from " + this._dir);
			// Each listed name is joined to _dir to form the path, so ListFiles must return bare
			// names matching prefix + *.
			List<string> l = OzFileManager.ListFiles(this._dir, this._filePrefix + "*");

			foreach (string f in l)
			{
				// A file that fails to load gives null and is skipped; a loaded item whose ID is
				// already present is renamed in memory by AddItem, but its file keeps the old name
				// because saving is off.
				T t = this.LoadItem(_dir + f);
				if (t != null)
					this.AddItem(t, false);
			}
		}

		/// <summary>
		/// Any read or deserialization error is logged and yields default(T), which Load treats as
		/// no item.
		/// </summary>
		public virtual T LoadItem(string path)
		{
			try
			{
				if (System.IO.File.Exists(path))
				{
					using (System.IO.FileStream reader = System.IO.File.OpenRead(path))
					{
						System.Runtime.Serialization.DataContractSerializer ser = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
						return (T)ser.ReadObject(reader);
					}
				}
				else
				{
					OzLogger.Log(logSource, LogLevel.ERROR, "Could not load object from '" + path + "'. File does not exist.");
					return default(T);
				}
			}
			catch (Exception e)
			{
				OzLogger.Log(logSource, LogLevel.ERROR, "Could not load object from '" + path + "'. " + e.Message);
				return default(T);
			}
		}

		/// <summary>
		/// Serializes an item and saves it to a xml file
		/// </summary>
		/// <param name="item">Item to save</param>
		/// <param name="filenamewithpath">For instance: C:\\deploy\\tomcat\\configuration\\orders_10240</param>
		/// <returns></returns>
		public virtual bool SaveItem(T item, string filenamewithpath)
		{
			try
			{
				// File.Create replaces an existing file, so saving the same ID overwrites its
				// previous contents.
				using (System.IO.FileStream writer = System.IO.File.Create(filenamewithpath))
				{
					System.Runtime.Serialization.DataContractSerializer ser = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
					ser.WriteObject(writer, item);
					return true;
				}
			}
			catch (Exception e)
			{
				OzLogger.Log(logSource, LogLevel.ERROR, "Could not save item '" + filenamewithpath + "'." + e.Message);
				return false;
			}
		}

		private bool SaveItem(T item)
		{
			// The file name is prefix plus ID with no extension, the same name Remove deletes.
			return this.SaveItem(item, this._dir + this._filePrefix + item.ID);
		}

		public void AddRange(List<T> items)
		{
			// Goes through TryAdd, so each item is saved when persistent, and individual failures
			// are not reported.
			foreach (T i in items)
				this.TryAdd(i);
		}

		public T ItemAt(int index)
		{
			// ElementAt walks the dictionary's enumeration, so position follows that order, not
			// insertion order, and the cost grows with index.
			return this.Items.ElementAt(index).Value;
		}


		public void Add(T item)
		{
			this.AddItem(item, true);
		}

		public void Add(List<T> items)
		{
			foreach (T item in items)
				this.AddItem(item, true);
		}

		public bool TryAdd(T item)
		{
			return this.AddItem(item, true);
		}

		/// <summary>
		/// Appends .1, .2 and so on until the ID is free: with a and a.1 taken, a gives a.2.
		/// </summary>
		public string GetNewID(string itemid)
		{
			int number = 1;
			String candidateId = itemid + "." + number;
			while (this.Items.ContainsKey(candidateId))
			{
				number++;
				candidateId = itemid + "." + number;
			}

			return candidateId;
		}

		public bool AddItem(T item, bool saveAsPersistentItem)
		{

			// A null item returns false without logging.
			if (item != null)
			{
				if (this.Items.ContainsKey(item.ID))
				{
					string itemID = item.ID;
					// The caller's object is changed in place, so it carries the new ID
					// afterwards.
					item.ID = this.GetNewID(item.ID);

					OzLogger.Log(logSource, LogLevel.WARNING, "While adding item to " + this.GetType().Name + ", we found that item ID '" + itemID + "' is already used. The ID of the item is changed to '" + item.ID + "'");
				}

				if (this.LogListChanges)
					OzLogger.Log(logSource, LogLevel.INFO, "Adding item '" + item.ID + "' <" + item.GetType().Name + ">");

				// TryAdd returns false if the ID is present at this moment, for example inserted
				// by another thread after the check above.
				if (!this.Items.TryAdd(item.ID, item))
				{
					OzLogger.Log(logSource, LogLevel.WARNING, "Could not add item '" + item.ID + "'");
					return false;
				}
				else
				{
					if (this._persistent)
					{
						// The save result is not checked; the event still fires and true is
						// returned.
						if (saveAsPersistentItem)
							this.SaveItem(item);
					}

					if (OnItemAdded != null)
					{
						try
						{
							this.OnItemAdded(this, new ItemEventArgs(item));
						}
						catch (Exception e)
						{
							OzLogger.Log(logSource, LogLevel.ERROR, "Cannot execute event OnItemAdded for item '" + item.ID + "'. " + e.Message);
						}
					}

					return true;
				}
			}
			else
				return false;
		}



		/// <summary>
		/// Looks up by name after adding, so the item's ID must equal name; if name already exists,
		/// that entry is returned and item is not added.
		/// </summary>
		public T AddOrFindItem(string name, T item)
		{
			if (!this.Items.ContainsKey(name))
				this.TryAdd(item);

			return this.Items[name];
		}

		public bool FindItem(string name, out T item)
		{
			if (this.Items.ContainsKey(name))
			{
				item = this.Items[name];
				return true;
			}

			item = default(T);
			return false;
		}

		public int Count
		{
			get
			{
				return this.Items.Count;
			}
		}

		/// <summary>
		/// The item leaves memory before its file is deleted; the return value reflects the file
		/// deletion, and OnItemDeleted fires either way.
		/// </summary>
		public bool Remove(string id)
		{
			if (!this.Items.ContainsKey(id))
			{
				OzLogger.Log(logSource, LogLevel.WARNING, "Could not delete item '" + id + "', because it is not in the item list.");
				return false;
			}

			T item;
			if (!this.Items.TryRemove(id, out item))
			{
				OzLogger.Log(logSource, LogLevel.WARNING, "Could not delete item '" + id + "'.");
				return false;
			}

			bool success = true;

			if (this._persistent)
			{
				string fn = this._dir + this._filePrefix + id;
				success = OzFileManager.DeleteFile(fn);
			}

			if (OnItemDeleted != null)
			{
				try
				{
					this.OnItemDeleted(this, new ItemEventArgs(item));
				}
				catch (Exception e)
				{
					OzLogger.Log(logSource, LogLevel.ERROR, "Cannot execute event OnItemDeleted for item '" + item.ID + "'. " + e.Message);
				}
			}

			return success;
		}

		public bool Remove(T item)
		{
			return this.Remove(item.ID);
		}

		public bool DeleteItems(List<T> items)
		{
			// All stops at the first false, so items after a failed removal are left in place.
			return items.All(this.Remove);
		}

		private void CallOnItemUpdated(T item)
		{
			if (OnItemUpdated != null)
			{
				try
				{
					this.OnItemUpdated(this, new ItemEventArgs(item));
				}
				catch (Exception e)
				{
					OzLogger.Log(logSource, LogLevel.ERROR, "Cannot execute event OnItemUpdated for item '" + item.ID + "'. " + e.Message);
				}
			}
		}

		/// <summary>
		/// Only replaces an existing ID; an unknown ID returns false and nothing is inserted. When
		/// persistent, the event fires whatever the save result, and that result is returned.
		/// </summary>
		public bool UpdateItem(T item)
		{
			if (this.Items.ContainsKey(item.ID))
			{
				this.Items[item.ID] = item;

				if (this._persistent)
				{
					bool saved = this.SaveItem(item);
					this.CallOnItemUpdated(item);
					return saved;
				}
				else
				{
					this.CallOnItemUpdated(item);
					return true;
				}
			}

			return false;
		}

		public event EventHandler<ItemEventArgs> OnItemAdded;
		public event EventHandler<ItemEventArgs> OnItemDeleted;
		public event EventHandler<ItemEventArgs> OnItemUpdated;

		public void Clear()
		{
			// Only the in-memory entries go; files remain and no OnItemDeleted events are raised.
			this.Items.Clear();
		}

		#region ICollection<T> Members

		IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
		{
			return Items.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return Items.Values.GetEnumerator();
		}

		public bool Contains(T item)
		{
			// Membership is by ID alone, not by object equality.
			return this.Items.ContainsKey(item.ID);
		}

		public List<T> GetRange(int start, int count)
		{
			List<T> result = new List<T>();
			int i = 0;

			// Values are copied to a list once, so the indexing below works on a fixed snapshot.
			List<T> allItems = this.Items.Select<KeyValuePair<string, T>, T>(delegate(KeyValuePair<string, T> pair)
			{
				return pair.Value;
			}).ToList();

			foreach (T item in allItems)
			{
				// Collects positions start to start + count - 1: start 2 and count 3 give
				// positions 2, 3 and 4, and the loop stops just after passing that range.
				if (i >= start && i < start + count)
					result.Add(allItems[i]);

				i++;
				if (i > start + count)
					return result;
			}

			return result;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			if (array == null)
				throw new ArgumentNullException("array");

			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException("arrayIndex");

			// Throws when the items do not fit from arrayIndex onward: Count 4, array length 10
			// and index 7 leave 3 slots and throw.
			if (this.Count > array.Length - arrayIndex)
				throw new System.ArgumentException();

			this.Items.Values.CopyTo(array, arrayIndex);
		}

		public bool IsReadOnly
		{
			get
			{
				// Reports the flag of the Values collection, not whether this manager accepts
				// adds.
				return this.Items.Values.IsReadOnly;
			}
		}


		public T this[int index]
		{
			get
			{
				return this.ItemAt(index);
			}
		}


		#endregion
	}

	/// <summary>
	/// Adds no members and behaves as ItemManager for its item type.
	/// </summary>
	public class OzConfigurationManager<TItem> : ItemManager<TItem> where TItem : IManagedItem
	{
	}
}
