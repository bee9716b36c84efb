using System.Collections;
using UnityEngine;

namespace App {
	/// <summary>
	/// Blinks the object's renderer until stopped
	/// </summary>
	public class Flash : MonoBehaviour {

		/// <summary>
		/// Time between turning the renderer off and on
		/// </summary>
		public float interval = 0.2f;

		public void StartFlash () {
			StopCoroutine ("FlashCoroutine");
			StartCoroutine ("FlashCoroutine");
		}

		public void StopFlash () {
			StopCoroutine ("FlashCoroutine");
			GetComponent<MeshRenderer> ().enabled = true;
		}

		IEnumerator FlashCoroutine () {
			MeshRenderer meshRenderer = GetComponent<MeshRenderer> ();
			while (true) {
				meshRenderer.enabled = !meshRenderer.enabled;
				yield return new WaitForSeconds (interval);
			}
		}
	}
}
