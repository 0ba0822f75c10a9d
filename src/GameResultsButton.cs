using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the actions of the buttons on the results modal window
/// Also handles sharing the results to Twitter.
/// </summary>
public class GameResultsButton : MonoBehaviour
{
	public GameObject windowfadePanel;
	public Transform gameResultsModal;
	public Transform gameResultsPanel;
	public Transform mainmenuPanel;
	public Transform gamePanel;
	public string twitterString;

    // The TWITTER_ADDRESS is the URL that Unity points to when sending the tweet
    // Our message is encoded and sent to the URL using web form encoding, the default method.
    // More info at: http://unity3d.com/support/documentation/ScriptReference/Application.OpenURL.html
    // For more on Twitter's web intents and parameters, see https://dev.twitter.com/docs/intents
    private string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";

	//Instance of Replay button
	public void HandleClickReplay() {
		StartCoroutine (PlayReplayAni ());
		SoundManager.instance.PlaySingle (GameController.Instance.Window_Sound);
	} //End of Replay button

	//Instance of Close button
	public void HandleClickClose() {
		StartCoroutine (PlayCloseAni ());
		SoundManager.instance.PlaySingle (GameController.Instance.Window_Sound);
	} //End of Close Button


	//Co Routine  called when Replay Button is clicked
	private IEnumerator PlayReplayAni() {
		Animation anim = gameResultsModal.GetComponent<Animation>();
		anim.Play ("CloseModal");
		windowfadePanel.GetComponent<Animation>().Play("WindowFadeHide");
		while(anim.isPlaying) yield return null;
		gameResultsModal.gameObject.SetActive(false);
		// Reset stars animation
		gameResultsModal.Find ("stars/Star_Anim").GetComponent<starFxController> ().Reset ();

		GameController.Instance.StartGame (false);
	}//End of Co Routine


	/// <summary>
	/// Co-routine called when Close button is clicked
	/// </summary>
	/// <returns>The close ani.</returns>
	private IEnumerator PlayCloseAni() {
		Animation anim = gameResultsModal.GetComponent<Animation>();
		anim.Play ("CloseModal");
		windowfadePanel.GetComponent<Animation> ().Play ("WindowFadeHide");
		while(anim.isPlaying) yield return null;
		gameResultsModal.gameObject.SetActive(false); // hides the results modal
		gameResultsModal.Find ("stars/Star_Anim").GetComponent<starFxController> ().Reset ();

		var _selectedWorld = GameController.Instance.selectedWorld;
		var _selecteLevel = GameController.Instance.selectedLevel;

		//Failsafe if the player closes modal after watching ending or after loading the game (navigating to storypanel without completing a level)
		if (_selecteLevel.playerData.completed && _selecteLevel.level_id == 4 && _selecteLevel.gameType == LevelData.GameType.normal) 
		{
			var _storyPanel = GameController.Instance.storyPanel;

			_storyPanel.GetComponent<DialogueController>().character = _selectedWorld.storyData.charType.ToString();
			_storyPanel.GetComponent<DialogueController>().messages = _selectedWorld.storyData.dialogue;
			_storyPanel.GetComponent<DialogueController>().currentWorld = _selectedWorld.world_id;
			
			GameController.Instance.ShowHideMenu(gamePanel); // Hides the game
			GameController.Instance.ShowHideMenu(_storyPanel); // Shows the story panel
			GameController.Instance.ResetMenuBackgrounds();
			GameController.Instance.MenuBackgrounds[2].SetActive(true);
		} //End of failsafe

		// Regular puzzle mode behavior
		else if (_selecteLevel.gameType == LevelData.GameType.normal) 
		{
			GameController.Instance.ShowMainMenuLevels (GameController.Instance.selectedLevels);
			SoundManager.instance.ChangeBGM (GameController.Instance.Title_BGM);
		}

		//Gacha mode
		else if (_selecteLevel.gameType == LevelData.GameType.gacha)
		{
			GameController.Instance.MainMenuShowGachaLevels();

			SoundManager.instance.ChangeBGM (GameController.Instance.Title_BGM);
		}
	}//End of Co Routine

	public void ShareToTW(string linkParameter)
	{
		int selectedWorldID = GameController.Instance.selectedWorld.world_id;
		int selectedLevel = GameController.Instance.selectedLevel.level_id;
		int moves = GameController.Instance.currentMoves;
		string time = GameController.Instance.currentTime.ToTimeString ();
		string hints = GameController.Instance.showhints ? "ヒントあり" : "ヒントなし";

		// if the game mode is normal, show world and level on tweet message
		if (GameController.Instance.selectedLevel.gameType == LevelData.GameType.normal) 
		{
			if (GameController.Instance.selectedWorld.world_id > 0) {
				twitterString = string.Format ((string)(Localization.LocalizableString)"TwitterShareNormal", selectedWorldID, selectedLevel, moves, time, hints);
			}

		} else {
			// else show level and change verbiage on the end a bit
			twitterString = string.Format ((string)(Localization.LocalizableString)"TwitterShareGacha", selectedLevel ,moves, time, hints);
		}

        Application.OpenURL(TWITTER_ADDRESS + "?lang=" + (Localization.LocalizationManager.Instance.CurrentLocale == Localization.Locale.JP ? "ja" : "en") + "&text=" + WWW.EscapeURL(twitterString));
    }
}
