/*
 * Runs the gacha spin button. It picks a locked gacha level by weight, sets the in-app purchase
 * product for it and, after a purchase or a free spin, starts the unlock animation through
 * GameController. A paid spin goes through HandleClick, which builds a level, calls Setup and
 * shows the fade panel; HandlePurchase or HandleFail then runs on the purchase result. FreeSpin
 * spends one count from the free_spin PlayerPrefs key and unlocks the level directly. Once no
 * locked level remains, DisableGachaPurchase removes the IAPButton, and later clicks only queue
 * the no-more-gacha dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Linq;

/// <summary>
/// Handles the logic for the Gahca Purchase button
/// Reusable
/// </summary>
public class GotchaPurchaseBtn : MonoBehaviour
{
	public GameController gameController;
	public int level_id;
	private LevelData level;
	public GameObject freeSpinBtn;

	public LevelData selectedGotch;

	private bool _allGachaPurchased;

	private void Awake(){
		gameController = FindObjectOfType<GameController>();

		// If the Player has Free Spins reward, hide the freeSpin btn
		if (PlayerPrefs.GetInt ("free_spin") > 0) {
			freeSpinBtn.gameObject.SetActive (false);
		}
	}

	private void OnEnable(){
		// Counts the levels that neither the level data nor the player data marks unlocked; when
		// none are left, purchasing is disabled and the price label is left as it is.
		if (DataController.Instance != null)
		{
			if(
				DataController.Instance.gotchaData.Count(
					r => !r.unlocked && !r.playerData.unlocked
				) == 0)
			{
				DisableGachaPurchase();
				return;
			}
		}

		// A positive free_spin count shows the free-spin button and the free price label;
		// otherwise the paid price is shown.
		if (PlayerPrefs.GetInt ("free_spin") > 0) {
			freeSpinBtn.SetActive (true);					
			transform.Find("Price/Text").GetComponent<Text>().text = (string)(Localization.LocalizableString)"無料";
		}
		else {			
			freeSpinBtn.SetActive (false);
			transform.Find("Price/Text").GetComponent<Text>().text = (string)(Localization.LocalizableString)"¥360";
		}
	}

	public void DisableGachaPurchase()
	{
        var iapButton = GetComponent<IAPButton>();
        Destroy(iapButton);

		freeSpinBtn.SetActive(false);
		_allGachaPurchased = true;
	}
	
	public void Setup(LevelData currentlevel)
	{
		
		level_id = currentlevel.level_id;
		level = currentlevel;
		
		var iapButton = GetComponent<IAPButton>();
		// Re-enables the IAPButton and binds it to this level's product, e.g. level 12 becomes
		// g_12.
		iapButton.enabled = true;
		//Overrides productId
		iapButton.productId = "g_"+this.level_id;
	}

	//game store purchase
	public void HandlePurchase()
	{
		Debug.Log(string.Format("You have purchased and got {0}.", this.level_id));

		//tag purchased player
		OneSignal.SendTag("gacha_purchased","true");

		//count number of player's gacha purchased player items
		if (!PlayerPrefs.HasKey ("gacha_purchased_count")) {
			// The first purchase starts the counter at 1 and each later one adds one; the total is
			// then sent as a string tag.
			PlayerPrefs.SetInt ("gacha_purchased_count", 1);
		}
		else {
			int purchasedCount = PlayerPrefs.GetInt ("gacha_purchased_count");
			purchasedCount += 1;
			PlayerPrefs.SetInt ("gacha_purchased_count", purchasedCount);
		}
		OneSignal.SendTag ("gacha_purchased_count",PlayerPrefs.GetInt ("gacha_purchased_count").ToString());

        // The unlock animation starts only while the game is in the gacha menu state, and it uses
        // the level from the last Setup call.
        if (GameState.State == State.MainMenuNavGacha)
        {
            gameController.fadePanel.gameObject.SetActive(false);
            gameController.StartGachaAnimation(level);
        }
	}

	/// <summary>
	/// Method executes if the game player has available free spins 
	/// </summary>
	public void FreeSpin() {
		// If player has rare gacha, build rare gacha/unlock rare gacha 
		if (PlayerPrefs.GetInt ("free_spin") > 0 && PlayerPrefs.GetInt ("rare_gacha") > 0)
		{
			// The rare path needs both a free spin and a rare_gacha count; the rare_gacha key is
			// deleted after the pick, so one grant gives one rare spin.
			selectedGotch = BuildRareGatcha ();
			PlayerPrefs.DeleteKey("rare_gacha");
		}

		else
		{
			selectedGotch = BuildGotcha ();
		}
	

        if(selectedGotch != null)
		{
			int freeSpins = 0;

			if (PlayerPrefs.HasKey ("free_spin")){		
				freeSpins = PlayerPrefs.GetInt ("free_spin");
			}
			// Takes one spin off the stored count and writes it back before the level is unlocked.
			freeSpins--;

			// Subtract the Free Spin
			PlayerPrefs.SetInt ("free_spin", freeSpins);

			Setup(selectedGotch);
            // Saves the unlock for the level_id that Setup has just set, then plays the animation
            // for that same level.
            gameController.dataController.SavePlayerGotchaUnlocks(level_id);
            gameController.StartGachaAnimation(level);
        }

	}

	//Free spin
	public void ShowFadePanel()
	{
		gameController.fadePanel.gameObject.SetActive(true);
	}
	
	public void HandleClick()
	{
		if (!_allGachaPurchased) {
			selectedGotch = BuildGotcha ();
	
			if (selectedGotch != null) {
				Setup (selectedGotch);
				// sound Effect
				SoundManager.instance.PlaySingle(gameController.Click_Sound);
				
				//hides emilia
				gameController.gachaPanel.Find("Emilia").gameObject.SetActive(false);
				
				ShowFadePanel();
			}
		} else {
			OneSignal.SendTag ("all_gacha_purchased", "true");
			MarketingController.Instance.AddMessage("NoMoreGachaDialog", State.MainMenuNavGacha);

		}
	}
	
	private LevelData BuildRareGatcha()
	{
		List<LevelData> gatcha = new List<LevelData>();
		// Rare candidates are locked levels whose weight is exactly 5. One is picked uniformly,
		// because the int form of Random.Range excludes its upper bound; when there are none, a
		// normal weighted pick is made instead.
		DataController.Instance.gotchaData.Where(r=>!r.unlocked&&!r.playerData.unlocked && r.weighted == 5).ToList().ForEach(r => {
			gatcha.Add(r);
		});
		if(gatcha.Count>0) return gatcha[Random.Range(0, gatcha.Count)];
		return BuildGotcha();
	}
	
	public LevelData BuildGotcha()
	{
        // The shared dictionary is rebuilt on every call, keyed by level with its weight as the
        // value; Add throws if the same LevelData appears twice in gotchaData.
        GameController.Instance.PlatformContentDict = new Dictionary<LevelData, int>();
		Debug.Log(GameController.Instance.PlatformContentDict.Keys);
        DataController.Instance.gotchaData.Where(r=>!r.unlocked&&!r.playerData.unlocked).ToList().ForEach(r => {
			GameController.Instance.PlatformContentDict.Add(r, r.weighted);
		});
        if (GameController.Instance.PlatformContentDict.Count > 0)
        {
            // WeightedRandomizer picks one level from the dictionary. When the dictionary is
            // empty, purchasing is disabled and null is returned, which callers check before
            // calling Setup.
            var _unlockedLevel = WeightedRandomizer.From(GameController.Instance.PlatformContentDict).TakeOne();
            Debug.Log(_unlockedLevel.level_name);
            return _unlockedLevel;
        }
        else DisableGachaPurchase();
		return null;
	}
	
	public void HandleFail(){
		// Reverses the fade panel and the hidden character that HandleClick set up.
		gameController.fadePanel.gameObject.SetActive(false);
		gameController.gachaPanel.Find("Emilia").gameObject.SetActive(true);
	}
}
