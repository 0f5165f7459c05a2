using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Principal;
using Nornevik.Util;
using Nornevik.Util.Time;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
	/// <summary>
	/// Configuration collection typed by element; created elements are also tracked in a list,
	/// which gives their keys, while enumeration yields the collection's own elements as T.
	/// </summary>
	public class ConfigurationElementCollection<T> : ConfigurationElementCollection, System.Collections.Generic.IEnumerable<T> where T : ConfigurationElement, new()
	{
		#region Implementation

		protected override ConfigurationElement CreateNewElement()
		{
			T newElement = new T();
			_elements.Add(newElement);
			return newElement;
		}

		/// <summary>
		/// The element itself serves as its key, so each element counts as distinct and duplicates
		/// are not merged.
		/// </summary>
		protected override object GetElementKey(ConfigurationElement element)
		{
			return _elements.Find(e => e.Equals(element));
		}

		#endregion

		#region IEnumerable

		public new System.Collections.Generic.IEnumerator<T> GetEnumerator()
		{
			for (var i = 0; i < Count; i++)
			{
				yield return (T)BaseGet(i);
			}
		}

		#endregion

		private List<T> _elements = new List<T>();
	}
}
