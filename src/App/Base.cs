using UnityEngine;

namespace App {
	/// <summary>
	/// A platform under the candy bar
	/// </summary>
	public class Base : MonoBehaviour {

		/// <summary>
		/// The slice cut on this platform
		/// </summary>
		public GameObject linkedCutSlice;
	}
}
