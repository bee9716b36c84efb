/*
 * Runs one round of the slicing game scene and the screens around it. Awake picks the active knife
 * and its KnifeControl. Start wires event listeners, reapplies saved low-FPS settings and fades in
 * from the last background color, and Update counts play time. During play, other components call
 * the popup, score, diamond, background and level bar methods; the score, background and level bar
 * animations each keep one coroutine handle so that a new call replaces the running one. A miss
 * leads to ShowRewind, where a rewarded ad or a five-second timeout picks UseRewind or SkipRewind,
 * or to AutoRewind; GameOver and LevelComplete both persist progress through GameOverPlayerLogic
 * before the game over screen offers missions, settings, purchases and the Restart, ReloadLevel
 * and MainMenu exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using App;
using MoreMountains.NiceVibrations;

public class PlaySceneManager : MonoBehaviour
{


    /// <summary>
    /// Scene-wide access point. Awake only assigns it while it is null, so the first instance to
    /// wake keeps it.
    /// </summary>
    public static PlaySceneManager instance;

    /// <summary>
    /// Set by GameOver and LevelComplete. While false, Update keeps adding to the play-time counter
    /// and the escape key still saves the round before leaving.
    /// </summary>
    [System.NonSerialized]
    public bool gameOver;
    /// <summary>
    /// Score measured against level targets. It drives the level progress percentage, the short or
    /// long game label (below 12 counts as short) and the weak-game ad counter.
    /// </summary>
    public int currScore;
    /// <summary>
    /// Score shown to the player. It is compared with the saved maximum score and added to the
    /// total score at round end.
    /// </summary>
    public int gameplayScore;
    /// <summary>
    /// Diamonds picked up in this round only. They are added to the stored balance in
    /// GameOverPlayerLogic, so the HUD shows the stored balance plus this value.
    /// </summary>
    public int diamonds = 0;
    public int perfectCutCount = 0;

    [SerializeField] private GameObject gameOverScreen, gameplayScreen, rewindScreen, autoRewindScreen, levelCompleteScreen;
    [SerializeField] private Text scoreText, gameOverScoreText, gameOverTopScoreText, levelProgressText;
    [SerializeField] private GameObject knifeBlade;
    [SerializeField] GameObject knife, knifeWire, bgObj;
    public GameObject cutLine, cutLineMax;
    public GameObject diamondPickup;

    public AudioClip[] slicesSFX;
    public AudioClip[] perfectSfx;
    public AudioClip perfectSlice, decresePlatform, increasePlatform;
    public AudioClip buttonSfx, sliceSfx, diamondSfx;

    [SerializeField] Material redScheme, greenScheme, yellowScheme;
    public GameObject mainBg;

    [SerializeField] private GameObject wallForSlice1, wallForSlice2, slicedObject1, slicedObject2, sbGreen, sbRed, sbYellow, bg1, bg2, bg3, base1, base2, base3, aimGreen, aimRed, aimYellow, splitWall1, splitWall2, splitWall3;
    [SerializeField] Transform presetWallTransform, presetWallBaseTransform;

    public Material sliceMaterial;

    public GameObject currentPlatformToSpawn, currentSlicesToSpawn, currentWallForSlice;

    public Fade sizeUpText, perfectText, goodText, pointsText, gameplayDiamondText, gameplayDiamondIcon, missionCompletedPanel;
    public Text diamondsText;
    public GameObject diamondsIcon;
    public Fade plusOneText, plusOneTextDiamond;
    public Text gameOverDiamondsText;
    public Fade gameOverPlusOneText, gameOverPlusOneTextDiamond;

    public bool levelHasBeenSetUp;

    public KnifeControl s_kc;
    
    public Image loadingBg, fogBg;

    /// <summary>
    /// Play time in seconds. It only grows while gameOver is false and is reported as
    /// seconds_played.
    /// </summary>
    float secondsElapsed;

    /// <summary>
    /// Filled in Start from the main camera's AudioSources. PlayAudio always plays through the
    /// first entry, so the camera needs at least one source.
    /// </summary>
    [SerializeField] private List<AudioSource> auso = new List<AudioSource>();

    [SerializeField] private List<Material> bgMats = new List<Material>();

    public GameObject privacyPolicyPanel;

    public GameObject sizeUpMissionButton, perfectMissionButton, scoreMissionButton;

    /// <summary>
    /// Counts accepted rewinds in this round; only UseRewind increments it.
    /// </summary>
    public int rewindCount = 0;
    public GameObject youMissedTheLine;

    public string finishPlatformName = string.Empty;
    public string diamondPlatformName = string.Empty;

    public GotDiamondsPanel gotDiamondsPanel;

    public int lastDiamondPickupPlace = -1;

    /// <summary>
    /// Set by UseRewind. GameOver skips the interstitial ad whenever the player already took a
    /// rewind this round.
    /// </summary>
    public bool usedRewind;

    public UnityEngine.PostProcessing.PostProcessingBehaviour postProcessingBehaviour;
    public BgFog bgFog;

    public GameObject levelBar;

    public GameObject finishLine;

    public GameObject fireworks;

    public GameObject rewindScreenVfx;
    public GameObject gameEndScreenVfx;

    /// <summary>
    /// True while the rewind or auto-rewind screen is up. Cleared by EndAutoRewind, UseRewind and
    /// SkipRewind.
    /// </summary>
    public bool inRewind;

    public GameObject tapToRestartButton, adForDiamondsButton;

    public Graphic currentScore, topScore, topScoreIcon, missionsButton, noAdsButton, shareButton, rateUsButton, settingsButton;
    public GameObject missionsButtonActionIndicator;

    /// <summary>
    /// Handle for the running score count-up, kept so UpdateGameplayScore can stop it before
    /// starting a new one.
    /// </summary>
    private Coroutine updateGameplayScoreCoroutine = null;

    /// <summary>
    /// Handle for the running background fade, kept so ChangeBgColor can stop it before starting a
    /// new one.
    /// </summary>
    private Coroutine changeBgColorCoroutine = null;

    [SerializeField] private GameObject settingsPanel;

    [SerializeField] private GameObject missionsPanel;

    [SerializeField] private Sprite soundOnSprite, soundOffSprite, vibrationOnSprite, vibrationOffSprite;

    public GameObject tutorialPanel;

    /// <summary>
    /// Handle for the running level bar fill animation, kept so SetLevelBar can stop it before
    /// starting a new one.
    /// </summary>
    Coroutine levelBarCoroutine = null;

    #region Mono

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        gameOverScreen.SetActive(false);
        gameplayScreen.SetActive(true);

        // Shows the knife blade for play; GameOver hides it again.
        knifeBlade.SetActive(true);

        // Both cut lines stay hidden until StartGameplay runs 1.5 seconds after Start.
        cutLine.SetActive(false);
        cutLineMax.SetActive(false);

        Knife.instance.SetActivePlayerKnife();
        // activeKnife is one-based, so a value of 1 selects knifes[0]. SetActivePlayerKnife runs
        // first so that the knife array reflects the player's choice before it is indexed.
        knife = Knife.instance.knifes[Convert.ToInt32(GameManager.instance.activeKnife) - 1];
        s_kc = knife.GetComponent<KnifeControl>();
    }

    void Start()
    {
        GameManager.instance.inGameplay = true;

        GameManager.instance.adsManager.InitAds();

        GetAudioSourceComponents();
        SetupLevel();

        // Resets the per-round counters. These are fields on a scene object, so a reloaded scene
        // starts from these values.
        diamonds = 0;
        perfectCutCount = 0;
        rewindCount = 0;
        secondsElapsed = 0f;

        usedRewind = false;
        

        // The HUD starts from the stored balance; IncreaseDiamondsText adds the round's pickups on
        // top.
        diamondsText.text = GameManager.instance.diamonds.ToString();

        UIParticles.instance.StartUIParticles();

        GameManager.instance.playCount++;

        // The cut lines appear after 1.5 seconds, once the 0.5 second intro fade has finished.
        Invoke("StartGameplay", 1.5f);
        StartCoroutine("GameplayIntroAnimation");

        RefreshUI();

        // Buying no-ads refreshes the layout right away.
        EventManager.StartListening("NoAdsPurchased", () =>
        {
            RefreshUI();
        });

        // One listener serves every rewarded ad. It branches on the ad type recorded when the ad
        // was requested: Rewind resumes the round, and Diamonds adds 20 to the stored balance and
        // updates the game over screen.
        EventManager.StartListening("RewardedAdFinished", () =>
        {
            Debug.Log("RewardedAdFinished listener with type: " + GameManager.instance.adsManager.GetAdType());
            if (GameManager.instance.adsManager.GetAdType() == AdType.Rewind)
            {
                Debug.Log("RewardedAdFinished userewind");
                UseRewind();
            }
            if (GameManager.instance.adsManager.GetAdType() == AdType.Diamonds)
            {
                GameManager.instance.SetDiamonds(GameManager.instance.diamonds + 20);
                gameOverDiamondsText.text = GameManager.instance.diamonds.ToString();
                gameOverPlusOneText.GetComponent<Text>().text = "+20";
                gameOverPlusOneText.FadeOnce();
                gameOverPlusOneTextDiamond.FadeOnce();
                gotDiamondsPanel.Show("+20");
                PlayAudio(diamondSfx);
            }

        });

        // Reacts to a mission unlock ad. The matching mission's available time is set to ten
        // minutes before now and saved in the same format that MissionsTimer parses, so the stored
        // time already lies in the past; the panel is then rebuilt.
        EventManager.StartListening("MissionUnlocked", () =>
        {
            if (GameManager.instance.adsManager.GetAdType() == AdType.PerfectTargetMission)
            {
                GameManager.instance.missionPerfectAvailableTime = System.DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss");
                PlayerPrefs.SetString("missionPerfectAvailableTime", GameManager.instance.missionPerfectAvailableTime);
            }
            if (GameManager.instance.adsManager.GetAdType() == AdType.SizeUpMission)
            {
                GameManager.instance.missionSizeUpAvailableTime = System.DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss");
                PlayerPrefs.SetString("missionSizeUpAvailableTime", GameManager.instance.missionSizeUpAvailableTime);
            }
            if (GameManager.instance.adsManager.GetAdType() == AdType.GameScoreCountMission)
            {
                GameManager.instance.missionGameScoreAvailableTime = System.DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss");
                PlayerPrefs.SetString("missionGameScoreAvailableTime", GameManager.instance.missionGameScoreAvailableTime);
            }

            OpenMissionsPanel();
            gameOverDiamondsText.text = GameManager.instance.diamonds.ToString();
            gameOverPlusOneText.GetComponent<Text>().text = "+20";
            gameOverPlusOneText.FadeOnce();
            gameOverPlusOneTextDiamond.FadeOnce();
        });

        // Each LowFPS event steps the quality level down once. At 0 it enables the FPS sampler and
        // turns off post-processing, moving to 1; at 1 it also fades out the fog, moving to 2. At
        // 2 further events do nothing.
        EventManager.StartListening("LowFPS", () =>
        {
            if (GameManager.instance.lowfps == 0)
            {
                Camera.main.GetComponent<FPSSampler>().enabled = true;
                GameManager.instance.lowfps = 1;
                LowFPS();
            }
            else if (GameManager.instance.lowfps == 1)
            {
                GameManager.instance.lowfps = 2;
                LowFPS2();
            }
        });

        // Records a level start under the active scene's name; GameOverPlayerLogic records the
        // matching completion.
        AnalyticsEvent.LevelStart(SceneManager.GetActiveScene().name, null);

        // Reapplies a quality level saved by an earlier session. Level 2 needs both steps, because
        // each step only switches off its own effect.
        if(GameManager.instance.lowfps == 1)
        {
            LowFPS();
        }
        if(GameManager.instance.lowfps == 2)
        {
            LowFPS();
            LowFPS2();
        }

        MMVibrationManager.iOSInitializeHaptics();
    }

    private void LowFPS()
    {
        postProcessingBehaviour.enabled = false;
    }

    private void LowFPS2()
    {
        bgFog.FadeOut();
    }

    IEnumerator GameplayIntroAnimation()
    {
        // Uses the color saved by ReloadLevel, MainMenu or ChangeBgColorCoroutine, so the overlay
        // matches the color the previous scene faded to. The leading # is trimmed before parsing.
        var col = AppHelper.HexToColor(GameManager.instance.lastBgColor.Trim(new char[] { '#' }));
        loadingBg.color = new Color(col.r, col.g, col.b, 0);

        var startedLerpingTime = Time.time;
        var percentageComplete = 0f;
        // Fades the overlay alpha from 1 to 0 over 0.5 seconds, so at 0.25 seconds the alpha is
        // 0.5. Only the alpha changes, because the RGB values are read back from the current color
        // each frame.
        while (percentageComplete < 1f)
        {
            var timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 0.5f;
            loadingBg.color = Color.Lerp(new Color(loadingBg.color.r, loadingBg.color.g, loadingBg.color.b, 1.0f),
                new Color(loadingBg.color.r, loadingBg.color.g, loadingBg.color.b, 0.0f), percentageComplete);
            
            yield return null;
        }
        
    }

    void StartGameplay()
    {
        cutLine.SetActive(true);
        cutLineMax.SetActive(true);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A round already ended by a game over or a level complete is saved once only.
            if (!gameOver)
            {
                GameOver();
            }
            SceneManager.LoadScene("MainMenu");
        }

        if (!gameOver)
        {
            secondsElapsed += Time.deltaTime;
        }
    }

    /// <summary>
    /// Appends rather than replaces, so it relies on Start calling it once per scene load.
    /// </summary>
    private void GetAudioSourceComponents()
    {
        foreach (AudioSource c in Camera.main.GetComponents<AudioSource>())
        {
            auso.Add(c);
        }
    }

    private void SetupLevel()
    {
        int randWallType = UnityEngine.Random.Range(0, 3);
        GameObject wallType = new GameObject();

        switch (randWallType)
        {
            case 0:
                currentSlicesToSpawn = slicedObject1;
                break;
            case 1:
                currentSlicesToSpawn = slicedObject1;
                break;
            case 2:
                currentSlicesToSpawn = slicedObject1;
                break;
        }

        // Slice pieces take the wall's shared material, so currentWallForSlice must already be
        // assigned before Start runs.
        sliceMaterial = currentWallForSlice.GetComponent<MeshRenderer>().sharedMaterial;

        // Marks the level as ready for the components that check this flag.
        levelHasBeenSetUp = true;
    }

    /// <summary>
    /// Persists the round's results; GameOver and LevelComplete both call it after setting
    /// gameOver. The maximum score is written only when it is beaten.
    /// </summary>
    private void GameOverPlayerLogic()
    {
        if (gameplayScore > GameManager.instance.maxScore)
        {
            Debug.Log("saving score");
            PlayerPrefs.SetInt("MaxScore", gameplayScore);
            GameManager.instance.maxScore = gameplayScore;
        }

        GameManager.instance.IncreaseTotalScore(gameplayScore);
        // Each threshold is checked every round, so once the total passes 40000, AddKnife("4") is
        // called again at every later round end. With a total of 500000, both "4" and "8" are
        // passed.
        if(GameManager.instance.totalScore >= 40000)
        {
            GameManager.instance.AddKnife("4");
        }
        if(GameManager.instance.totalScore >= 400000)
        {
            GameManager.instance.AddKnife("8");
        }
        if(GameManager.instance.totalScore >= 1200000)
        {
            GameManager.instance.AddKnife("16");
        }

        // Commits the round's pickups to the stored balance. The game over screen reads the stored
        // balance after this point.
        GameManager.instance.SetDiamonds(GameManager.instance.diamonds + diamonds);

        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("seconds_played", secondsElapsed);
        eventParameters.Add("points", gameplayScore);
        // Uses currScore, not gameplayScore, matching the 12-point weak-game rule in GameOver.
        if (currScore < 12)
        {
            eventParameters.Add("gameLengthStr", "short");
        }
        else
        {
            eventParameters.Add("gameLengthStr", "long");
        }
        AnalyticsEvent.LevelComplete(SceneManager.GetActiveScene().name, eventParameters);

        // Flushes the max score and any other PlayerPrefs writes to disk.
        PlayerPrefs.Save();
    }

    void GameEndScreenVfxTurnOff()
    {
        gameEndScreenVfx.SetActive(false);
    }

    public void GameOver()
    {
        // Shared end of a round, reached from SkipRewind, the escape key and any outside caller.
        // Progress is saved first so that the screen text shows the updated values.
        UIParticles.instance.StopUIParticles();

        gameOver = true;

        GameOverPlayerLogic();

        gameOverScoreText.text = gameplayScore.ToString();
        gameOverDiamondsText.text = GameManager.instance.diamonds.ToString();
        gameOverTopScoreText.text = GameManager.instance.maxScore.ToString();


        // In level mode, shows progress toward the next level's target. For example, currScore 30
        // against a target of 120 gives 30 / 120 * 100 = 25, shown as "25%"; 1 / 3 would round to
        // 33.33.
        if(GameManager.instance.gameMode == 1)
        {
            levelProgressText.gameObject.SetActive(true);
            var percentage = System.Math.Round((Convert.ToSingle(currScore) / Convert.ToSingle(GameManager.instance.GetNeededScoreForLevel(GameManager.instance.level + 1))) * 100, 2).ToString() + "%";
            levelProgressText.text = "YOU COMPLETED " + percentage;
        }
        else
        {
            levelProgressText.gameObject.SetActive(false);
        }

        gameOverScreen.transform.Find("Diamonds/Text").GetComponent<Text>().text = GameManager.instance.diamonds.ToString();

        youMissedTheLine.SetActive(false);

        RefreshUI();

        // Places the effect 2.5 units left of the camera's current x, so it appears in view
        // wherever the run stopped.
        gameEndScreenVfx.transform.position = new Vector3(Camera.main.transform.position.x - 2.5f, gameEndScreenVfx.transform.position.y, gameEndScreenVfx.transform.position.z);
        gameEndScreenVfx.SetActive(true);

        gameOverScreen.SetActive(true);

        gameplayScreen.SetActive(false);
        rewindScreen.SetActive(false);

        knifeBlade.SetActive(false);

        cutLine.SetActive(false);
        cutLineMax.SetActive(false);

        // Rounds under 12 points add to a streak of weak games; any longer round clears the
        // streak.
        if(currScore < 12)
        {
            GameManager.instance.IncreaseWeakGamesCounter();
        }
        else
        {
            GameManager.instance.ResetWeakGamesCounter();
        }

        // Interstitials are only shown to players who did not rewind, did not buy no-ads, and when
        // one is loaded.
        if (usedRewind == false && GameManager.instance.noads == 0 && GameManager.instance.GetComponent<AdsManager>().IsInterstitialAdAvailable())
        {
            // A weak round only shows an ad when the streak has reached 3, and the streak is
            // cleared at that point. Three short rounds in a row therefore produce one ad, while a
            // long round shows one every time.
            if(currScore < 12)
            {
                if (GameManager.instance.weakGamesCounter >= 3)
                {
                    GameManager.instance.ResetWeakGamesCounter();
                    GameManager.instance.GetComponent<AdsManager>().ShowGameplayAd();
                }
            }
            else
            {
                GameManager.instance.GetComponent<AdsManager>().ShowGameplayAd();
            }
        }
        
        PlayerPrefs.Save();

        // The mission indicator is hidden first, then recomputed one second later by
        // ActionIndicators.
        missionsButtonActionIndicator.SetActive(false);
        Invoke("ActionIndicators", 1f);
    }

    private void ActionIndicators()
    {
        // Lights the missions button when any mission reward is waiting to be collected.
        if (GameManager.instance.missionGameScoreCompleted == 1 || GameManager.instance.missionSizeUpCompleted == 1 || GameManager.instance.missionPerfectCompleted == 1)
        {
            missionsButtonActionIndicator.SetActive(true);
        }
        else
        {
            missionsButtonActionIndicator.SetActive(false);
        }

        // Also lights it when endless mode can be unlocked, meaning level 15 or higher while it is
        // still locked. This check runs after the branch above, so it can turn the indicator on
        // but never off.
        if(GameManager.instance.endlessModeUnlocked == 0 && GameManager.instance.level >= 15)
        {
            missionsButtonActionIndicator.SetActive(true);
        }
    }

    /// <summary>
    /// Pauses the round on the rewind offer. The camera stops, the score or level progress is
    /// shown, and a five-second countdown starts that ends the round if nothing is chosen.
    /// </summary>
    public void ShowRewind()
    {
        inRewind = true;

        UIParticles.instance.StopUIParticles();

        gameOverScreen.SetActive(false);
        gameplayScreen.SetActive(false);
        rewindScreen.SetActive(true);

        Camera.main.GetComponent<CameraMovement>().StopCamera();

        youMissedTheLine.SetActive(false);

        if (GameManager.instance.gameMode == 1)
        {
            // Same percentage as in GameOver, shown at size 80. In other modes the raw gameplay
            // score is shown instead at size 120.
            rewindScreen.transform.Find("LevelProgressText").gameObject.SetActive(true);
            var percentage = System.Math.Round((Convert.ToSingle(currScore) / Convert.ToSingle(GameManager.instance.GetNeededScoreForLevel(GameManager.instance.level + 1))) * 100, 2).ToString() + "%";
            rewindScreen.transform.Find("LevelProgressText").GetComponent<Text>().text = "YOU COMPLETED " + percentage;
            rewindScreen.transform.Find("LevelProgressText").GetComponent<Text>().fontSize = 80;
        }
        else
        {
            rewindScreen.transform.Find("LevelProgressText").GetComponent<Text>().text = gameplayScore.ToString();
            rewindScreen.transform.Find("LevelProgressText").GetComponent<Text>().fontSize = 120;
            rewindScreen.transform.Find("LevelProgressText").gameObject.SetActive(true);
        }

        // Started by name so that UseRewind and SkipRewind can stop it with
        // StopCoroutine("RewindAutoClose").
        StartCoroutine("RewindAutoClose");

        rewindScreenVfx.transform.position = new Vector3(Camera.main.transform.position.x, rewindScreenVfx.transform.position.y, rewindScreenVfx.transform.position.z);
        rewindScreenVfx.SetActive(true);
    }

    /// <summary>
    /// Drains the timer image from full to empty over 5 seconds (half full at 2.5 seconds), then
    /// ends the round through SkipRewind.
    /// </summary>
    private IEnumerator RewindAutoClose()
    {
        var startedLerpingTime = Time.time;
        var percentageComplete = 0f;
        Image img = rewindScreen.transform.Find("RewindTimer").GetComponent<Image>();

        while (percentageComplete < 1f)
        {
            var timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 5f;
            img.fillAmount = Mathf.Lerp(1, 0, percentageComplete);

            yield return null;
        }

        SkipRewind();
    }

    /// <summary>
    /// Only requests the ad. The round resumes when the RewardedAdFinished listener sees the Rewind
    /// ad type and calls UseRewind.
    /// </summary>
    public void UseRewindForAd()
    {
        PlayAudio(buttonSfx);
        GameManager.instance.GetComponent<AdsManager>().ShowRewardedAd(AdType.Rewind);
    }

    /// <summary>
    /// Free rewind without an ad. It moves the camera back by the knife's remaining width plus the
    /// mistake length, freezes the knife's sine movement, and hands over to EndAutoRewind after one
    /// second.
    /// </summary>
    public void AutoRewind()
    {
        inRewind = true;

        UIParticles.instance.StopUIParticles();
        autoRewindScreen.SetActive(true);
        gameplayScreen.SetActive(false);

        Camera.main.GetComponent<CameraMovement>().StopCamera();
        Camera.main.GetComponent<CameraMovement>().RewindMoveCamera(s_kc.widthLeft + s_kc.mistakeLength);
        s_kc.transform.parent.GetComponent<TrailSinMovement>().allowMovement = false;

        Invoke("EndAutoRewind", 1f);
    }

    /// <summary>
    /// Resumes play after AutoRewind. It repeats the state reset done in UseRewind, but does not
    /// count the rewind or set usedRewind, and it restarts the knife movement with 0.8 instead of
    /// 1.
    /// </summary>
    public void EndAutoRewind()
    {
        inRewind = false;

        autoRewindScreen.SetActive(false);
        gameplayScreen.SetActive(true);

        Camera.main.GetComponent<CameraMovement>().ResumeCamera();
        s_kc.transform.parent.GetComponent<TrailSinMovement>().ResetMovement(0.8f);

        // Platforms are shifted using the old widthLeft before it is reset to 10, so the order of
        // these two lines matters.
        s_kc.s_sp.ShiftAllPlatforms(s_kc.widthLeft, 10f);
        s_kc.widthLeft = 10f;
        s_kc.cutting = true;
        s_kc.addedSpeed = false;
        s_kc.allowInput = true;
        s_kc.s_sp.SetNextMaxCutLinePos();
        // Moves the slice wall back by the knife's moveWallBy and removes the half-made slice,
        // undoing the failed cut.
        currentWallForSlice.transform.position = new Vector3(currentWallForSlice.transform.position.x - s_kc.moveWallBy, currentWallForSlice.transform.position.y, currentWallForSlice.transform.position.z);
        Destroy(s_kc.tempSliceInstance);

        UIParticles.instance.StartUIParticles();

        youMissedTheLine.SetActive(false);
        cutLine.SetActive(true);
        cutLineMax.GetComponent<Flash>().StopFlash();
    }

    /// <summary>
    /// Resumes the round after a rewind, reached through the rewarded ad listener. It stops the
    /// countdown so that SkipRewind does not fire later, and records the rewind so GameOver skips
    /// the interstitial for this round.
    /// </summary>
    public void UseRewind()
    {
        StopCoroutine("RewindAutoClose");

        rewindCount += 1;

        inRewind = false;

        usedRewind = true;

        PlayAudio(buttonSfx);

        rewindScreen.SetActive(false);
        gameplayScreen.SetActive(true);

        Camera.main.GetComponent<CameraMovement>().ResumeCamera();
        // Moves the camera back by the knife's remaining width plus the mistake length, the same
        // distance AutoRewind uses.
        Camera.main.GetComponent<CameraMovement>().RewindCamera(s_kc.widthLeft + s_kc.mistakeLength);
        s_kc.transform.parent.GetComponent<TrailSinMovement>().ResetMovement(1f);

        // Same order as in EndAutoRewind: the shift reads widthLeft before it is reset to 10.
        s_kc.s_sp.ShiftAllPlatforms(s_kc.widthLeft, 10f);
        s_kc.widthLeft = 10f;
        s_kc.cutting = true;
        s_kc.addedSpeed = false;
        s_kc.allowInput = true;
        s_kc.s_sp.SetNextMaxCutLinePos();
        currentWallForSlice.transform.position = new Vector3(currentWallForSlice.transform.position.x - s_kc.moveWallBy, currentWallForSlice.transform.position.y, currentWallForSlice.transform.position.z);
        Destroy(s_kc.tempSliceInstance);

        UIParticles.instance.StartUIParticles();

        youMissedTheLine.SetActive(false);
        cutLine.SetActive(true);
        cutLineMax.GetComponent<Flash>().StopFlash();
    }

    /// <summary>
    /// Declines the rewind, either from a button or when RewindAutoClose runs out. It undoes the
    /// wall move and the temporary slice, lets the knife move again, then ends the round through
    /// GameOver.
    /// </summary>
    public void SkipRewind()
    {
        rewindScreenVfx.SetActive(false);
        currentWallForSlice.transform.position = new Vector3(currentWallForSlice.transform.position.x - s_kc.moveWallBy, currentWallForSlice.transform.position.y, currentWallForSlice.transform.position.z);
        Destroy(s_kc.tempSliceInstance);

        s_kc.transform.parent.GetComponent<TrailSinMovement>().allowMovement = true;

        inRewind = false;

        // Stopping the coroutine matters when a button triggers this; when the timer itself calls
        // it, the coroutine is already at its end.
        StopCoroutine("RewindAutoClose");
        Camera.main.GetComponent<CameraMovement>().ResumeCamera();

        PlayAudio(buttonSfx);
        GameOver();
    }

    /// <summary>
    /// Ends the round as a win. The level is raised before the results are saved, and the game over
    /// screen stays hidden in favour of the level complete screen.
    /// </summary>
    public void LevelComplete()
    {
        GameManager.instance.IncreaseLevel();
        
        gameOver = true;
        GameOverPlayerLogic();

        UIParticles.instance.StopUIParticles();

        gameOverScreen.SetActive(false);
        gameplayScreen.SetActive(false);
        rewindScreen.SetActive(false);

        s_kc.transform.parent.GetComponent<TrailSinMovement>().allowMovement = true;

        cutLineMax.SetActive(false);

        // Shows the level complete screen through Invoke with no delay instead of calling it
        // directly.
        Invoke("ShowLevelCompleteScreen", 0);
    }

    private void ShowLevelCompleteScreen()
    {
        levelCompleteScreen.SetActive(true);
        // Reads the level after IncreaseLevel, so finishing level 4 shows "YOU UNLOCKED LEVEL 5".
        levelCompleteScreen.transform.Find("UnlockText").GetComponent<Text>().text = "YOU UNLOCKED LEVEL " + GameManager.instance.level;
        levelCompleteScreen.transform.Find("Image/Image").GetComponent<Fade>().FadeOnce();
    }

    /// <summary>
    /// Reloads the Game scene and keeps the stored background color, so the next intro fades from
    /// the same color.
    /// </summary>
    public void Restart()
    {
        PlayAudio(buttonSfx);

        gameOverScreen.SetActive(false);
        rewindScreen.SetActive(false);
        gameplayScreen.SetActive(true);

        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Picks a random palette entry and stores its background as the last color before reloading,
    /// so the next intro fades from the new color.
    /// </summary>
    public void ReloadLevel()
    {
        string bg = GameManager.instance.GetBackground(GameManager.instance.colors[UnityEngine.Random.Range(0, GameManager.instance.colors.Count)]);
        GameManager.instance.SetLastBgColor(bg);

        SceneManager.LoadScene("Game");
    }


    /// <summary>
    /// Stores a new random background, then leaves through EndGameAnimation, which fades to that
    /// color before loading the main menu.
    /// </summary>
    public void MainMenu()
    {
        PlayAudio(buttonSfx);

        string bg = GameManager.instance.GetBackground(GameManager.instance.colors[UnityEngine.Random.Range(0, GameManager.instance.colors.Count)]);
        GameManager.instance.SetLastBgColor(bg);

        StartCoroutine("EndGameAnimation");
    }

    private IEnumerator EndGameAnimation()
    {
        // The overlay gets the new color at alpha 0 and is only faded in at the end of this
        // routine.
        var col = AppHelper.HexToColor(GameManager.instance.lastBgColor.Trim(new char[] { '#' }));
        loadingBg.color = new Color(col.r, col.g, col.b, 0);

        tapToRestartButton.SetActive(false);
        adForDiamondsButton.SetActive(false);

        PlatformControl.instance.TearDownPlatforms();
        
        youMissedTheLine.SetActive(false);

        missionsButtonActionIndicator.SetActive(false);

        // count * (1.5 / count) works out to 1.5 seconds for any nonzero number of platforms,
        // which gives the platform teardown time to play.
        yield return new WaitForSeconds(PlatformControl.instance.s_kc.platforms.Count * (1.5f / PlatformControl.instance.s_kc.platforms.Count));

        // Turns the walls into falling physics bodies by enabling the constant force and gravity
        // and making them non-kinematic.
        Walls.instance.GetComponent<ConstantForce>().enabled = true;
        Walls.instance.GetComponent<Rigidbody>().useGravity = true;
        Walls.instance.GetComponent<Rigidbody>().isKinematic = false;

        var startedLerpingTime = Time.time;
        var percentageComplete = 0f;

        // Fades the game over buttons, scores and diamond counter from opaque to clear over 0.15
        // seconds. The level texts are only faded in level mode, the only mode that shows them.
        while (percentageComplete < 1f)
        {
            var timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 0.15f;
            missionsButton.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            noAdsButton.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            shareButton.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            rateUsButton.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            settingsButton.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);

            currentScore.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            topScore.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            topScoreIcon.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            topScoreIcon.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);

            gameOverScreen.transform.Find("Diamonds").GetComponent<Image>().color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            gameOverScreen.transform.Find("Diamonds/Text").GetComponent<Text>().color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);

            if (GameManager.instance.gameMode == 1)
            {
                levelProgressText.color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
                gameOverScreen.transform.Find("LevelText").GetComponent<Text>().color = Color.Lerp(new Color(1f, 1f, 1f, 1.0f), new Color(1f, 1f, 1f, 0.0f), percentageComplete);
            }

            yield return null;
        }

        // Holds for one second after the UI fade, then fades the overlay in over 0.5 seconds so
        // the scene change happens behind a solid color.
        yield return new WaitForSeconds(1f);

        startedLerpingTime = Time.time;
        percentageComplete = 0f;

        while (percentageComplete < 1f)
        {
            var timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 0.5f;

            loadingBg.color = Color.Lerp(new Color(loadingBg.color.r, loadingBg.color.g, loadingBg.color.b, 0), new Color(loadingBg.color.r, loadingBg.color.g, loadingBg.color.b, 1), percentageComplete);

            yield return null;
        }

        SceneManager.LoadScene("MainMenu");
    }

    #endregion

    /// <summary>
    /// Plays a one-shot clip on the camera's first AudioSource, but only while sound is turned on.
    /// </summary>
    public void PlayAudio(AudioClip _audioToPlay)
    {
        if(GameManager.instance.soundOn == true)
        {
            auso[0].PlayOneShot(_audioToPlay);
        }
    }

    /// <summary>
    /// The popup texts below only show while the gameplay screen is active, so none of them appear
    /// over the rewind, game over or level complete screens.
    /// </summary>
    public void ShowSizeUpText()
    {
        if (gameplayScreen.activeInHierarchy == true)
        {
            sizeUpText.FadeOnce();
        }
    }

    public void ShowPerfectText()
    {
        if (gameplayScreen.activeInHierarchy == true)
        {
            perfectText.FadeOnce();
        }
    }

    public void ShowGoodText()
    {
        if (gameplayScreen.activeInHierarchy == true)
        {
            goodText.FadeOnce();
        }
    }

    public void ShowPointsText(string points)
    {
        if (gameplayScreen.activeInHierarchy == true)
        {
            pointsText.GetComponent<Text>().text = points;
            pointsText.FadeOnce();
        }
    }

    public void GameplayDiamondText(string val)
    {
        if (gameplayScreen.activeInHierarchy == true)
        {
            gameplayDiamondText.GetComponent<Text>().text = val;
            gameplayDiamondText.FadeOnce();
            gameplayDiamondIcon.FadeOnce();
        }
    }

    /// <summary>
    /// Restarts the score count-up. The new run starts from whatever number is currently displayed,
    /// so an interrupted count carries on smoothly.
    /// </summary>
    public void UpdateGameplayScore()
    {
        if(updateGameplayScoreCoroutine != null)
        {
            StopCoroutine(updateGameplayScoreCoroutine);
        }
        updateGameplayScoreCoroutine = StartCoroutine(UpdateGameplayScoreCoroutine());
    }

    IEnumerator UpdateGameplayScoreCoroutine()
    {
        var startedLerpingTime = Time.time;
        var percentageComplete = 0f;
        // Parses the displayed text, so scoreText must always hold a plain integer.
        int fromCount = Convert.ToInt32(scoreText.text);
        int toCount = gameplayScore;
        while (percentageComplete < 1f)
        {
            
            var timeSinceStarted = Time.time - startedLerpingTime;
            // Counts over 0.25 seconds. For example, going from 10 to 15, the display shows
            // floor(12.5) = 12 halfway through, and the last frame reaches 15 because Lerp clamps
            // the fraction to 1.
            percentageComplete = timeSinceStarted / 0.25f;

            scoreText.text = Mathf.FloorToInt(Mathf.Lerp(fromCount, toCount, percentageComplete)).ToString();

            yield return null;
        }
    }

    /// <summary>
    /// Shows the stored balance plus this round's uncommitted pickups; for example, 100 stored and
    /// 3 picked up shows 103. The label reads "+1" when no text is given.
    /// </summary>
    public void IncreaseDiamondsText(string addedStr = null)
    {
        diamondsText.text = (GameManager.instance.diamonds + instance.diamonds).ToString();
        plusOneText.GetComponent<Text>().text = addedStr == null ? "+1" : addedStr;
        plusOneText.FadeOnce();
        plusOneTextDiamond.FadeOnce();
    }

    /// <summary>
    /// Starts a background fade, replacing any running one. The new fade starts from the camera's
    /// current color, so an interrupted fade does not jump.
    /// </summary>
    public void ChangeBgColor(string toColor)
    {
        if (changeBgColorCoroutine != null)
        {
            StopCoroutine(changeBgColorCoroutine);
        }
        changeBgColorCoroutine = StartCoroutine(ChangeBgColorCoroutine(toColor));
    }

    IEnumerator ChangeBgColorCoroutine(string toColorStr)
    {
        var startedLerpingTime = Time.time;
        var percentageComplete = 0f;

        Color fromColor = Camera.main.backgroundColor;
        // The palette key is mapped to a background hex string through GetBackground, and the # is
        // trimmed before parsing.
        Color toColor = AppHelper.HexToColor(GameManager.instance.GetBackground(toColorStr).Trim(new char[] { '#' }));

        while (percentageComplete < 1f)
        {
            var timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 0.5f;

            Camera.main.backgroundColor = Color.Lerp(fromColor, toColor, percentageComplete);

            // The fog overlay only follows the camera color while the fog is still in use; quality
            // level 2 has faded it out.
            if (GameManager.instance.lowfps < 2)
            {
                instance.fogBg.color = Camera.main.backgroundColor;
            }

            yield return null;
        }

        // The color is only saved once the fade finishes, so an interrupted fade never saves its
        // target.
        GameManager.instance.SetLastBgColor(GameManager.instance.GetBackground(toColorStr));
    }

    /// <summary>
    /// Flips the settings panel and refreshes the button icons so they match the current settings.
    /// </summary>
    public void ToggleSettingsPanel()
    {
        PlayAudio(buttonSfx);

        settingsPanel.SetActive(!settingsPanel.activeInHierarchy);
        SetSettingsPanel();
    }

    /// <summary>
    /// The click sound plays before the toggle, using the old state: switching sound off is heard,
    /// switching it on is silent. The new state is saved as 0 or 1, and music is muted to match.
    /// </summary>
    public void ToggleSound()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.soundOn = !GameManager.instance.soundOn;
        PlayerPrefs.SetInt("SoundOn", Convert.ToInt32(GameManager.instance.soundOn));
        SetSettingsPanel();
        GameManager.instance.MuteMusic(!GameManager.instance.soundOn);
    }

    /// <summary>
    /// Saved as 0 or 1, the same way as the sound setting.
    /// </summary>
    public void ToggleVibration()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.vibrationOn = !GameManager.instance.vibrationOn;
        PlayerPrefs.SetInt("VibrationOn", Convert.ToInt32(GameManager.instance.vibrationOn));
        SetSettingsPanel();
    }

    public void SetSettingsPanel()
    {
        settingsPanel.transform.Find("SoundButton").GetComponent<Image>().sprite = GameManager.instance.soundOn ? soundOnSprite : soundOffSprite;
        settingsPanel.transform.Find("VibrationButton").GetComponent<Image>().sprite = GameManager.instance.vibrationOn ? vibrationOnSprite : vibrationOffSprite;
    }

    /// <summary>
    /// Runs every second while the missions panel is open. It parses each stored available time and
    /// shows the time left as minutes:seconds.
    /// </summary>
    private void MissionsTimer()
    {
        DateTime sizeDt = Convert.ToDateTime(GameManager.instance.missionSizeUpAvailableTime);
        TimeSpan sizeDiff = sizeDt.Subtract(DateTime.Now);

        // Only the Minutes and Seconds parts of the span are shown, so 1 hour 5 minutes 30 seconds
        // displays as 05:30.
        sizeUpMissionButton.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:00}:{1:00}", sizeDiff.Minutes, sizeDiff.Seconds);

        DateTime perfectDt = Convert.ToDateTime(GameManager.instance.missionPerfectAvailableTime);
        TimeSpan perfectDiff = perfectDt.Subtract(DateTime.Now);

        perfectMissionButton.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:00}:{1:00}", perfectDiff.Minutes, perfectDiff.Seconds);

        DateTime scoreDt = Convert.ToDateTime(GameManager.instance.missionGameScoreAvailableTime);
        TimeSpan scoreDiff = scoreDt.Subtract(DateTime.Now);

        scoreMissionButton.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:00}:{1:00}", scoreDiff.Minutes, scoreDiff.Seconds);
    }

    /// <summary>
    /// Rebuilds the whole missions panel from GameManager state. Callers use it both to open the
    /// panel and to refresh it after a mission or mode changes.
    /// </summary>
    public void OpenMissionsPanel()
    {
        PlayAudio(buttonSfx);

        missionsPanel.SetActive(true);

        GameManager.instance.missionCompletedFlag = false;

        // Cancelling before restarting keeps a single timer running when the panel is refreshed
        // while already open.
        CancelInvoke("MissionsTimer");
        InvokeRepeating("MissionsTimer", 0f, 1f);

        // Reaching level 15 unlocks endless mode as soon as the panel opens. Because this runs
        // before the checks below, the Play button shows right away and the highlight is not
        // enabled.
        if (GameManager.instance.endlessModeUnlocked == 0 && GameManager.instance.level >= 15)
        {
            GameManager.instance.SetEndlessModeUnlocked();
        }

        // Each mission has three states. Completed shows the collect button, available shows the
        // goal text, and otherwise the lock, countdown and ad unlock button are shown.
        if (GameManager.instance.missionSizeUpCompleted == 1)
        {
            sizeUpMissionButton.transform.Find("Lock").gameObject.SetActive(false);
            sizeUpMissionButton.transform.Find("MissionText").gameObject.SetActive(false);
            sizeUpMissionButton.transform.Find("TimeText").gameObject.SetActive(false);
            sizeUpMissionButton.transform.Find("CompletedText").gameObject.SetActive(true);
            sizeUpMissionButton.transform.Find("CompletedText").GetComponent<Text>().text = "GET " + GameManager.instance.missionSizeUpTarget + " SIZE UPS COMPLETED";
            sizeUpMissionButton.transform.Find("CollectButton").gameObject.SetActive(true);
            sizeUpMissionButton.transform.Find("UnlockButton").gameObject.SetActive(false);
        }
        else
        {
            if (GameManager.instance.SizeUpMissionAvailable())
            {
                sizeUpMissionButton.transform.Find("Lock").gameObject.SetActive(false);
                sizeUpMissionButton.transform.Find("MissionText").gameObject.SetActive(true);
                sizeUpMissionButton.transform.Find("MissionText").GetComponent<Text>().text = "GET " + GameManager.instance.missionSizeUpTarget + " SIZE UPS IN A SINGLE GAME";
                sizeUpMissionButton.transform.Find("TimeText").gameObject.SetActive(false);
                sizeUpMissionButton.transform.Find("CompletedText").gameObject.SetActive(false);
                sizeUpMissionButton.transform.Find("CollectButton").gameObject.SetActive(false);
                sizeUpMissionButton.transform.Find("UnlockButton").gameObject.SetActive(false);
            }
            else
            {
                sizeUpMissionButton.transform.Find("Lock").gameObject.SetActive(true);
                sizeUpMissionButton.transform.Find("MissionText").gameObject.SetActive(false);
                sizeUpMissionButton.transform.Find("TimeText").gameObject.SetActive(true);
                sizeUpMissionButton.transform.Find("CompletedText").gameObject.SetActive(false);
                sizeUpMissionButton.transform.Find("CollectButton").gameObject.SetActive(false);
                sizeUpMissionButton.transform.Find("UnlockButton").gameObject.SetActive(true);
            }
        }
        
        if (GameManager.instance.missionGameScoreCompleted == 1)
        {
            scoreMissionButton.transform.Find("Lock").gameObject.SetActive(false);
            scoreMissionButton.transform.Find("MissionText").gameObject.SetActive(false);
            scoreMissionButton.transform.Find("TimeText").gameObject.SetActive(false);
            scoreMissionButton.transform.Find("CompletedText").gameObject.SetActive(true);
            scoreMissionButton.transform.Find("CompletedText").GetComponent<Text>().text = "SCORE " + GameManager.instance.missionGameScoreTarget + " POINTS COMPLETED";
            scoreMissionButton.transform.Find("CollectButton").gameObject.SetActive(true);
            scoreMissionButton.transform.Find("UnlockButton").gameObject.SetActive(false);
        }
        else
        {
            if (GameManager.instance.GameScoreCountMissionAvailable())
            {
                scoreMissionButton.transform.Find("Lock").gameObject.SetActive(false);
                scoreMissionButton.transform.Find("MissionText").gameObject.SetActive(true);
                scoreMissionButton.transform.Find("MissionText").GetComponent<Text>().text = "SCORE " + GameManager.instance.missionGameScoreTarget + " POINTS IN A SINGLE GAME";
                scoreMissionButton.transform.Find("TimeText").gameObject.SetActive(false);
                scoreMissionButton.transform.Find("CompletedText").gameObject.SetActive(false);
                scoreMissionButton.transform.Find("CollectButton").gameObject.SetActive(false);
                scoreMissionButton.transform.Find("UnlockButton").gameObject.SetActive(false);
            }
            else
            {
                scoreMissionButton.transform.Find("Lock").gameObject.SetActive(true);
                scoreMissionButton.transform.Find("MissionText").gameObject.SetActive(false);
                scoreMissionButton.transform.Find("TimeText").gameObject.SetActive(true);
                scoreMissionButton.transform.Find("CompletedText").gameObject.SetActive(false);
                scoreMissionButton.transform.Find("CollectButton").gameObject.SetActive(false);
                scoreMissionButton.transform.Find("UnlockButton").gameObject.SetActive(true);
            }
        }

        if (GameManager.instance.missionPerfectCompleted == 1)
        {
            perfectMissionButton.transform.Find("Lock").gameObject.SetActive(false);
            perfectMissionButton.transform.Find("MissionText").gameObject.SetActive(false);
            perfectMissionButton.transform.Find("TimeText").gameObject.SetActive(false);
            perfectMissionButton.transform.Find("CompletedText").gameObject.SetActive(true);
            perfectMissionButton.transform.Find("CompletedText").GetComponent<Text>().text = "GET " + GameManager.instance.missionPerfectTarget + " PERFECTS COMPLETED";
            perfectMissionButton.transform.Find("CollectButton").gameObject.SetActive(true);
            perfectMissionButton.transform.Find("UnlockButton").gameObject.SetActive(false);
        }
        else
        {
            if (GameManager.instance.PerfectTargetMissionAvailable())
            {
                perfectMissionButton.transform.Find("Lock").gameObject.SetActive(false);
                perfectMissionButton.transform.Find("MissionText").gameObject.SetActive(true);
                perfectMissionButton.transform.Find("MissionText").GetComponent<Text>().text = "GET " + GameManager.instance.missionPerfectTarget + " PERFECTS IN A ROW";
                perfectMissionButton.transform.Find("TimeText").gameObject.SetActive(false);
                perfectMissionButton.transform.Find("CompletedText").gameObject.SetActive(false);
                perfectMissionButton.transform.Find("CollectButton").gameObject.SetActive(false);
                perfectMissionButton.transform.Find("UnlockButton").gameObject.SetActive(false);
            }
            else
            {
                
                perfectMissionButton.transform.Find("Lock").gameObject.SetActive(true);
                perfectMissionButton.transform.Find("MissionText").gameObject.SetActive(false);
                perfectMissionButton.transform.Find("TimeText").gameObject.SetActive(true);
                perfectMissionButton.transform.Find("CompletedText").gameObject.SetActive(false);
                perfectMissionButton.transform.Find("CollectButton").gameObject.SetActive(false);
                perfectMissionButton.transform.Find("UnlockButton").gameObject.SetActive(true);
            }
        }

        // The endless mode button shows Play when unlocked and the lock otherwise.
        if (GameManager.instance.endlessModeUnlocked == 1)
        {
            missionsPanel.transform.Find("EndlessModeButton/Play").gameObject.SetActive(true);
            missionsPanel.transform.Find("EndlessModeButton/Lock").gameObject.SetActive(false);
        }
        else
        {
            missionsPanel.transform.Find("EndlessModeButton/Play").gameObject.SetActive(false);
            missionsPanel.transform.Find("EndlessModeButton/Lock").gameObject.SetActive(true);
        }

        if (GameManager.instance.endlessModeUnlocked == 0 && GameManager.instance.level >= 15)
        {
            missionsPanel.transform.Find("EndlessModeButton/Image").GetComponent<Fade>().enabled = true;
        }
        else
        {
            missionsPanel.transform.Find("EndlessModeButton/Image").GetComponent<Fade>().enabled = false;
        }

        // The check mark follows the game mode: 1 is level mode and 2 is endless mode. Any other
        // value leaves both marks as they were.
        if(GameManager.instance.gameMode == 1)
        {
            missionsPanel.transform.Find("UnlockLevelsButton/Check").gameObject.SetActive(true);
            missionsPanel.transform.Find("EndlessModeButton/Check").gameObject.SetActive(false);
        }
        if (GameManager.instance.gameMode == 2)
        {
            missionsPanel.transform.Find("UnlockLevelsButton/Check").gameObject.SetActive(false);
            missionsPanel.transform.Find("EndlessModeButton/Check").gameObject.SetActive(true);
        }

        // Progress toward the level 15 unlock; for example, level 6 gives 6 / 15 = 0.4. Image fill
        // amounts stay within 0 to 1, so higher levels show as full.
        missionsPanel.transform.Find("EndlessModeButton/Progress").GetComponent<Image>().fillAmount = Convert.ToSingle(GameManager.instance.level) / 15;
    }

    /// <summary>
    /// Collects a finished mission through GameManager, then rebuilds the panel. The game over
    /// diamond text is read after the call, so it shows whatever balance GameManager now holds.
    /// </summary>
    public void CompleteSizeUpMission()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.CompleteSizeUpMission();

        OpenMissionsPanel();

        gotDiamondsPanel.Show("+20");
        PlayAudio(diamondSfx);
        gameOverDiamondsText.text = GameManager.instance.diamonds.ToString();
        gameOverPlusOneText.GetComponent<Text>().text = "+20";
        gameOverPlusOneText.FadeOnce();
        gameOverPlusOneTextDiamond.FadeOnce();
    }

    /// <summary>
    /// Only requests the ad. The MissionUnlocked listener in Start reacts to the SizeUpMission ad
    /// type.
    /// </summary>
    public void UnlockSizeUpMission()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.GetComponent<AdsManager>().ShowRewardedAd(AdType.SizeUpMission);
    }

    /// <summary>
    /// Same flow as CompleteSizeUpMission, for the perfect cut mission.
    /// </summary>
    public void CompletePerfectTargetMission()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.CompletePerfectTargetMission();

        OpenMissionsPanel();

        gotDiamondsPanel.Show("+20");
        PlayAudio(diamondSfx);
        gameOverDiamondsText.text = GameManager.instance.diamonds.ToString();
        gameOverPlusOneText.GetComponent<Text>().text = "+20";
        gameOverPlusOneText.FadeOnce();
        gameOverPlusOneTextDiamond.FadeOnce();
    }

    /// <summary>
    /// Requests an ad of the PerfectTargetMission type, which the MissionUnlocked listener handles.
    /// </summary>
    public void UnlockPerfectTargetMission()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.GetComponent<AdsManager>().ShowRewardedAd(AdType.PerfectTargetMission);
    }

    /// <summary>
    /// Same flow as CompleteSizeUpMission, for the score mission.
    /// </summary>
    public void CompleteGameScoreCountMission()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.CompleteGameScoreCountMission();

        OpenMissionsPanel();

        gotDiamondsPanel.Show("+20");
        PlayAudio(diamondSfx);
        gameOverDiamondsText.text = GameManager.instance.diamonds.ToString();
        gameOverPlusOneText.GetComponent<Text>().text = "+20";
        gameOverPlusOneText.FadeOnce();
        gameOverPlusOneTextDiamond.FadeOnce();
    }

    /// <summary>
    /// Requests an ad of the GameScoreCountMission type, which the MissionUnlocked listener
    /// handles.
    /// </summary>
    public void UnlockGameScoreCountMission()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.GetComponent<AdsManager>().ShowRewardedAd(AdType.GameScoreCountMission);
    }

    /// <summary>
    /// Closes the panel, stops the per-second timer started by OpenMissionsPanel, and recomputes
    /// the indicator right away instead of after the one-second delay used by GameOver.
    /// </summary>
    public void CloseMissionsPanel()
    {
        PlayAudio(buttonSfx);

        missionsPanel.SetActive(false);

        RefreshUI();

        CancelInvoke("MissionsTimer");
        
        ActionIndicators();
    }

    /// <summary>
    /// The purchase itself is handled by IAPManager; the NoAdsPurchased listener in Start refreshes
    /// the UI afterwards.
    /// </summary>
    public void BuyNoAds()
    {
        PlayAudio(buttonSfx);
        GameManager.instance.GetComponent<IAPManager>().BuyNoAds();
    }

    public void RestorePurchases()
    {
        PlayAudio(buttonSfx);
        GameManager.instance.GetComponent<IAPManager>().RestorePurchases();
    }

    /// <summary>
    /// Lays out the HUD and game over screen for the current mode. Level mode moves the score and
    /// diamond icon down and shows the level label; endless mode uses the higher positions and
    /// hides the label.
    /// </summary>
    public void RefreshUI()
    {
        if (GameManager.instance.gameMode == 1)
        {
            scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -70f);
            diamondsIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, -145);
        }
        else
        {
            scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            diamondsIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, -75);
            
        }

        if (GameManager.instance.gameMode == 1)
        {
            gameOverScreen.transform.Find("LevelText").gameObject.SetActive(true);
            gameOverScreen.transform.Find("LevelText").GetComponent<Text>().text = "LEVEL " + GameManager.instance.level;
        }
        else
        {
            gameOverScreen.transform.Find("LevelText").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The reward is applied by the RewardedAdFinished listener when it sees the Diamonds ad type.
    /// </summary>
    public void ShowDiamonsAd()
    {
        PlayAudio(buttonSfx);
        GameManager.instance.GetComponent<AdsManager>().ShowRewardedAd(AdType.Diamonds);
    }

    /// <summary>
    /// Opens the privacy policy page in the system browser.
    /// </summary>
    public void OpenPrivacyPolicy()
    {
        PlayAudio(buttonSfx);
        Application.OpenURL("https://www.gamestudio.example/slicey");
    }

    public void OpenPrivacyPolicyPanel()
    {
        privacyPolicyPanel.SetActive(true);
    }

    /// <summary>
    /// Records acceptance through GameManager before hiding the panel.
    /// </summary>
    public void AcceptPrivacyPolicy()
    {
        PlayAudio(buttonSfx);

        GameManager.instance.SetPrivacyPolicyAccepted();

        privacyPolicyPanel.SetActive(false);
    }

    /// <summary>
    /// Sets the completion text and starts the fade on the text, its image and the panel itself.
    /// </summary>
    public void SetMissionText(string text)
    {
        missionCompletedPanel.transform.Find("MissionCompletedText").GetComponent<Text>().text = text;
        missionCompletedPanel.transform.Find("MissionCompletedText").GetComponent<Fade>().FadeOnce();
        missionCompletedPanel.transform.Find("Image").GetComponent<Fade>().FadeOnce();
        missionCompletedPanel.FadeOnce();
    }

    /// <summary>
    /// RateUs and Share both open the same store listing.
    /// </summary>
    public void RateUs()
    {
        PlayAudio(buttonSfx);
        Application.OpenURL("market://details?id=com.example.sliceit");
    }

    public void Share()
    {
        PlayAudio(buttonSfx);
        Application.OpenURL("market://details?id=com.example.sliceit");
    }

    public void ShowTutorialPanel()
    {
        tutorialPanel.SetActive(true);
    }

    public void CloseTutorialPanel()
    {
        tutorialPanel.SetActive(false);
    }

    /// <summary>
    /// At level 15 or above while endless mode is still locked, the first press unlocks it and
    /// switches to mode 2; once unlocked, a press just switches. Below level 15 a press does
    /// nothing.
    /// </summary>
    public void EndlessModeButton()
    {
        if (GameManager.instance.endlessModeUnlocked == 0 && GameManager.instance.level >= 15)
        {
            GameManager.instance.SetEndlessModeUnlocked();
            GameManager.instance.SetGameMode(2);
            OpenMissionsPanel();
            RefreshUI();
        }
        else if (GameManager.instance.endlessModeUnlocked == 1)
        {
            GameManager.instance.SetGameMode(2);
            OpenMissionsPanel();
            RefreshUI();
        }
    }

    /// <summary>
    /// Switches to level mode, with no unlock condition, then rebuilds the panel and the HUD
    /// layout.
    /// </summary>
    public void UnlockLevelsButton()
    {
        GameManager.instance.SetGameMode(1);
        OpenMissionsPanel();
        RefreshUI();
    }

    /// <summary>
    /// Shows the level bar and its level labels, then animates the fill, replacing any fill
    /// animation already running.
    /// </summary>
    public void SetLevelBar(int level, int score)
    {
        levelBar.SetActive(true);

        levelBar.transform.Find("CurrentLevel").GetComponent<Text>().text = level.ToString();
        levelBar.transform.Find("NextLevel").GetComponent<Text>().text = (level + 1).ToString();

        if (levelBarCoroutine != null)
        {
            StopCoroutine(levelBarCoroutine);
        }

        levelBarCoroutine = StartCoroutine(LevelBarCoroutine(level, score));
    }

    public void HideLevelBar()
    {
        levelBar.SetActive(false);
    }

    IEnumerator LevelBarCoroutine(int level, int score)
    {
        Image img = levelBar.transform.Find("LevelBarFill").GetComponent<Image>();

        var startedLerpingTime = Time.time;
        var percentageComplete = 0f;

        float startFillAmount = img.fillAmount;
        // Target fill is the score as a fraction of the next level's requirement; for example, 45
        // points against 90 gives 0.5. The animation starts from the current fill, so an
        // interrupted fill continues from where it stopped.
        float endFillAmount = Convert.ToSingle(score) / Convert.ToSingle(GameManager.instance.GetNeededScoreForLevel(level+1));

        Debug.Log("startFillAmount: " + startFillAmount);
        Debug.Log("endFillAmount: " + endFillAmount);
        Debug.Log("score: " + score);
        Debug.Log("next score: " + GameManager.instance.GetNeededScoreForLevel(level + 1));

        while (percentageComplete < 1f)
        {
            var timeSinceStarted = Time.time - startedLerpingTime;
            // Fills over 0.25 seconds. Lerp clamps the fraction to 1, so the last frame lands
            // exactly on the target.
            percentageComplete = timeSinceStarted / 0.25f;

            img.fillAmount = Mathf.Lerp(startFillAmount, endFillAmount, percentageComplete);

            yield return null;
        }
    }
}
