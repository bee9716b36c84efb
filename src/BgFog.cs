using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fog over the background, faded out when the frame rate is low
/// </summary>
public class BgFog : MonoBehaviour {

	[SerializeField]
	private float fadeTime = 1f;

	public void FadeOut () {
		StartCoroutine ("FadeOutCoroutine");
	}

	IEnumerator FadeOutCoroutine () {
		Image image = GetComponent<Image> ();
		Color from = image.color;
		float startedLerpingTime = Time.time;
		float percentageComplete = 0f;
		while (percentageComplete < 1f) {
			percentageComplete = (Time.time - startedLerpingTime) / fadeTime;
			image.color = Color.Lerp (from, new Color (from.r, from.g, from.b, 0f), percentageComplete);
			yield return null;
		}
		gameObject.SetActive (false);
	}
}
