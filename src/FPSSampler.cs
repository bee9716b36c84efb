using UnityEngine;
using App;

/// <summary>
/// Samples the frame rate; when a sample is below the minimum it turns itself off and raises
/// "LowFPS" (the listener turns it on again when it wants another sample)
/// </summary>
public class FPSSampler : MonoBehaviour {

	/// <summary>
	/// Length of one sample in seconds
	/// </summary>
	[SerializeField]
	private float sampleTime = 2f;

	[SerializeField]
	private float minFps = 30f;

	private float elapsed;

	private int frames;

	private void OnEnable () {
		elapsed = 0f;
		frames = 0;
	}

	private void Update () {
		elapsed += Time.deltaTime;
		frames++;
		if (elapsed >= sampleTime) {
			float fps = frames / elapsed;
			elapsed = 0f;
			frames = 0;
			if (fps < minFps) {
				Debug.Log ("LowFPS: " + Mathf.RoundToInt (fps) + " frames a second");
				enabled = false;
				EventManager.TriggerEvent ("LowFPS");
			}
		}
	}
}
