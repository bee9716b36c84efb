/*
 * Draws one knife entry in the skin shop and handles taps on it. SetActive shows it as owned,
 * either highlighted or not. SetLocked shows it as not owned, with either a diamond price or a
 * mission description and a progress fill. Select equips the knife, buys it, or flashes the
 * ad-for-diamonds button. Child objects are found by name each time, so the entry needs
 * DiamondImage, PriceText, MissionText, MissionProgress and Progress children. After Select the
 * open panel is reopened, so every entry is redrawn from the new ownership state.
 */
using UnityEngine;
using UnityEngine.UI;

public class KnifeButton : MonoBehaviour {
	/// <summary>
	/// Knife identifier passed to GameManager; SetLocked compares it with fixed ids to choose which
	/// stat drives the mission progress.
	/// </summary>
	public string id;
	public Sprite inactiveBg, activeBg;
	public Image bg;
	public Sprite actionTextSelectSprite, actionTextActiveSprite, actionTextUnlockSprite;
	public Image actionText;
	public GameObject buyImage, skinImage;
	/// <summary>
	/// A value of -1 or lower marks a knife unlocked by a mission rather than bought; SetLocked and
	/// Select both branch on price &gt; -1.
	/// </summary>
	public int price;
	public string desc;

	public void SetActive(bool isActive) {
		buyImage.SetActive(false);
		skinImage.SetActive(true);
		bg.sprite = isActive ? activeBg : inactiveBg;
		bg.SetNativeSize();
		actionText.gameObject.SetActive(true);
		actionText.sprite = isActive ? actionTextActiveSprite : actionTextSelectSprite;
		transform.Find("DiamondImage").gameObject.SetActive(false);
		transform.Find("PriceText").gameObject.SetActive(false);
		transform.Find("MissionText").gameObject.SetActive(false);
		transform.Find("MissionProgress").gameObject.SetActive(false);
	}

	public void SetLocked() {
		buyImage.SetActive(false);
		skinImage.SetActive(false);
		bg.sprite = inactiveBg;
		bg.SetNativeSize();
		if (price > -1) {
			transform.Find("DiamondImage").gameObject.SetActive(true);
			transform.Find("PriceText").gameObject.SetActive(true);
			transform.Find("PriceText").GetComponent<Text>().text = price.ToString();
			transform.Find("MissionText").gameObject.SetActive(false);
			transform.Find("MissionProgress").gameObject.SetActive(false);
			actionText.gameObject.SetActive(true);
			// Fill is the share of the price already held, e.g. 50 diamonds toward a price of 200
			// gives 0.25.
			transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.diamonds) / System.Convert.ToSingle(price);
		} else {
			transform.Find("DiamondImage").gameObject.SetActive(false);
			transform.Find("PriceText").gameObject.SetActive(false);
			transform.Find("MissionText").gameObject.SetActive(true);
			transform.Find("MissionText").GetComponent<Text>().text = desc;
			transform.Find("MissionProgress").gameObject.SetActive(true);
			transform.Find("MissionProgress").GetComponent<Text>().text = string.Empty;
			actionText.gameObject.SetActive(false);
			// These are separate ifs, but each tests a different id, so at most one runs; any
			// other id keeps the empty progress text set above.
			if (id == "4") {
				// Percentage of a fixed target, rounded to two places, e.g. a totalScore of 10000
				// against 40000 shows "25%"; the text has no 100% cap.
				transform.Find("MissionProgress").GetComponent<Text>().text = System.Math.Round(System.Convert.ToSingle(GameManager.instance.totalScore) / 40000f * 100f, 2).ToString() + "%";
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.totalScore) / 40000f;
			} if (id == "8") {
				transform.Find("MissionProgress").GetComponent<Text>().text = System.Math.Round(System.Convert.ToSingle(GameManager.instance.totalScore) / 400000f * 100f, 2).ToString() + "%";
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.totalScore) / 400000f;
			} if (id == "16") {
				transform.Find("MissionProgress").GetComponent<Text>().text = System.Math.Round(System.Convert.ToSingle(GameManager.instance.totalScore) / 1200000f * 100f, 2).ToString() + "%";
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.totalScore) / 1200000f;
			} if (id == "12") {
				transform.Find("MissionProgress").GetComponent<Text>().text = System.Math.Round(System.Convert.ToSingle(GameManager.instance.sizeUpCount) / 300f * 100f, 2).ToString() + "%";
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.sizeUpCount) / 300f;
			} if (id == "18") {
				transform.Find("MissionProgress").GetComponent<Text>().text = System.Math.Round(System.Convert.ToSingle(GameManager.instance.sizeUpCount) / 600f * 100f, 2).ToString() + "%";
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.sizeUpCount) / 600f;
			} if (id == "2") {
				// Best-value missions show the raw best value rather than a percentage; only the
				// fill is scaled against the target.
				transform.Find("MissionProgress").GetComponent<Text>().text = "BEST " + GameManager.instance.maxScore.ToString();
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.maxScore) / 4800f;
			} if (id == "10") {
				transform.Find("MissionProgress").GetComponent<Text>().text = "BEST " + GameManager.instance.maxScore.ToString();
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.maxScore) / 9600f;
			} if (id == "6") {
				transform.Find("MissionProgress").GetComponent<Text>().text = "BEST " + GameManager.instance.bestPerfectsInARow.ToString();
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.bestPerfectsInARow) / 10f;
			} if (id == "14") {
				transform.Find("MissionProgress").GetComponent<Text>().text = "BEST " + GameManager.instance.bestPerfectsInARow.ToString();
				transform.Find("Progress").GetComponent<Image>().fillAmount = System.Convert.ToSingle(GameManager.instance.bestPerfectsInARow) / 25f;
			}
		}
	}

	public void Select() {
		// Owned knives are just equipped. Unowned knives are bought only when priced and
		// affordable; mission knives change nothing here.
		if (GameManager.instance.PlayerOwnsKnife(id)) {
			GameManager.instance.SetActiveKnife(id);
			GameObject.Find("MainMenuControl").GetComponent<MainMenuControl>().CloseKnifeSkinsPanel();
		} else {
			if (price > -1) {
				if (GameManager.instance.diamonds >= price) {
					GameManager.instance.AddKnife(id);
					// The compound assignment subtracts the price from the diamonds field first,
					// and that reduced value is what SetDiamonds receives.
					GameManager.instance.SetDiamonds(GameManager.instance.diamonds -= price);
					GameManager.instance.SetActiveKnife(id);
					PlayerPrefs.Save();
					GameObject.Find("MainMenuControl").GetComponent<MainMenuControl>().RefreshUI();
					GameObject.Find("MainMenuControl").GetComponent<MainMenuControl>().CloseKnifeSkinsPanel();
				} else {
					// Not enough diamonds: flashes the panel's ad-for-diamonds button instead of
					// buying.
					GameObject.Find("MainMenuControl").GetComponent<MainMenuControl>().knifeSkinsPanel.transform.Find("AdForDiamondsButton").GetComponent<FlashImage>().FlashOnce();
				}
			}
		}
		App.Knife.instance.SetActivePlayerKnife();
		// If the panel is still showing, for instance after a failed purchase, reopening it
		// redraws every entry.
		if (GameObject.Find("MainMenuControl").GetComponent<MainMenuControl>().knifeSkinsPanel.activeInHierarchy) {
			GameObject.Find("MainMenuControl").GetComponent<MainMenuControl>().OpenKnifeSkinsPanel();
		}
	}
}
