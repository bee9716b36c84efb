using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App;

/// <summary>
/// The class responsible for many game logic
/// </summary>
public class GameManager : MonoBehaviour {

	/// <summary>
	/// Self-instance, singleton
	/// </summary>
	public static GameManager instance = null;

	/// <summary>
	/// Ad manager
	/// </summary>
	public AdsManager adsManager;

	/// <summary>
	/// Object for invoking in main thread
	/// </summary>
	public DoOnMainThread doOnMainThread;

	/// <summary>
	/// Sound enabled
	/// </summary>
	public bool soundOn;

	/// <summary>
	/// Vibration enabled
	/// </summary>
	public bool vibrationOn;

	/// <summary>
	/// Privacy policy accepted
	/// </summary>
	public bool privacyPolicyAccepted;

	/// <summary>
	/// Last chosen background color
	/// </summary>
	public string lastBgColor;

	/// <summary>
	/// Maximum score in endless mode
	/// </summary>
	public int maxScore;

	/// <summary>
	/// Player's score in campaign gameplay session
	/// </summary>
	public int gameplayScore;

	/// <summary>
	/// Amount of player's diamonds
	/// </summary>
	public int diamonds;

	/// <summary>
	/// No ads state
	/// </summary>
	public int noads;

	/// <summary>
	/// Data regarding max score has been loaded
	/// </summary>
	public bool maxScoreLoaded;

	/// <summary>
	/// Names of the player owned knifes 
	/// </summary>
	public string[] availableKnifes;

	/// <summary>
	/// Knife that is used
	/// </summary>
	public string activeKnife;

	/// <summary>
	/// How many times a game session was played
	/// </summary>
	public int playCount;

	/// <summary>
	/// Is menu loaded
	/// </summary>
	public bool menuLoaded;

	/// <summary>
	/// Count in series of weak games
	/// </summary>
	public int weakGamesCounter;

	/// <summary>
	/// Score-gathering mission completed state
	/// </summary>
	public int missionGameScoreCompleted;

	/// <summary>
	/// Score-gathering mission target
	/// </summary>
	public int missionGameScoreTarget;

	/// <summary>
	/// Size-up mission completed state
	/// </summary>
	public int missionSizeUpCompleted;

	/// <summary>
	/// Size-up mission target
	/// </summary>
	public int missionSizeUpTarget;

	/// <summary>
	/// Perfect-gathering mission completed state
	/// </summary>
	public int missionPerfectCompleted;

	/// <summary>
	/// Perfect-gathering mission target
	/// </summary>
	public int missionPerfectTarget;

	/// <summary>
	/// Time when score-gathering mission is available again
	/// </summary>
	public string missionGameScoreAvailableTime;

	/// <summary>
	/// Time when size-up mission is available again
	/// </summary>
	public string missionSizeUpAvailableTime;

	/// <summary>
	/// Time when perfect-gathering mission is available again
	/// </summary>
	public string missionPerfectAvailableTime;

	/// <summary>
	/// Time when triple diamonds are available via current watch rate
	/// </summary>
	public string tripleDiamondsEndTime;

	/// <summary>
	/// One of the missions was completed
	/// </summary>
	public bool missionCompletedFlag;

	/// <summary>
	/// How many size ups in total in all sessions
	/// </summary>
	public int sizeUpCount;

	/// <summary>
	/// Player's scors in total in all gameplay sessions
	/// </summary>
	public int totalScore;

	/// <summary>
	/// Best perfects in a row
	/// </summary>
	public int bestPerfectsInARow;

	/// <summary>
	/// New knife was get state
	/// </summary>
	public int gotKnife;

	/// <summary>
	/// Campaign session is in progress 
	/// </summary>
	public bool inGameplay;

	/// <summary>
	/// Amount of hard framedrops
	/// </summary>
	public int lowfps;

	/// <summary>
	/// Current level
	/// </summary>
	public int level;

	/// <summary>
	/// Endless mode has been unlocked
	/// </summary>
	public int endlessModeUnlocked;

	/// <summary>
	/// Current game mode: endless - 0, gameplay - 1
	/// </summary>
	public int gameMode;

	/// <summary>
	/// List of available unlocked colors to hit
	/// </summary>
	public List<string> colors;

	/// <summary>
	/// Dictionary of colors of the backgrounds in ideal proportion to colors of wheels plates
	/// </summary>
	public IDictionary<string, string> backgrounds;

	/// <summary>
	/// Constructor initializes lists of colors, wheel plate colors, background colors
	/// </summary>
	public GameManager () {

		// Defaults used until InitGame overwrites them from PlayerPrefs with these same fallback
		// values.
		missionGameScoreTarget = 500;
		missionSizeUpTarget = 1;
		missionPerfectTarget = 3;
		level = 1;
		gameMode = 1;
		// Order matters: GetColorIndexFromBgColor returns positions in the dictionary, assumed to
		// line up with this list.
		colors = new List<string> () {
			"#507C80FF",
			"#458A90FF",
			"#7CB5BAFF",
			"#9BC1BCFF",
			"#9ABCA4FF",
			"#AFE3D0FF",
			"#94BF8EFF",
			"#66A791FF",
			"#5EA774FF",
			"#3F7052FF",
			"#325640FF",
			"#1D3C29FF",
			"#1A2B20FF",
			"#473D45FF",
			"#583A51FF",
			"#5D365EFF",
			"#723166FF",
			"#A3318EFF",
			"#AC42B8FF",
			"#DF38DBFF",
			"#C700C1FF",
			"#FF006FFF",
			"#FF002FFF",
			"#FF5336FF",
			"#FF5111FF",
			"#FF7900FF",
			"#FFB900FF",
			"#FFE23EFF",
			"#DAB963FF",
			"#BC9D4DFF",
			"#9E7F31FF",
			"#81622BFF",
			"#6F3E3EFF",
			"#542727FF",
			"#582F1DFF",
			"#2F180DFF",
			"#1E0B02FF",
			"#726F3DFF",
			"#7A7429FF",
			"#828724FF",
			"#698724FF",
			"#51671EFF",
			"#253307FF",
			"#204B1BFF",
			"#31A328FF",
			"#46A306FF",
			"#5CE100FF",
			"#8FE156FF",
			"#56E174FF",
			"#51DD98FF",
			"#35C187FF",
			"#35C1BBFF",
			"#35A4C1FF",
			"#3570C1FF",
			"#28466FFF",
			"#213252FF",
			"#3A2A63FF",
			"#28213AFF",
			"#704063FF",
			"#AC6298FF",
			"#C1474FFF",
			"#89232AFF",
			"#D22B36FF",
			"#F85D66FF",
			"#FF7E86FF",
			"#DB989CFF",
			"#D8A956FF",
			"#DAD666FF",
			"#C9CA80FF",
			"#D6F44FFF",
			"#D5FF13FF",
			"#92FF00FF",
			"#96FB76FF",
			"#55AB6BFF",
			"#229075FF",
			"#3A9C9CFF",
			"#51525AFF",
			"#2E283EFF",
			"#1E133CFF",
			"#390D40FF",
			"#4C0058FF",
			"#770589FF",
			"#9734A7FF",
			"#C76BD6FF",
			"#A86BD6FF",
			"#806BD6FF",
			"#5E69D2FF",
			"#434EBDFF",
			"#2D38A9FF",
			"#1A2487FF",
			"#171E63FF",
			"#070D4BFF",
			"#0A0D2DFF",
			"#1F2560FF",
			"#40489AFF",
			"#696FACFF",
			"#789CC7FF",
			"#509DF8FF",
			"#50CEF8FF",
			"#0095FFFF"
		};
		// Keys must match the colors list exactly, since GetBackground compares strings
		// case-sensitively and returns null on any miss.
		backgrounds = new Dictionary<string, string> () {

			{ "#507C80FF", "#9EEFFF00" },
			{ "#458A90FF", "#91E8F900" },
			{ "#7CB5BAFF", "#76E8FF00" },
			{ "#9BC1BCFF", "#A3FFF400" },
			{ "#9ABCA4FF", "#A3FFD500"},
			{ "#AFE3D0FF", "#8BFBC800"},
			{ "#94BF8EFF", "#7BECB900"},
			{ "#66A791FF", "#64EAAD00"},
			{ "#5EA774FF", "#5EA774FF"},
			{ "#3F7052FF", "#6CA582FF" },
			{ "#325640FF", "#578D6CFF" },
			{ "#1D3C29FF", "#3F7052FF" },
			{ "#1A2B20FF", "#436350FF" },
			{ "#473D45FF", "#656B5EFF" },
			{ "#583A51FF", "#896A82FF" },
			{ "#5D365EFF", "#A17B98FF" },
			{ "#723166FF", "#7E5B75FF" },
			{ "#A3318EFF", "#694F63FF" },
			{ "#AC42B8FF", "#544A52FF" },
			{ "#DF38DBFF", "#3E393DFF" },
			{ "#C700C1FF", "#2D2B2DFF" },
			{ "#FF006FFF", "#262525FF" },
			{ "#FF002FFF", "#0D0D0DFF" },
			{ "#FF5336FF", "#352A2AFF" },
			{ "#FF5111FF", "#4D3939FF" },
			{ "#FF7900FF", "#4D4139FF" },
			{ "#FFB900FF", "#87664FFF" },
			{ "#FFE23EFF", "#ECCF6DFF" },
			{ "#DAB963FF", "#FF9A52FF" },
			{ "#BC9D4DFF", "#FFAA6FFF" },
			{ "#9E7F31FF", "#FFB785FF" },
			{ "#81622BFF", "#FFBE90FF" },
			{ "#6F3E3EFF", "#FFD0AEFF" },
			{ "#542727FF", "#FFE1CCFF" },
			{ "#582F1DFF", "#E4FFC5FF" },
			{ "#2F180DFF", "#D6ECBDFF" },
			{ "#1E0B02FF", "#BED2A7FF" },
			{ "#726F3DFF", "#AECA8DFF" },
			{ "#7A7429FF", "#A9BF76FF" },
			{ "#828724FF", "#D1EA98FF" },
			{ "#698724FF", "#E1F6B1FF" },
			{ "#51671EFF", "#E8F8C5FF" },
			{ "#253307FF", "#EDFFC5FF" },
			{ "#204B1BFF", "#DFFFC5FF" },
			{ "#31A328FF", "#CEFFC5FF" },          
			{ "#46A306FF", "#C5FFD6FF" },	
			{ "#5CE100FF", "#95EEAFFF" },
			{ "#8FE156FF", "#88B295FF" },
			{ "#56E174FF", "#719A7DFF" },
			{ "#51DD98FF", "#5E856AFF" },
			{ "#35C187FF", "#67A5A2FF" },
			{ "#35C1BBFF", "#56B8B4FF" },
			{ "#35A4C1FF", "#6DD4CFFF" },
			{ "#3570C1FF", "#6DBAD4FF" },
			{ "#28466FFF", "#6DAED4FF" },
			{ "#213252FF", "#6DA1D4FF" },
			{ "#3A2A63FF", "#6D7FD4FF" },
			{ "#28213AFF", "#788EF8FF" },
			{ "#704063FF", "#DCBAFFFF" },
			{ "#AC6298FF", "#CDA9F2FF" },
			{ "#C1474FFF", "#F2A9E7FF" },
			{ "#89232AFF", "#F2A9BAFF" },
			{ "#D22B36FF", "#FFBFCEFF" },
			{ "#F85D66FF", "#FFC6C5FF" },
			{ "#FF7E86FF", "#FFC4A9FF" },
			{ "#DB989CFF", "#FFBC9EFF" },
			{ "#D8A956FF", "#FFA37AFF" },
			{ "#DAD666FF", "#FF9262FF" },
			{ "#C9CA80FF", "#FFDA62FF" },
			{ "#D6F44FFF", "#D6FF62FF" },
			{ "#D5FF13FF", "#A2FF62FF" },
			{ "#92FF00FF", "#ACFFADFF" },
			{ "#96FB76FF", "#9EFFD7FF" },
			{ "#55AB6BFF", "#9EFFEFFF" },
			{ "#229075FF", "#9EE3FFFF" },
			{ "#3A9C9CFF", "#B6DBFFFF" },
			{ "#51525AFF", "#CEE7FFFF" },
			{ "#2E283EFF", "#D3C1FFFF" },
			{ "#1E133CFF", "#E2C1FFFF" },
			{ "#390D40FF", "#F0BCFFFF" },
			{ "#4C0058FF", "#FFC2BCFF" },
			{ "#770589FF", "#FFDCBCFF" },
			{ "#9734A7FF", "#FFF2BCFF" },
			{ "#C76BD6FF", "#AEC8CAFF" },
			{ "#A86BD6FF", "#9ED3FFFF" },
			{ "#806BD6FF", "#D1DCFBFF" },
			{ "#5E69D2FF", "#D2DDFFFF" },
			{ "#434EBDFF", "#B6FCFFFF" },
			{ "#2D38A9FF", "#B6E1FFFF" },
			{ "#1A2487FF", "#B6C9FFFF" },
			{ "#171E63FF", "#BBB6FFFF" },
			{ "#070D4BFF", "#A59EFDFF" },
			{ "#0A0D2DFF", "#B6CFFFFF" },         
			{ "#1F2560FF", "#D2E1FFFF" },	
			{ "#40489AFF", "#A3B8BCFF" },
			{ "#696FACFF", "#D9CAFFFF" },
			{ "#789CC7FF", "#CACDFFFF" },
			{ "#509DF8FF", "#C5DBFFFF" },
			{ "#50CEF8FF", "#7C9CD2FF" },
			{ "#0095FFFF", "#5273ABFF" }
		};
	}

	/// <summary>
	/// Initialize self-instance for Singleton, DontDestroyOnLoad
	/// </summary>
	private void Awake () {
		// The first GameManager becomes the singleton; any later copy, for example from reloading
		// a scene that contains one, destroys its own game object.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		// Runs for the duplicate too, but Destroy still removes it at the end of the frame.
		DontDestroyOnLoad (gameObject);

		adsManager = GetComponent<AdsManager> ();
		doOnMainThread = GetComponent<DoOnMainThread> ();

		// Still runs for a destroyed duplicate; the maxScoreLoaded guard is per instance, so the
		// duplicate reloads prefs into its own fields.
		InitGame ();
	}

	/// <summary>
	/// Initializes state
	/// </summary>
	private void InitGame () {
		// Guards against reloading saved state, so only the first call reads PlayerPrefs and later
		// calls keep in-memory values.
		if (maxScoreLoaded == false) {
			playCount = 0;
			// The default is the background of the first play colour, looked up in the dictionary
			// filled by the constructor, which must therefore run first.
			lastBgColor = PlayerPrefs.GetString ("LastBgColor", GetBackground (colors [0]));
			maxScore = PlayerPrefs.GetInt ("MaxScore", 0);
			gameplayScore = PlayerPrefs.GetInt ("gameplayScore", 0);
			diamonds = PlayerPrefs.GetInt ("Diamonds", 0);
			level = PlayerPrefs.GetInt ("level", 1);
			soundOn = Convert.ToBoolean (PlayerPrefs.GetInt ("SoundOn", 1));
			vibrationOn = Convert.ToBoolean (PlayerPrefs.GetInt ("VibrationOn", 1));
			privacyPolicyAccepted = Convert.ToBoolean (PlayerPrefs.GetInt ("privacyPolicyAccepted", 0));
			maxScoreLoaded = true;
			// The stored list omits knife "1", so it is prepended here; every player always owns
			// knife "1". An empty stored value yields just ["1"], and "3" yields ["1","3"].
			availableKnifes = (PlayerPrefs.GetString ("AvailableKnifes").Length > 0 ? "1," + PlayerPrefs.GetString ("AvailableKnifes") : "1").Split (',');
			activeKnife = PlayerPrefs.GetString ("ActiveKnife", "1");
			noads = PlayerPrefs.GetInt ("noads", 0);
			gameMode = PlayerPrefs.GetInt ("gameMode", 1);
			weakGamesCounter = PlayerPrefs.GetInt ("weakGamesCounter", 0);
			sizeUpCount = PlayerPrefs.GetInt ("sizeUpCount", 0);
			totalScore = PlayerPrefs.GetInt ("totalScore", 0);
			endlessModeUnlocked = PlayerPrefs.GetInt ("endlessModeUnlocked", 0);
			bestPerfectsInARow = PlayerPrefs.GetInt ("bestPerfectsInARow", 0);
			gotKnife = PlayerPrefs.GetInt ("gotKnife", 0);
			missionGameScoreTarget = PlayerPrefs.GetInt ("missionGameScoreTarget", 500);
			missionGameScoreCompleted = PlayerPrefs.GetInt ("missionGameScoreCompleted", 0);
			missionSizeUpTarget = PlayerPrefs.GetInt ("missionSizeUpTarget", 1);
			missionSizeUpCompleted = PlayerPrefs.GetInt ("missionSizeUpCompleted", 0);
			missionPerfectTarget = PlayerPrefs.GetInt ("missionPerfectTarget", 3);
			missionPerfectCompleted = PlayerPrefs.GetInt ("missionPerfectCompleted", 0);
			missionGameScoreAvailableTime = PlayerPrefs.GetString ("missionGameScoreAvailableTime", "2000-01-01 00:00:00");
			missionSizeUpAvailableTime = PlayerPrefs.GetString ("missionSizeUpAvailableTime", "2000-01-01 00:00:00");
			missionPerfectAvailableTime = PlayerPrefs.GetString ("missionPerfectAvailableTime", "2000-01-01 00:00:00");
			tripleDiamondsEndTime = PlayerPrefs.GetString ("tripleDiamondsEndTime", "2000-01-01 00:00:00");
			// Goes through instance rather than this; if this object is a duplicate that Awake has
			// just destroyed, the mute is applied to the surviving singleton.
			instance.MuteMusic (!instance.soundOn);
			lowfps = 0;
		}
	}

	/// <summary>
	/// Returns <code>true</code> if player owns the knife with given id
	/// </summary>
	/// <param name="id">Knife id</param>
	public bool PlayerOwnsKnife (string id) {
		bool result = false;

		for (int i = 0; i < availableKnifes.Length; i++) {
			if (availableKnifes [i] == id) {
				result = true;
			}
		}

		return result;
	}

	/// <summary>
	/// Adds knife to player's collection
	/// </summary>
	/// <param name="id">Knife id</param>
	public void AddKnife (string id) {
		if (!instance.PlayerOwnsKnife (id)) {
			instance.SetGotKnife (1);
			// The saved list leaves out knife "1", which loading prepends.
			PlayerPrefs.SetString ("AvailableKnifes", (PlayerPrefs.GetString ("AvailableKnifes").Length > 0 ? PlayerPrefs.GetString ("AvailableKnifes") + "," : "") + id);
			// Rebuilt from the stored string rather than appended in memory, so the array matches
			// exactly what the next InitGame will load.
			availableKnifes = (PlayerPrefs.GetString ("AvailableKnifes").Length > 0 ? "1," + PlayerPrefs.GetString ("AvailableKnifes") : "1").Split (',');
		}
	}

	/// <summary>
	/// Sets amount of player's diamonds
	/// </summary>
	/// <param name="count">Amount</param>
	public void SetDiamonds (int count) {
		diamonds = count;
		PlayerPrefs.SetInt ("Diamonds", diamonds);
	}

	/// <summary>
	/// Sets knife that player uses
	/// </summary>
	/// <param name="id">Knife's id</param>
	public void SetActiveKnife (string id) {
		activeKnife = id;
		PlayerPrefs.SetString ("ActiveKnife", activeKnife);
	}

	/// <summary>
	/// Toggles sounds muting
	/// </summary>
	/// <param name="muteOn">State</param>
	public void MuteMusic (bool muteOn) {
		GetComponent<AudioSource> ().mute = muteOn;
	}

	/// <summary>
	/// Gets background color by given color
	/// </summary>
	/// <param name="color">Color</param>
	/// <returns>Color</returns>
	public string GetBackground (string color) {
		foreach (KeyValuePair<string, string> pair in backgrounds) {
			if (pair.Key == color) {
				return pair.Value;
			}
		}
		// Returns null for a colour without an entry; callers storing it, as InitGame does, then
		// hold null.
		return null;
	}

	/// <summary>
	/// Sets last chosen background color
	/// </summary>
	/// <param name="color">Color</param>
	public void SetLastBgColor (string color) {
		lastBgColor = color;
		PlayerPrefs.SetString ("LastBgColor", color);
	}

	/// <summary>
	/// Gets color index given background color
	/// </summary>
	/// <param name="bgColor">Background color</param>
	public int GetColorIndexFromBgColor (string bgColor) {
		int colorIndex = 0;
		// Counts entries in enumeration order; a Dictionary gives no guaranteed order, so this
		// relies on the insertion order surviving. Several keys could share one value, and the
		// first match wins.
		foreach (KeyValuePair<string, string> pair in instance.backgrounds) {
			if (pair.Value == bgColor) {
				return colorIndex;
			}
			colorIndex++;
		}
		// An unknown background falls back to index 0, the same as the first colour, so a miss
		// cannot be told apart from a match.
		return 0;
	}

	/// <summary>
	/// Sets privacy policy accepted state
	/// </summary>
	public void SetPrivacyPolicyAccepted () {
		privacyPolicyAccepted = true;
		PlayerPrefs.SetInt ("privacyPolicyAccepted", 1);
	}

	/// <summary>
	/// Sets no ads state
	/// </summary>
	/// <param name="state">State</param>
	public void SetNoAds (int state) {
		noads = state;
		PlayerPrefs.SetInt ("noads", state);
	}

	/// <summary>
	/// Increases total score
	/// </summary>
	/// <param name="add">Additional score</param>
	public void IncreaseTotalScore (int add) {
		totalScore += add;
		PlayerPrefs.SetInt ("totalScore", totalScore);
	}

	/// <summary>
	/// Increases gameplay score
	/// </summary>
	/// <param name="add">Additional score</param>
	public void IncreaseGameplayScore (int add) {
		gameplayScore += add;
		PlayerPrefs.SetInt ("gameplayScore", gameplayScore);
	}

	/// <summary>
	/// Increases size up counter
	/// </summary>
	public void IncreaseSizeUpCounter () {
		sizeUpCount++;
		PlayerPrefs.SetInt ("sizeUpCount", sizeUpCount);
	}

	/// <summary>
	/// Increases weak games counter
	/// </summary>
	public void IncreaseWeakGamesCounter () {
		weakGamesCounter++;
		PlayerPrefs.SetInt ("weakGamesCounter", weakGamesCounter);
	}

	/// <summary>
	/// Resets weak games counter
	/// </summary>
	public void ResetWeakGamesCounter () {
		weakGamesCounter = 0;
		PlayerPrefs.SetInt ("weakGamesCounter", weakGamesCounter);
	}

	/// <summary>
	/// Triple diamond coefficient time is not over
	/// </summary>
	public bool TripleDiamondsEndTimeAvailable () {
		// Parses with the current culture; the stored format "yyyy-MM-dd HH:mm:ss" is local time
		// without an offset, so a clock or timezone change shifts the window.
		return Convert.ToDateTime (tripleDiamondsEndTime).Subtract (System.DateTime.Now).TotalSeconds > 0;
	}

	/// <summary>
	/// Sets triple diamond coefficient time
	/// </summary>
	public void SetTripleDiamondsEndTimeAvailable () {
		// Opens a 3-minute window from now; for example a call at 12:00:00 stores 12:03:00.
		tripleDiamondsEndTime = System.DateTime.Now.AddMinutes (3).ToString ("yyyy-MM-dd HH:mm:ss");
		PlayerPrefs.SetString ("tripleDiamondsEndTime", tripleDiamondsEndTime);
	}

	/// <summary>
	/// Perfect hit mission completing time is over
	/// </summary>
	public bool PerfectTargetMissionAvailable () {
		// Available once the stored time is reached or passed; the default year-2000 value makes a
		// new player's missions available at once.
		return Convert.ToDateTime (missionPerfectAvailableTime).Subtract (System.DateTime.Now).TotalSeconds <= 0;
	}

	/// <summary>
	/// Size-up mission completing time is over
	/// </summary>
	public bool SizeUpMissionAvailable () {
		return Convert.ToDateTime (missionSizeUpAvailableTime).Subtract (System.DateTime.Now).TotalSeconds <= 0;
	}

	/// <summary>
	/// Score-gathering mission completing time is over
	/// </summary>
	public bool GameScoreCountMissionAvailable () {
		return Convert.ToDateTime (missionGameScoreAvailableTime).Subtract (System.DateTime.Now).TotalSeconds <= 0;
	}

	/// <summary>
	/// Sets perfect hit mission completing state
	/// </summary>
	public void SetPerfectTargetMissionCompleted () {
		missionPerfectCompleted = 1;
		PlayerPrefs.SetInt ("missionPerfectCompleted", missionPerfectCompleted);
	}
	
	/// <summary>
	/// Completes perfect hit mission, increases its target and completing time, rewards diamonds
	/// </summary>
	public void CompletePerfectTargetMission () {
		missionPerfectTarget++;
		PlayerPrefs.SetInt ("missionPerfectTarget", missionPerfectTarget);
		// Locks this mission for 30 minutes; the target grows by one with each completion, so 3
		// becomes 4.
		missionPerfectAvailableTime = System.DateTime.Now.AddMinutes (30).ToString ("yyyy-MM-dd HH:mm:ss");
		PlayerPrefs.SetString ("missionPerfectAvailableTime", missionPerfectAvailableTime);
		missionCompletedFlag = true;
		missionPerfectCompleted = 0;
		PlayerPrefs.SetInt ("missionPerfectCompleted", missionPerfectCompleted);
		SetDiamonds (diamonds + 20);
		// Saves to disk immediately so the reward and cooldown survive a crash; the other setters
		// rely on Unity's automatic save.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets size-up mission completing state
	/// </summary>
	public void SetSizeUpMissionCompleted () {
		missionSizeUpCompleted = 1;
		PlayerPrefs.SetInt ("missionSizeUpCompleted", missionSizeUpCompleted);
	}

	/// <summary>
	/// Completes size-up mission, increases its target and completing time, rewards diamonds
	/// </summary>
	public void CompleteSizeUpMission () {
		missionSizeUpTarget++;
		PlayerPrefs.SetInt ("missionSizeUpTarget", missionSizeUpTarget);
		missionSizeUpAvailableTime = System.DateTime.Now.AddMinutes (30).ToString ("yyyy-MM-dd HH:mm:ss");
		PlayerPrefs.SetString ("missionSizeUpAvailableTime", missionSizeUpAvailableTime);
		missionCompletedFlag = true;
		missionSizeUpCompleted = 0;
		PlayerPrefs.SetInt ("missionSizeUpCompleted", missionSizeUpCompleted);
		SetDiamonds (diamonds + 20);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets score-gathering mission completing state
	/// </summary>
	public void SetGameScoreCountMissionCompleted () {
		missionGameScoreCompleted = 1;
		PlayerPrefs.SetInt ("missionGameScoreCompleted", missionGameScoreCompleted);
	}
	
	/// <summary>
	/// Completes score-gathering mission, increases its target and completing time, rewards diamonds
	/// </summary>
	public void CompleteGameScoreCountMission () {
		Debug.Log ("CompleteGameScoreCountMission");
		// The score target grows by 100 per completion: 500, then 600, then 700.
		missionGameScoreTarget += 100;
		PlayerPrefs.SetInt ("missionGameScoreTarget", missionGameScoreTarget);
		missionGameScoreAvailableTime = System.DateTime.Now.AddMinutes (30).ToString ("yyyy-MM-dd HH:mm:ss");
		PlayerPrefs.SetString ("missionGameScoreAvailableTime", missionGameScoreAvailableTime);
		missionCompletedFlag = true;
		missionGameScoreCompleted = 0;
		PlayerPrefs.SetInt ("missionGameScoreCompleted", missionGameScoreCompleted);
		SetDiamonds (diamonds + 20);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets get knife state
	/// </summary>
	public void SetGotKnife (int val) {
		gotKnife = val;
		PlayerPrefs.SetInt ("gotKnife", gotKnife);
	}

	/// <summary>
	/// Sets best perfect hits in a row
	/// </summary>
	public void SetBestPerfectsInARow (int val) {
		bestPerfectsInARow = val;
		PlayerPrefs.SetInt ("bestPerfectsInARow", bestPerfectsInARow);
	}

	/// <summary>
	/// Unlocks endless mode
	/// </summary>
	public void SetEndlessModeUnlocked () {
		endlessModeUnlocked = 1;
		PlayerPrefs.SetInt ("endlessModeUnlocked", endlessModeUnlocked);
	}

	/// <summary>
	/// Gets needed score to on a given level
	/// </summary>
	/// <param name="level"></param>
	public int GetNeededScoreForLevel (int level) {
		// Hand-tuned scores for levels 2–8; from level 9 it is level + 5, so level 9 needs 14.
		// Level 1, zero and negatives all return 1.
		if (level == 2)
			return 3;
		if (level == 3)
			return 4;
		if (level == 4)
			return 6;
		if (level == 5)
			return 8;
		if (level == 6)
			return 10;
		if (level == 7)
			return 11;
		if (level == 8)
			return 12;
		// Continues the table smoothly: level 8 needs 12 and level 9 needs 14.
		if (level > 8)
			return level + 5;
		return 1;
	}

	/// <summary>
	/// Sets game mode
	/// </summary>
	public void SetGameMode (int mode) {
		gameMode = mode;
		PlayerPrefs.SetInt ("gameMode", gameMode);
	}

	/// <summary>
	/// Increases level
	/// </summary>
	public void IncreaseLevel () {
		level++;
		PlayerPrefs.SetInt ("level", level);
	}
}
