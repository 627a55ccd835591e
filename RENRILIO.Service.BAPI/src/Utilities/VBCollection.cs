/*
 * Exposes a Dictionary through the VBA Collection interface, so COM-style code can add, look up
 * and remove items by key. Enumeration yields only the stored values, not the keys.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using VBA;


namespace RENRILIO.Service.BAPI.Utilities
{
	public class VBCollection : VBA.Collection, VBA._Collection, System.Collections.IEnumerable
	{
		private Dictionary<Object,Object> _items = new Dictionary<Object, Object>();

		#region _Collection Members

		/// <summary>
		/// Key becomes the dictionary key. A duplicate key throws ArgumentException, and a missing
		/// or null key cannot be stored.
		/// </summary>
		public void Add(ref object Item, [Optional]ref object Key, 
			[Optional]ref object Before, [Optional]ref object After)
		{
			_items.Add(Key, Item);
		}

		public int Count()
		{
			return _items.Count;
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _items.Values.GetEnumerator();
		}

		/// <summary>
		/// Looks up by key only; an unknown key throws KeyNotFoundException.
		/// </summary>
		public object Item(ref object Index)
		{
			return _items[Index];
		}

		/// <summary>
		/// Removing an absent key does nothing and raises no error.
		/// </summary>
		public void Remove(ref object Index)
		{
			_items.Remove(Index);
		}

		#endregion

	}
}
