// Stand-in for ExitGames' Hashtable (Photon client library, not here): a dictionary whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon {

	public class Hashtable : Dictionary<object, object> {

		public Hashtable() {
		}

		public Hashtable(int capacity) : base(capacity) {
		}

		/// <summary>
		/// Reading a key that is not there gives null instead of throwing.
		/// </summary>
		public new object this[object key] {
			get {
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}
}
