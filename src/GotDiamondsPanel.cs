using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the diamonds just got, for a moment
/// </summary>
public class GotDiamondsPanel : MonoBehaviour {

	[SerializeField]
	private Text text;

	[SerializeField]
	private float showTime = 1.5f;

	/// <summary>
	/// Shows the panel with the given text, then hides it
	/// </summary>
	public void Show (string value) {
		text.text = value;
		gameObject.SetActive (true);
		CancelInvoke ("Hide");
		Invoke ("Hide", showTime);
	}

	private void Hide () {
		gameObject.SetActive (false);
	}
}
