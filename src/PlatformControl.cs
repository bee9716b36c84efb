using System.Collections;
using UnityEngine;
using App;

/// <summary>
/// Lays the platforms that carry the candy bar and adds one after each cut. Index 4 is the first
/// platform to cut, with its left edge at 20.
/// </summary>
public class PlatformControl : MonoBehaviour {

	/// <summary>
	/// Self-instance
	/// </summary>
	public static PlatformControl instance;

	/// <summary>
	/// The active blade, which holds the list of platforms
	/// </summary>
	public KnifeControl s_kc;

	/// <summary>
	/// Left edge of the next platform to spawn
	/// </summary>
	public float currPlatformXPos;

	/// <summary>
	/// Platforms laid at the start: the 4 before play plus the 23 that ShiftPlatforms moves, so that
	/// the first of those 23 is the platform being cut
	/// </summary>
	[SerializeField]
	private int initialPlatformCount = 27;

	[SerializeField]
	private float platformWidth = 10f;

	/// <summary>
	/// Index of the platform whose cut ends the level, -1 in endless mode
	/// </summary>
	private int finishPlatformIndex = -1;

	private void Awake () {
		instance = this;
	}

	private void Start () {
		s_kc = PlaySceneManager.instance.s_kc;
		// The cut that reaches the needed score is made on platform index score + 3.
		if (GameManager.instance.gameMode == 1) {
			finishPlatformIndex = GameManager.instance.GetNeededScoreForLevel (GameManager.instance.level + 1) + 3;
		}
		PlaySceneManager.instance.finishLine.SetActive (GameManager.instance.gameMode == 1);

		currPlatformXPos = 20f - 4 * platformWidth;
		for (int i = 0; i < initialPlatformCount; i++) {
			SpawnNewPlatform ();
			currPlatformXPos += platformWidth;
		}
		StartCoroutine ("InitialPlatformsDone");
	}

	/// <summary>
	/// Waits a frame, so that the blade listens, then tells it that the platforms are laid
	/// </summary>
	IEnumerator InitialPlatformsDone () {
		yield return null;
		EventManager.TriggerEvent ("InitialPlatformsDone");
	}

	/// <summary>
	/// Adds a platform with its left edge at <see cref="currPlatformXPos"/>
	/// </summary>
	public void SpawnNewPlatform () {
		GameObject platform = Instantiate (PlaySceneManager.instance.currentPlatformToSpawn);
		platform.name = "Platform" + s_kc.platforms.Count;
		platform.transform.position = new Vector3 (currPlatformXPos + platform.transform.localScale.x / 2f, platform.transform.position.y, platform.transform.position.z);
		if (s_kc.platforms.Count == finishPlatformIndex) {
			PlaySceneManager.instance.finishPlatformName = platform.name;
			GameObject finishLine = PlaySceneManager.instance.finishLine;
			finishLine.transform.position = new Vector3 (platform.transform.position.x + 25f + platform.transform.localScale.x / 2f, finishLine.transform.position.y, finishLine.transform.position.z);
		}
		s_kc.platforms.Add (platform);
	}

	/// <summary>
	/// Drops the platforms one after another, with their cut slices, over 1.5 s
	/// </summary>
	public void TearDownPlatforms () {
		StartCoroutine ("TearDownCoroutine");
	}

	IEnumerator TearDownCoroutine () {
		float delay = 1.5f / s_kc.platforms.Count;
		foreach (GameObject platform in s_kc.platforms.ToArray ()) {
			platform.AddComponent<Rigidbody> ();
			GameObject slice = platform.GetComponent<Base> ().linkedCutSlice;
			if (slice) {
				slice.AddComponent<Rigidbody> ();
			}
			yield return new WaitForSeconds (delay);
		}
	}
}
