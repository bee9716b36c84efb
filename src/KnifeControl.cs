/*
 * Runs the knife's cutting loop. Update lets a tap or Space speed the knife up once per cut.
 * OnTriggerEnter measures where the knife met a platform, judges the cut as failed, plain or
 * perfect, and spawns the cut slice. previousCutPos and widthLeft hold the start and width of the
 * current target. A successful cut advances previousCutPos by the slice length and calls
 * SetNextTarget, which moves to the next platform, scores, unlocks knives, updates missions and
 * places the diamond pickup. Once SetNextTarget sets endLevel, the next cut runs EndLevelLogic
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.NiceVibrations;

public class KnifeControl : MonoBehaviour {
	[System.NonSerialized]
	public List<GameObject> slices = new List<GameObject>();
	/// <summary>
	/// Platforms in spawn order, indexed by currPlatformIdx; the first four entries are not
	/// gameplay targets.
	/// </summary>
	public List<GameObject> platforms = new List<GameObject>();

	[SerializeField]
	private GameObject sliceObj270;
	[SerializeField]
	private GameObject sliceObj90;
	[SerializeField]
	private GameObject slice;
	[SerializeField]
	private GameObject wallForSlice;

	/// <summary>
	/// Start x of the current target; the target ends at previousCutPos + widthLeft.
	/// </summary>
	public float previousCutPos;
	public GameObject currentPlatform;
	public int currPlatformIdx;
	[SerializeField]
	private float knifeSpeedUpMult;
	/// <summary>
	/// Set by the first tap of a cut so that later taps cannot speed the knife again; cleared when
	/// the cut lands.
	/// </summary>
	public bool addedSpeed;

	/// <summary>
	/// A cut registers only while this is set; it is cleared on contact and set again once the
	/// knife passes the target's end, so one pass cannot cut twice.
	/// </summary>
	public bool cutting;
	/// <summary>
	/// Current target width, capped at 10 and kept at 1.5 or more after a plain cut.
	/// </summary>
	public float widthLeft;
	public float cutLength;
	public bool sliceFlipped;
	public bool allowInput;

	public int score, maxScore;

	private int missionGameScoreCount;
	private int missionSizeUpCount;
	private int missionPerfectCount;

	[SerializeField]
	private float percAllowErr;
	private GameObject playSceneManager;
	private PlaySceneManager s_psm;
	[System.NonSerialized]
	public ShiftPlatforms s_sp;
	public GameObject tempSliceInstance;

	private CameraMovement cameraMovement;

	private bool tutorialShown;
	private bool inTutorial;
	private int trailPerfectCount;
	public float previousCutLength;
	public float mistakeLength;
	public float moveWallBy;

	/// <summary>
	/// Counts perfect cuts in a row for the record and knife unlocks with no cap, unlike
	/// s_psm.perfectCutCount, which stops at 5.
	/// </summary>
	private int perfectCounter;
	private int gamePointsToAdd;

	/// <summary>
	/// endLevel marks that the next cut finishes the level, levelEnded blocks further cuts, and
	/// endLevelLogicCalled keeps the reward from being given twice.
	/// </summary>
	public bool endLevel;
	public bool levelEnded;
	public bool endLevelLogicCalled;

	private void Awake() {
		playSceneManager = GameObject.FindGameObjectWithTag("PlaySceneManager");
		s_psm = playSceneManager.GetComponent<PlaySceneManager>();
		s_sp = playSceneManager.GetComponent<ShiftPlatforms>();
		cameraMovement = Camera.main.GetComponent<CameraMovement>();
	}

	void Start() {
		currPlatformIdx = 4; //5th platform; aka first gameplay platform
		// The collider stays off for 0.4 s and input for 1.5 s, so nothing registers while the
		// scene starts.
		GetComponent<BoxCollider>().enabled = false;
		Invoke("EnableCollider", 0.4f);
		previousCutPos = 20f;
		widthLeft = 10f;
		allowInput = false;
		cutting = true;
		missionGameScoreCount = 0;
		missionSizeUpCount = 0;
		missionPerfectCount = 0;
		Invoke("SetAllowInput", 1.5f);
		if (GameManager.instance.gameMode == 1) {
			s_psm.SetLevelBar(GameManager.instance.level, s_psm.currScore);
		} else {
			s_psm.HideLevelBar();
		}
		Debug.Log("sliceFlipped: " + sliceFlipped);
		// Once the first platforms exist, places the diamond pickup by the same rule as the end of
		// SetNextTarget: every 2nd platform while triple diamonds is available, otherwise every
		// 7th.
		App.EventManager.StartListening("InitialPlatformsDone", () => {
			var diamondPlacementMultiplier = GameManager.instance.TripleDiamondsEndTimeAvailable() ? 2 : 7;
			var platformCounter = 0;
			foreach (var platform in platforms) {
				platformCounter++;
				if (platformCounter > 4 && PlaySceneManager.instance.lastDiamondPickupPlace < platformCounter && (platformCounter - 4) % diamondPlacementMultiplier == 0 && platformCounter - 4 != 0 && !PlaySceneManager.instance.diamondPickup.activeInHierarchy) {
					Debug.Log("DIAMOND");
					Debug.Log("currPlatform.name: " + platform.name);
					Debug.Log("currPlatformXPos: " + platform.transform.position.x);
					Debug.Log("platformCount: " + platformCounter);
					PlaySceneManager.instance.diamondPickup.SetActive(true);
					PlaySceneManager.instance.diamondPickup.transform.position = new Vector3(platform.transform.position.x + widthLeft / 2f, 15.61f, -0.5f);
					PlaySceneManager.instance.diamondPlatformName = platform.name;
					PlaySceneManager.instance.lastDiamondPickupPlace = platformCounter;
				}
			}
		});
	}

	void SetAllowInput() {
		allowInput = true;
	}

	void EnableCollider() {
		GetComponent<BoxCollider>().enabled = true;
	}

	void Update() {
		// Picks the first gameplay platform as soon as the list is filled; it must then hold at
		// least five entries.
		if (!currentPlatform && platforms.Count > 0) {
			currentPlatform = platforms[currPlatformIdx];
			s_sp.SetNextMaxCutLinePos();
		}

		if (allowInput) {
			// On levels 1 and 2, taps count only after the tutorial has appeared; the first tap
			// after that closes it and resumes the camera and knife.
			if (GameManager.instance.level > 2 || tutorialShown) {
				if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space)) {
					if (!addedSpeed && !AppHelper.IsPointerOverUIObject()) {
						if (inTutorial) {
							inTutorial = false;
							Debug.Log("Exit tutorial");
							cameraMovement.ResumeCamera();
							transform.parent.GetComponent<TrailSinMovement>().allowMovement = true;
							s_psm.CloseTutorialPanel();
						}
						s_psm.PlayAudio(s_psm.sliceSfx);
						// Speeds up the knife's sine movement; OnTriggerEnter sets the frequency
						// back to 0.85 on contact.
						transform.parent.GetComponent<TrailSinMovement>().frequency *= knifeSpeedUpMult;
						addedSpeed = true;
						cutting = true;
						if (GameManager.instance.vibrationOn && transform.parent.GetComponent<TrailSinMovement>().knifegreen) {
							MMVibrationManager.Haptic(HapticTypes.LightImpact, false);
						}
					}
				}
			}
		}

		if (!cutting) {
			// Re-arms cutting once the knife is past the target's end, e.g. beyond 30 for a target
			// starting at 20 with width 10.
			if (transform.position.x - (previousCutPos + widthLeft) > 0) {
				cutting = true;
			}
		}

		// The tutorial appears once, on the first gameplay platform of levels 1 and 2, when the
		// camera reaches x 59; camera and knife wait for a tap.
		if (!tutorialShown && currPlatformIdx == 4 && GameManager.instance.level <= 2) {
			if (cameraMovement.transform.position.x >= 59f) {
				tutorialShown = true;
				inTutorial = true;
				Debug.Log("Show tutorial");
				cameraMovement.StopCamera();
				transform.parent.GetComponent<TrailSinMovement>().allowMovement = false;
				s_psm.ShowTutorialPanel();
			}
		}
	}

	/// <summary>
	/// A cut is perfect when it stops short of the target's end by more than 0 and at most 1.3,
	/// e.g. with the end at 30, a cut at 29.5 gives 0.5 (perfect) and one at 28.5 gives 1.5 (not).
	/// </summary>
	bool WithinErrorRange(float _maxCutLineXPos, float _cutPos) {
		float diffBetweenCenteredMaxCutLineAndCut = _maxCutLineXPos - _cutPos;
		if (diffBetweenCenteredMaxCutLineAndCut > 0 && diffBetweenCenteredMaxCutLineAndCut <= 1.3f) return true;
		return false;
	}

	void OnTriggerEnter(Collider other) {
		if (!levelEnded && cutting && !s_psm.inRewind && other.CompareTag("CANDY!!!")) {
			cutting = false;
			transform.parent.GetComponent<TrailSinMovement>().frequency = 0.85f;
			addedSpeed = false;
			// Distance from the target's start to the knife, e.g. 29.5 - 20 = 9.5.
			cutLength = transform.position.x - previousCutPos;

			bool perfectCut = WithinErrorRange(previousCutPos + widthLeft, transform.position.x);

			transform.parent.GetComponent<TrailSinMovement>().UpdateColorIndicators();

			//failed attempt
			if (!endLevel && cutLength > widthLeft) {
				mistakeLength = cutLength - widthLeft;

				InstantiateTempSlice(previousCutPos, transform.position.x, cutLength, s_psm.perfectCutCount, platforms[currPlatformIdx]);
				// The wall moves by the full cut plus 0.5, so it stands beyond the failed slice.
				moveWallBy = cutLength + 0.5f;
				s_psm.currentWallForSlice.transform.position = new Vector3(s_psm.currentWallForSlice.transform.position.x + moveWallBy, s_psm.currentWallForSlice.transform.position.y, s_psm.currentWallForSlice.transform.position.z);
				perfectCounter = 0;
				s_psm.perfectCutCount = 0;
				s_psm.youMissedTheLine.SetActive(true);
				s_psm.cutLine.SetActive(false);
				s_psm.cutLineMax.GetComponent<App.Flash>().StartFlash();
				// Levels 1 and 2 always rewind; later levels offer an ad-based rewind while
				// rewindCount is below 1 and an ad is ready, and skip it otherwise.
				if (GameManager.instance.level <= 2) {
					s_psm.AutoRewind();
				} else if (s_psm.rewindCount < 1 && GameManager.instance.GetComponent<App.AdsManager>().IsRewardedAdAvailable()) {
					s_psm.ShowRewind();
				} else {
					s_psm.SkipRewind();
				}
				return;
			}

			if (!perfectCut) {
				// Points are the share of the target that was cut, floored, e.g. 7 of 10 gives 70;
				// a score of 80 or more shows the good text.
				gamePointsToAdd = Mathf.FloorToInt(cutLength / widthLeft * 100);
				if (gamePointsToAdd >= 80) {
					s_psm.ShowGoodText();
				}

				// A very short cut still leaves a target 1.5 wide; ShiftAllPlatforms gets the old
				// and new widths.
				cutLength = cutLength < 1.5f ? 1.5f : cutLength;
				s_sp.ShiftAllPlatforms(widthLeft, cutLength);

				s_psm.PlayAudio(s_psm.decresePlatform);

				s_psm.perfectCutCount = 0;
				perfectCounter = 0;
				trailPerfectCount = 0;

				widthLeft = cutLength;

				if (GameManager.instance.PerfectTargetMissionAvailable() && GameManager.instance.missionPerfectCompleted == 0) {
					missionPerfectCount = 0;
				}

				// A plain cut ends the perfect streak, so all streak trails are hidden.
				transform.parent.Find("Trails/1").gameObject.SetActive(false);
				transform.parent.Find("Trails/2").gameObject.SetActive(false);
				transform.parent.Find("Trails/3").gameObject.SetActive(false);
				transform.parent.Find("Trails/4").gameObject.SetActive(false);

			} else {
				gamePointsToAdd = 100;
				s_psm.perfectCutCount++;

				perfectCounter++;
				trailPerfectCount++;
				// Trails step up with the streak: trail 1 at 2 perfects, 2 at 3, 3 at 4 and 4 at
				// 5, and trail 4 stays on for longer streaks.
				if (trailPerfectCount == 2) {
					transform.parent.Find("Trails/1").gameObject.SetActive(true);
				}
				if (trailPerfectCount == 3) {
					transform.parent.Find("Trails/1").gameObject.SetActive(false);
					transform.parent.Find("Trails/2").gameObject.SetActive(true);
				}
				if (trailPerfectCount == 4) {
					transform.parent.Find("Trails/1").gameObject.SetActive(false);
					transform.parent.Find("Trails/2").gameObject.SetActive(false);
					transform.parent.Find("Trails/3").gameObject.SetActive(true);
				}
				if (trailPerfectCount == 5) {
					transform.parent.Find("Trails/1").gameObject.SetActive(false);
					transform.parent.Find("Trails/2").gameObject.SetActive(false);
					transform.parent.Find("Trails/3").gameObject.SetActive(false);
					transform.parent.Find("Trails/4").gameObject.SetActive(true);
				}

				if (perfectCounter > GameManager.instance.bestPerfectsInARow) {
					GameManager.instance.SetBestPerfectsInARow(perfectCounter);
				}

				// Reaching exactly 10 or 25 in a row unlocks knives "6" and "14", the targets
				// their shop entries measure against.
				if (perfectCounter == 10) {
					GameManager.instance.AddKnife("6");
				}

				if (perfectCounter == 25) {
					GameManager.instance.AddKnife("14");
				}

				// The cap keeps the perfectSfx index below in 0 to 4, and it means every perfect
				// cut after the fifth in a row also triggers a size-up.
				if (s_psm.perfectCutCount > 5) {
					s_psm.perfectCutCount = 5;
				}

				if (GameManager.instance.PerfectTargetMissionAvailable() && GameManager.instance.missionPerfectCompleted == 0) {
					missionPerfectCount++;
					if (missionPerfectCount >= GameManager.instance.missionPerfectTarget) {
						missionPerfectCount = 0;
						PlaySceneManager.instance.SetMissionText("Hit " + GameManager.instance.missionPerfectTarget + " perfect targets. Mission completed!");
						GameManager.instance.SetPerfectTargetMissionCompleted();
					}
				}

				s_psm.ShowPerfectText();
				s_psm.PlayAudio(s_psm.perfectSfx[s_psm.perfectCutCount - 1]);
				if (s_psm.perfectCutCount == 5) {
					float _currWidthLeft = widthLeft;
					// Grows the width by 7% up to 10, e.g. 9 becomes 9.63; at 10 already the shift
					// changes nothing and no size-up is counted.
					widthLeft = widthLeft + (widthLeft * 0.07f);
					widthLeft = widthLeft > 10f ? 10f : widthLeft;
					s_sp.ShiftAllPlatforms(_currWidthLeft, widthLeft);

					if (_currWidthLeft < 10f) {
						s_psm.PlayAudio(s_psm.increasePlatform);
						s_psm.ShowSizeUpText();
						if (GameManager.instance.SizeUpMissionAvailable()) {
							missionSizeUpCount++;
							if (missionSizeUpCount >= GameManager.instance.missionSizeUpTarget && GameManager.instance.missionSizeUpCompleted == 0) {
								missionSizeUpCount = 0;
								PlaySceneManager.instance.SetMissionText("Get " + GameManager.instance.missionSizeUpTarget + " size ups. Mission completed!");
								GameManager.instance.SetSizeUpMissionCompleted();
							}
						}

						GameManager.instance.IncreaseSizeUpCounter();
						// Only the exact counts 300 and 600 unlock knives "12" and "18".
						if (GameManager.instance.sizeUpCount == 300) {
							GameManager.instance.AddKnife("12");
						} else if (GameManager.instance.sizeUpCount == 600) {
							GameManager.instance.AddKnife("18");
						}
					}
				}
				// After a perfect cut the slice covers the whole width, which may have grown,
				// rather than the measured length.
				cutLength = widthLeft;
			}
			s_psm.ShowPointsText(gamePointsToAdd.ToString());
			InstantiateSlice(previousCutPos, transform.position.x, cutLength, s_psm.perfectCutCount, platforms[currPlatformIdx]);
			// The wall advances by the slice length, so it stands at the slice's end.
			s_psm.currentWallForSlice.transform.position = new Vector3(s_psm.currentWallForSlice.transform.position.x + cutLength, s_psm.currentWallForSlice.transform.position.y, s_psm.currentWallForSlice.transform.position.z);

			if (!endLevel) {
				// The next start is the end of the slice, where the wall now stands: the exact edge
				// after a perfect cut, so rounding does not build up, and at least 1.5 further on
				// otherwise.
				previousCutPos = previousCutPos + cutLength;
				SetNextTarget(perfectCut);
				PlatformControl.instance.SpawnNewPlatform();
				PlatformControl.instance.currPlatformXPos += widthLeft;
				s_sp.ShiftAllPlatforms(widthLeft, widthLeft);
			} else {
				// Final cut: stops the camera, puts the fireworks 10 units behind it, and blocks
				// further cuts before the reward.
				Camera.main.GetComponent<CameraMovement>().StopCamera();
				PlaySceneManager.instance.fireworks.transform.position = new Vector3(Camera.main.transform.position.x - 10f, PlaySceneManager.instance.fireworks.transform.position.y, PlaySceneManager.instance.fireworks.transform.position.z);
				levelEnded = true;
				EndLevelLogic(perfectCut);
			}
		}
	}

	/// <summary>
	/// Gives 10 diamonds once per level, plus a bonus (2 when noads == 1, else 1) for a perfect cut
	/// on a diamond slot; the final cut skips SetNextTarget, so currScore + 1 counts it.
	/// </summary>
	public void EndLevelLogic(bool perfectCut) {
		if (!endLevelLogicCalled) {
			endLevelLogicCalled = true;
			Debug.Log("LEVEL COMPLETE");
			s_psm.fireworks.SetActive(true);
			s_psm.diamonds += 10;
			var diamondPlacementMultiplier = GameManager.instance.TripleDiamondsEndTimeAvailable() ? 2 : 7;
			Debug.Log("perfectCut: " + perfectCut);
			Debug.Log("s_psm.currScore: " + s_psm.currScore);
			if (perfectCut && (s_psm.currScore + 1) % diamondPlacementMultiplier == 0) {
				var diamonds = GameManager.instance.noads == 1 ? 2 : 1;
				s_psm.diamonds += diamonds;
				PlaySceneManager.instance.diamondPickup.SetActive(false);
			}
			s_psm.LevelComplete();
		}
	}

	IEnumerator MoveFinishLine() {
		float startedLerpingTime = Time.time;
		float percentageComplete = 0f;
		Vector3 startPos = s_psm.finishLine.transform.position;
		Vector3 endPos = new Vector3(s_psm.finishLine.transform.position.x + 100, s_psm.finishLine.transform.position.y, s_psm.finishLine.transform.position.z);
		while (percentageComplete < 1f) {
			float timeSinceStarted = Time.time - startedLerpingTime;
			percentageComplete = timeSinceStarted / 0.5f;
			s_psm.finishLine.transform.position = Vector3.Lerp(startPos, endPos, percentageComplete);
			yield return null;
		}
	}

	public void SetNextTarget(bool perfectCut) {
		Debug.Log("SetNextTarget ");
		// Moves to the next platform, which must already exist in the list.
		currPlatformIdx++;
		currentPlatform = platforms[currPlatformIdx];
		s_sp.SetNextMaxCutLinePos();
		s_psm.currScore++;
		s_psm.gameplayScore += gamePointsToAdd;
		// Both thresholds are checked on every call, so AddKnife gets the same id again on later
		// cuts.
		if (s_psm.gameplayScore >= 4800) {
			GameManager.instance.AddKnife("2");
		}
		if (s_psm.gameplayScore >= 9600) {
			GameManager.instance.AddKnife("10");
		}

		// Mission points count only while the mission is open and reset to 0 once it completes.
		if (GameManager.instance.GameScoreCountMissionAvailable() && GameManager.instance.missionGameScoreCompleted == 0) {
			missionGameScoreCount += gamePointsToAdd;
			if (missionGameScoreCount >= GameManager.instance.missionGameScoreTarget) {
				missionGameScoreCount = 0;
				PlaySceneManager.instance.SetMissionText("Collected " + GameManager.instance.missionGameScoreTarget + " points. Mission completed!");
				GameManager.instance.SetGameScoreCountMissionCompleted();
			}
		}
		Camera.main.GetComponent<CameraMovement>().SetSpeed(s_psm.currScore);

		//Set the level progress bar
		if (GameManager.instance.gameMode == 1) {
			s_psm.SetLevelBar(GameManager.instance.level, s_psm.currScore);
		}

		s_psm.UpdateGameplayScore();
		//Spawn diamond pickup
		var diamondPlacementMultiplier = GameManager.instance.TripleDiamondsEndTimeAvailable() ? 2 : 7;
		// lastDiamondPickupPlace is a 1-based list position with four non-gameplay entries before
		// the targets, so subtracting 4 puts it on currScore's scale; once passed, the pickup is
		// hidden.
		if (s_psm.currScore > PlaySceneManager.instance.lastDiamondPickupPlace - 4) {
			PlaySceneManager.instance.diamondPickup.SetActive(false);
		}
		// On a multiple of the spacing, a perfect cut collects the diamond (2 when noads == 1,
		// else 1) and a plain cut just hides it.
		if (perfectCut && s_psm.currScore % diamondPlacementMultiplier == 0) {
			var diamonds = GameManager.instance.noads == 1 ? 2 : 1;
			s_psm.diamonds += diamonds;
			s_psm.IncreaseDiamondsText("+" + diamonds);
			s_psm.GameplayDiamondText("+" + diamonds);
			PlaySceneManager.instance.diamondPickup.SetActive(false);
		} else if (!perfectCut && s_psm.currScore % diamondPlacementMultiplier == 0) {
			PlaySceneManager.instance.diamondPickup.SetActive(false);
		}

		var platformCounter = 0;
		// Places at most one pickup: the first entry after the last placed one whose position past
		// the first four is a multiple of the spacing. With spacing 7 and none placed, the 11th
		// entry is chosen, at its x plus half the width.
		foreach (var platform in platforms) {
			platformCounter++;
			if (platformCounter > 4 && PlaySceneManager.instance.lastDiamondPickupPlace < platformCounter && (platformCounter - 4) % diamondPlacementMultiplier == 0 && platformCounter - 4 != 0 && !PlaySceneManager.instance.diamondPickup.activeInHierarchy) {
				Debug.Log("DIAMOND");
				Debug.Log("currPlatform.name: " + platform.name);
				Debug.Log("currPlatformXPos: " + platform.transform.position.x);
				Debug.Log("platformCount: " + platformCounter);
				PlaySceneManager.instance.diamondPickup.SetActive(true);
				PlaySceneManager.instance.diamondPickup.transform.position = new Vector3(platform.transform.position.x + widthLeft / 2f, 15.61f, -0.5f);
				PlaySceneManager.instance.diamondPlatformName = platform.name;
				PlaySceneManager.instance.lastDiamondPickupPlace = platformCounter;
			}
		}

		// When currPlatformIdx - 3 equals the score needed for the next level, shows the green aim
		// area and sets endLevel, so the next cut ends the level.
		if (GameManager.instance.gameMode == 1 && GameManager.instance.GetNeededScoreForLevel(GameManager.instance.level + 1) == currPlatformIdx - 3) {
			s_psm.fireworks.transform.position = new Vector3(s_sp.maxCutLine.transform.position.x + 22f, 5f, -25);
			s_psm.cutLineMax.transform.Find("AIM_AREA_RED").gameObject.SetActive(false);
			s_psm.cutLineMax.transform.Find("AIM_AREA_GREEN2").gameObject.SetActive(true);
			endLevel = true;
		}
	}

	void InstantiateSlice(float _startPos, float _endPos, float _length, int perfectCutCount, GameObject linkedBase) {
		GameObject sliceInstance;
		// Alternates between the 270 and 90 prefabs on each successful cut.
		if (sliceFlipped) {
			sliceInstance = Instantiate(sliceObj270);
			sliceFlipped = false;
		} else {
			sliceInstance = Instantiate(sliceObj90);
			sliceFlipped = true;
		}
		sliceInstance.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial = s_psm.sliceMaterial;
		slices.Add(sliceInstance);
		// The z scale is the slice length and x is its centre, start + L/2 + 0.03, e.g. start 20
		// and length 9.5 give 24.78.
		sliceInstance.transform.localScale = new Vector3(sliceInstance.transform.localScale.x, sliceInstance.transform.localScale.y, _length);
		sliceInstance.transform.position = new Vector3(_startPos - (_length / 2) + _length + 0.03f, 3.6f, -0.49f);
		sliceInstance.GetComponentInChildren<CutSliceControl>().SetPerfectCut(perfectCutCount);
		// Ties the slice to the platform it was cut from.
		linkedBase.GetComponent<App.Base>().linkedCutSlice = sliceInstance;
	}

	/// <summary>
	/// Makes a failed cut's slice from the plain prefab with the same size and placement, but it is
	/// not added to slices or linked to a platform.
	/// </summary>
	void InstantiateTempSlice(float _startPos, float _endPos, float _length, int perfectCutCount, GameObject linkedBase) {
		tempSliceInstance = Instantiate(slice);
		tempSliceInstance.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial = s_psm.sliceMaterial;
		tempSliceInstance.transform.localScale = new Vector3(tempSliceInstance.transform.localScale.x, tempSliceInstance.transform.localScale.y, _length);
		tempSliceInstance.transform.position = new Vector3(_startPos - (_length / 2) + _length + 0.03f, 3.6f, -0.49f);
	}
}
