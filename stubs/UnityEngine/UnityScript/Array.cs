// A plain stand-in for the Unity engine: UnityScript's growable array of objects.
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();

		public int length {
			get { return items.Count; }
			set {
				if (value < items.Count) items.RemoveRange(value, items.Count - value);
				while (items.Count < value) items.Add(null);
			}
		}

		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
	}
}
