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

	/// <summary>
	/// Perfect cuts in a row when this slice was cut, 0 after a plain cut
	/// </summary>
	public int perfectCutCount;

	public void SetPerfectCut (int count) {
		perfectCutCount = count;
		perfectMark.SetActive (count > 0);
	}
}
