using UnityEngine;

/// <summary>
/// A slice cut off the candy bar; a slice of a perfect streak shows its perfect mark
/// </summary>
public class CutSliceControl : MonoBehaviour {

	/// <summary>
	/// Shown on slices from perfect cuts
	/// </summary>
	[SerializeField]
	private GameObject perfectMark;

	public void SetPerfectCut (int count) {
		perfectMark.SetActive (count > 0);
	}
}
