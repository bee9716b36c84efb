using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the main camera along x, and with it the blade pendulum that rides on it. The speed
/// rises with the score.
/// </summary>
public class CameraMovement : MonoBehaviour {

	/// <summary>
	/// Speed at score 0, in units a second
	/// </summary>
	[SerializeField]
	private float baseSpeed = 3.5f;

	/// <summary>
	/// Speed added for each point of score
	/// </summary>
	[SerializeField]
	private float speedPerScore = 0.02f;

	[SerializeField]
	private float maxSpeed = 5f;

	private float speed;

	private bool moving = true;

	private void Awake () {
		speed = baseSpeed;
	}

	private void Update () {
		if (moving) {
			transform.position = new Vector3 (transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
		}
	}

	public void StopCamera () {
		moving = false;
	}

	public void ResumeCamera () {
		moving = true;
	}

	/// <summary>
	/// Sets the speed for the given score
	/// </summary>
	public void SetSpeed (int score) {
		speed = Mathf.Min (baseSpeed + score * speedPerScore, maxSpeed);
	}

	/// <summary>
	/// Moves back by a distance over 1 s, the length of the automatic rewind
	/// </summary>
	public void RewindMoveCamera (float distance) {
		StartCoroutine (RewindMoveCoroutine (distance));
	}

	/// <summary>
	/// Moves back by a distance at once
	/// </summary>
	public void RewindCamera (float distance) {
		transform.position = new Vector3 (transform.position.x - distance, transform.position.y, transform.position.z);
	}

	IEnumerator RewindMoveCoroutine (float distance) {
		float startedLerpingTime = Time.time;
		float percentageComplete = 0f;
		Vector3 startPos = transform.position;
		Vector3 endPos = new Vector3 (startPos.x - distance, startPos.y, startPos.z);
		while (percentageComplete < 1f) {
			percentageComplete = (Time.time - startedLerpingTime) / 1f;
			transform.position = Vector3.Lerp (startPos, endPos, percentageComplete);
			yield return null;
		}
	}
}
