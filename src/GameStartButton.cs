/*
 * Drives the pre-game modal. It shows the hint toggle and, for gacha levels, a difficulty panel in
 * which Easy and Normal each show their own stars, time, moves and hint result. OnEnable clears
 * the Normal cache, reloads the Normal results from PlayerPrefs and locks Normal until the level
 * is completed. SetUIForDifficulty then switches the shared star, time, moves and hint widgets
 * between the cached Easy values and the Normal values. Start wires the start button to
 * StartButtonClick, which hands GameController a difficulty and a numeric code. Closing plays the
 * modal animation and hides the panel only after it ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Handles the logic for the pre-game panel
/// When a level is selected in a normal puzzle, brings players to this panel
/// </summary>
public class GameStartButton : MonoBehaviour
{
	public GameObject windowfadePanel;
	public Transform gameStartModal, gameStartPanel, mainmenuPanel;
	public Image hintCheckMarkIcon;
	public Text hintCheckMarkText;
	public Sprite hintCheckMarkSpriteOn;
	public Sprite hintCheckMarkSpriteOff;

	// difficulty logic only pertains to gacha game mode
	public GameObject difficultyPanel;
	public Button easyButton, normalButton, extremeButton,startButton;
	/// <summary>
	/// Lights the selected difficulty button, the earned Normal stars and the hint check mark; the
	/// dimmed and hint-off states use greyColor instead.
	/// </summary>
	public Color orangeColor = new Color32 (255, 140, 0, 255);  // #FF8C00
	public Color greyColor = new Color32 (126, 126, 126, 255);

	public Image StarOne,StarTwo,StarThree;
	public Sprite StarOn,StarOff;

	/// <summary>
	/// Tint that DisableButton gives the Normal button's own Image when it is locked; OnEnable sets
	/// that Image back to white first, so the tint does not carry over from an earlier level.
	/// </summary>
	public Color disabledColor;

	public bool _normalCompleted;

	public Difficulty SelectedDifficulty = Difficulty.Easy;

    /// <summary>
    /// The Easy results are read back from whatever the star, time, moves and hint widgets show on
    /// the first SetUIForDifficulty call after OnEnable, so those widgets must already hold the
    /// Easy results before the player first switches difficulty.
    /// </summary>
    [HideInInspector] public bool    easyStarsCached;
    [HideInInspector] public int     easyStars;
    [HideInInspector] public string  easyMoves;
    [HideInInspector] public string  easyTime;
    [HideInInspector] public bool    easyHints;
    [HideInInspector] public int     normalStars;
    [HideInInspector] public string  normalMoves;
    [HideInInspector] public string  normalTime;
    [HideInInspector] public bool	normalHints;

    public Text timeText;
    public Text movesText;
    public Image hintImage;
    public Sprite hintsOn, hintsOff;

    private void Update()
    {
		// Repaints the hint check mark every frame, so ToggleHints only has to save the new
		// setting.
		ButtonHintsUpdateUI ();
    }

    private void Start()
    {
        // Added once in Start, so the start button gets a single listener for the life of this
        // component.
        startButton.onClick.AddListener(delegate{StartButtonClick();});
    }

    public void SetUIForDifficulty()
    {
        if (!easyStarsCached)
        {
            // Counts the star images whose current sprite is named Star_01_on; for example, two
            // lit stars give easyStars = 2, and switching back to Easy later lights StarOne and
            // StarTwo and turns StarThree off.
            easyStars   = new List<Image>{ StarOne, StarTwo, StarThree}.Count( r => r.sprite.name == "Star_01_on" );
            easyTime    = timeText.text;
            easyMoves   = movesText.text;
            easyHints   = hintImage.sprite == hintsOn;
            easyStarsCached = true;
        }

        switch(SelectedDifficulty)
        {
            case Difficulty.Easy:
                StarOne.sprite = easyStars >= 1 ? StarOn : StarOff;
                StarTwo.sprite = easyStars >= 2 ? StarOn : StarOff;
                StarThree.sprite = easyStars >= 3 ? StarOn : StarOff;
                StarOne.color = Color.white;
                StarTwo.color = Color.white;
                StarThree.color = Color.white;
                timeText.text = easyTime;
                movesText.text = easyMoves;
                hintImage.sprite = easyHints ? hintsOn : hintsOff;
            break;
            case Difficulty.Normal:
                // Earned Normal stars get the on sprite and turn orange; stars not earned get the
                // off sprite but keep their current colour.
                if (normalStars >= 1)
                {
                    StarOne.sprite = StarOn;
                    StarOne.color = orangeColor;
                }
                else StarOne.sprite = StarOff;
                if (normalStars >= 2)
                {
                    StarTwo.sprite = StarOn;
                    StarTwo.color = orangeColor;
                }
                else StarTwo.sprite = StarOff;
                if (normalStars >= 3)
                {
                    StarThree.sprite = StarOn;
                    StarThree.color = orangeColor;
                }
                else StarThree.sprite = StarOff;
                timeText.text = normalTime;
                movesText.text = normalMoves;
                hintImage.sprite = normalHints ? hintsOn : hintsOff;
            break;
        }
    }

	/// <summary>
	/// Whenever the GameStartButton is avaialble, it triggers the following logic
	/// </summary>
    private void OnEnable()
    {
        // The whole reset is skipped when no difficulty panel is assigned, and the cached values
        // from the last use stay in place.
        if (difficultyPanel != null)
        {
            // Easy button is active by default

            // Stars, time, moves, and hints cached boolean
            easyStarsCached = false;
            StarOne.color = Color.white;
            StarTwo.color = Color.white;
            StarThree.color = Color.white;
            normalStars = 0;
            normalTime = string.Empty;
            normalMoves = string.Empty;
			normalHints = false;

			//Only toggles extended panel for gacha mode
            difficultyPanel.SetActive(GameController.Instance.selectedLevel.gameType == LevelData.GameType.gacha);
            normalButton.gameObject.GetComponent<Image>().color = Color.white;
            // Runs before Easy is selected below; on an uncompleted level it also forces Easy and
            // tints the Normal button.
            DisableButton(normalButton);
            SelectedDifficulty = Difficulty.Easy;

            // Normal PlayerPrefs
            var normalImageSettingName = string.Format("{0}_{1}_", GameController.Instance.selectedLevel.level_image, Difficulty.Normal.ToString().ToLower());
			Debug.Log (normalImageSettingName);
            // Normal results are stored under keys built from the level image, e.g. an image named
            // abc gives abc_normal_score, abc_normal_time, abc_normal_moves and abc_normal_hints;
            // only the score key decides whether any Normal result is loaded.
            if (PlayerPrefs.HasKey(normalImageSettingName + "score"))
            {
                var score = PlayerPrefs.GetInt(normalImageSettingName + "score");
                normalStars = GameController.Instance.StarScore(score);
                normalTime = PlayerPrefs.GetFloat(normalImageSettingName + "time").ToTimeString();
                normalMoves = PlayerPrefs.GetInt(normalImageSettingName + "moves").ToString();
                // Hints are saved as an int in which 1 means hints were used; any other value
                // reads as false.
                normalHints = PlayerPrefs.GetInt(normalImageSettingName + "hints")==1 ? true : false;
				Debug.Log (normalStars);
				Debug.Log (normalTime);
				Debug.Log (normalMoves);
				Debug.Log (normalHints);
            }

            switch (SelectedDifficulty)
            {
                case Difficulty.Easy:
                    BrightenButton(easyButton);
                    DimButton(normalButton);
                break;

                case Difficulty.Normal:
                    DimButton(easyButton);
                    DisableButton(normalButton);
                    BrightenButton(normalButton);
                break;
            }
        }
    }

    public void StartButtonClick()
    {
        // Normal puzzles ignore the difficulty selection and start with code 0. Gacha levels map
        // Easy to 3 and both Normal and Extreme to 4, the same codes that ToggleDifficulty takes.
        if (GameController.Instance.selectedLevel.gameType == LevelData.GameType.normal)
		{
            GameController.Instance.currentDifficulty = Difficulty.None;
            GameController.Instance.StartButtonClicked(0);
		}
		else
		{
            GameController.Instance.currentDifficulty = SelectedDifficulty;
            switch(SelectedDifficulty)
            {
                case Difficulty.Easy:   GameController.Instance.StartButtonClicked(3); break;
                case Difficulty.Normal: GameController.Instance.StartButtonClicked(4); break;
                case Difficulty.Extreme: GameController.Instance.StartButtonClicked(4); break;
            }
		}
    }

	public void ToggleDifficulty(int difficultyLevel)
	{
		// Values other than 3 and 4 leave the selection and the button colours unchanged but still
		// refresh the displayed results.
		switch (difficultyLevel) 
		{
			case 3: /** Easy **/
				SelectedDifficulty = Difficulty.Easy;
				BrightenButton(easyButton);
				DimButton(normalButton);
			break;

			case 4: /** Normal **/
				SelectedDifficulty = Difficulty.Normal;
				DimButton(easyButton);
				BrightenButton(normalButton);
			break;
	   }

	   SetUIForDifficulty();
	}

    /// <summary>
    /// Controls the enabling and disabling of the Normal Gacha Puzzle
    /// Depends on whether or not the player has completed the Normal Puzzle
    /// to disable or not, also dims the Normal button to give an UI effect
    /// </summary>
    /// <returns><c>true</c>, if button was enabled, <c>false</c> if it was disabled.</returns>
    /// <param name="i">The button.</param>
    private bool DisableButton(Button i)
    {
        // Whatever button is passed as i, the locked path always recolours normalButton and
        // reselects Easy, so Normal cannot stay selected on an uncompleted level.
        if (!GameController.Instance.selectedLevel.playerData.completed)
        {
            SelectedDifficulty = Difficulty.Easy;
            BrightenButton(easyButton);
            DimButton(normalButton);
            Debug.Log("Disable button");
            normalButton.gameObject.GetComponent<Image>().color = disabledColor;
            i.interactable = false;
            return false;
        }
        i.interactable = true;
        return true;
    }

    public void DimButton(Button i)
    {
        // Expects the button to have a child named label with a Text and a child named icon with
        // an Image.
        i.gameObject.transform.Find("label").GetComponent<Text>().color = greyColor;
        i.gameObject.transform.Find("icon").GetComponent<Image>().color = greyColor;
    }

    public void BrightenButton(Button i)
    {
        i.gameObject.transform.Find("label").GetComponent<Text>().color = orangeColor;
        i.gameObject.transform.Find("icon").GetComponent<Image>().color = orangeColor;
    }

    public void ButtonHintsUpdateUI()
    {
		DataController dataController = DataController.Instance;

        if (dataController.playerSettings.showhints)
        {
            hintCheckMarkIcon.sprite = hintCheckMarkSpriteOn;
            hintCheckMarkIcon.color = orangeColor;
            hintCheckMarkText.color = orangeColor;
        }
        else
        {
            hintCheckMarkIcon.sprite = hintCheckMarkSpriteOff;
            hintCheckMarkIcon.color = greyColor;
            hintCheckMarkText.color = greyColor;
        }
    }

    public void ToggleHints()
    {
        DataController dataController = DataController.Instance;
        SoundManager.instance.PlaySingle(GameController.Instance.Start_Sound);
        // Saves the opposite of the current setting: 1 when hints are off now, 0 when they are on.
        dataController.SaveHintsPlayerSettings(!dataController.playerSettings.showhints ? 1 : 0);
    }

	public void HandleClickClose() {
		StartCoroutine (PlayCloseAni ());
		SoundManager.instance.PlaySingle (GameController.Instance.Window_Sound);
		// The Ram object is reactivated at once, before the close animation has finished.
		if (GameController.Instance.selectedLevel.gameType == LevelData.GameType.gacha) {
			mainmenuPanel.Find ("WorldPanel/Ram").gameObject.SetActive (true);
		}
	}

	private IEnumerator PlayCloseAni() {
		Debug.Log ("co routine");
		Animation anim = gameStartModal.GetComponent<Animation>();
		anim.Play ("CloseModal");

		windowfadePanel.GetComponent<Animation>().Play("WindowFadeHide");
		while(anim.isPlaying) yield return null;
		// Reached only after CloseModal stops playing, so the modal is hidden and the panel
		// toggled only once it has visibly closed.
		gameStartModal.gameObject.SetActive(false);
		GameController.Instance.ShowHideMenu (gameStartPanel);
	}
}//End of Class
