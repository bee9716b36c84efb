using System;
using UnityEngine;

namespace App {
	/// <summary>
	/// The blade objects, one a skin; only the player's active skin is shown
	/// </summary>
	public class Knife : MonoBehaviour {

		/// <summary>
		/// Self-instance
		/// </summary>
		public static Knife instance;

		/// <summary>
		/// Blade objects by skin id: the first is skin "1"
		/// </summary>
		public GameObject[] knifes;

		private void Awake () {
			instance = this;
		}

		/// <summary>
		/// Shows the blade of the active skin and hides the others
		/// </summary>
		public void SetActivePlayerKnife () {
			int activeIndex = Convert.ToInt32 (GameManager.instance.activeKnife) - 1;
			for (int i = 0; i < knifes.Length; i++) {
				knifes [i].SetActive (i == activeIndex);
			}
		}
	}
}
