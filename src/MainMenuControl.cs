using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using App;

/// <summary>
/// The main menu: play, the blade skins panel and the ad for diamonds
/// </summary>
public class MainMenuControl : MonoBehaviour {

	public GameObject knifeSkinsPanel;

	[SerializeField]
	private Text diamondsText;

	/// <summary>
	/// The rows of the skins panel, one a skin
	/// </summary>
	[SerializeField]
	private KnifeButton[] knifeButtons;

	private void Start () {
		GameManager.instance.adsManager.InitAds ();
		Knife.instance.SetActivePlayerKnife ();
		knifeSkinsPanel.SetActive (false);
		RefreshUI ();

		EventManager.StartListening ("RewardedAdFinished", () => {
			if (GameManager.instance.adsManager.GetAdType () == AdType.Diamonds) {
				GameManager.instance.SetDiamonds (GameManager.instance.diamonds + 20);
				RefreshUI ();
				if (knifeSkinsPanel.activeInHierarchy) {
					OpenKnifeSkinsPanel ();
				}
			}
		});
	}

	public void Play () {
		SceneManager.LoadScene ("Game");
	}

	/// <summary>
	/// Shows the skins panel, each row as active, owned or locked
	/// </summary>
	public void OpenKnifeSkinsPanel () {
		knifeSkinsPanel.SetActive (true);
		foreach (KnifeButton button in knifeButtons) {
			if (button.id == GameManager.instance.activeKnife) {
				button.SetActive (true);
			} else if (GameManager.instance.PlayerOwnsKnife (button.id)) {
				button.SetActive (false);
			} else {
				button.SetLocked ();
			}
		}
	}

	public void CloseKnifeSkinsPanel () {
		knifeSkinsPanel.SetActive (false);
	}

	/// <summary>
	/// Shows the saved diamonds
	/// </summary>
	public void RefreshUI () {
		diamondsText.text = GameManager.instance.diamonds.ToString ();
	}

	/// <summary>
	/// Shows a rewarded ad worth 20 diamonds
	/// </summary>
	public void AdForDiamondsButton () {
		GameManager.instance.adsManager.ShowRewardedAd (AdType.Diamonds);
	}
}
