using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes its Image once, to draw the eye to it
/// </summary>
public class FlashImage : MonoBehaviour {

	public Color flashColor = new Color (1f, 0.4f, 0.4f, 1f);

	/// <summary>
	/// Duration of the flash there and back
	/// </summary>
	public float flashTime = 0.3f;

	public void FlashOnce () {
		StopCoroutine ("FlashCoroutine");
		StartCoroutine ("FlashCoroutine");
	}

	IEnumerator FlashCoroutine () {
		Image image = GetComponent<Image> ();
		Color normal = new Color (1f, 1f, 1f, 1f);
		float startedLerpingTime = Time.time;
		float percentageComplete = 0f;
		while (percentageComplete < 1f) {
			percentageComplete = (Time.time - startedLerpingTime) / flashTime;
			// There and back: full flash color at the half-way point.
			image.color = Color.Lerp (normal, flashColor, 1f - System.Math.Abs (2f * percentageComplete - 1f));
			yield return null;
		}
		image.color = normal;
	}
}
