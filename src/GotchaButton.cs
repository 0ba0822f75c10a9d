/*
 * Fills one gacha level button from a LevelData and reacts when it is clicked. Setup loads the
 * full image and the thumbnail from Resources, picks one of three badges from the Easy and Normal
 * star scores, lights the stars for the Easy best score, and locks the button unless the level is
 * unlocked. HandleClick then passes the stored level to GameController. gameController is looked
 * up in Awake, so both Setup and HandleClick depend on a GameController being in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI Logic that controls what the gokujou window shows
/// </summary>
public class GotchaButton : MonoBehaviour
{
	public Text levelText;
	public LevelData currentlevelData;
	public GameController gameController;
	
	public int size, shufflemove;
	public bool shownumbers;
    public Texture2D imageTexture;
    public Sprite imageSprite;
	
	public GameObject levelImage;
	public GameObject StarOne,StarTwo,StarThree,LockIcon;
    int ImageSize, xImageOffset, yImageOffset;
	private float SpriteScale = 1f;

	//player data
	private int levelId;
	
	public Sprite starOn,starOff;

	private bool _normalCompleted;

	public GameObject EpClear, EpComplete, EpNew;
	public Image contentPanel;
	private Color _goldColor = new Color (1f, 0.8196f, 0f);
	
	private void Awake()
	{
		gameController = FindObjectOfType<GameController>();
	}
	
	public void Setup(LevelData currentlevel_data)
	{
		currentlevelData = currentlevel_data;

		levelId = currentlevel_data.level_id;
		levelText.text = (string)(Localization.LocalizableString)"Lv" +currentlevel_data.level_id;
		size = currentlevel_data.level_size;
		shufflemove = currentlevel_data.shufflenumber;
		shownumbers = currentlevel_data.showhints;
		ImageSize = currentlevel_data.ImageSize;
		xImageOffset = currentlevel_data.xImageOffset;
		yImageOffset = currentlevel_data.yImageOffset;
		// Renames the GameObject after the level, e.g. level 7 becomes 7_button.
		name = currentlevel_data.level_id + "_button" ;
		
		// Both resources are looked up by the lower-cased image name: the full texture comes from
		// GachaImages, and the thumbnail shown on the button comes from GachaThumbs.
		imageTexture = Resources.Load<Texture2D> ("Sprites/Images/GachaImages/" + currentlevel_data.level_image.ToLower ());

        imageSprite = Resources.Load<Sprite>("Sprites/Images/GachaThumbs/" + currentlevel_data.level_image.ToLower());

        levelImage.GetComponent<Image>().sprite = imageSprite;

		//Updating stars data
		int easyScore = gameController.StarScore(currentlevel_data.playerData.highest_score, currentlevel_data);

		// The Normal score uses the same key pattern as the start panel, e.g. image abc gives
		// abc_normal_score; PlayerPrefs.GetInt returns 0 when no Normal score has been saved.
		var _normalKey = string.Format("{0}_{1}_", currentlevelData.level_image, Difficulty.Normal.ToString().ToLower());
		// The complete badge needs three stars in both Easy and Normal, and it also turns the
		// panel black and the label gold. Otherwise any positive Easy best score shows the clear
		// badge, and a score of 0 or less shows the new badge.
		int normalScore = GameController.Instance.StarScore(PlayerPrefs.GetInt(_normalKey + "score"));

		// if any gacha puzzle is completed in all three stars (easy and normal)
		if (easyScore >= 3 && normalScore >= 3) {
			EpNew.SetActive (false);
			EpClear.SetActive (false);
			EpComplete.SetActive (true);
			contentPanel.color = Color.black;
			levelText.color = _goldColor;
		}

		// If level is completed, but not yet perfect, show the clear badge
		else if (currentlevel_data.playerData.highest_score > 0) {
			EpNew.SetActive (false);
			EpClear.SetActive (true);
			EpComplete.SetActive (false);
		}

		//It is a new puzzle
		else if (currentlevel_data.playerData.highest_score <= 0) {
			EpNew.SetActive (true);
			EpClear.SetActive (false);
			EpComplete.SetActive (false);
		}

		// Only star counts of 1 to 3 light any stars; any other result, such as 0, leaves all
		// three off.
		switch(gameController.StarScore(currentlevel_data.playerData.highest_score, currentlevel_data))
		{
		case 1:
			StarOne.GetComponent<Image>().sprite = starOn;
			StarTwo.GetComponent<Image>().sprite = starOff;
			StarThree.GetComponent<Image>().sprite = starOff;
			break;
		case 2:
			StarOne.GetComponent<Image>().sprite = starOn;
			StarTwo.GetComponent<Image>().sprite = starOn;
			StarThree.GetComponent<Image>().sprite = starOff;
			break;
		case 3:
			StarOne.GetComponent<Image>().sprite = starOn;
			StarTwo.GetComponent<Image>().sprite = starOn;
			StarThree.GetComponent<Image>().sprite = starOn;
			break;
		default:
			StarOne.GetComponent<Image>().sprite = starOff;
			StarTwo.GetComponent<Image>().sprite = starOff;
			StarThree.GetComponent<Image>().sprite = starOff;
			break;
		}
		

		//Locker logic
		var _LevelKey = string.Format("{0}_{1}_", currentlevelData.level_image, Difficulty.Normal.ToString().ToLower());
		_normalCompleted = PlayerPrefs.HasKey(_LevelKey + "score");
		// debug only
		if (gameController.enableDebug||currentlevel_data.unlocked || currentlevel_data.playerData.unlocked)
		{
			// Reached when debug mode is on or when either the level data or the player data marks
			// the level unlocked; otherwise the button is disabled and shows the lock icon.
			GetComponent<Button>().interactable = true;
			LockIcon.SetActive(false);
		}
		else
		{
			GetComponent<Button>().interactable = false;
			LockIcon.SetActive(true);
		}
	}
	
	public void HandleClick()
	{
        // selectedLevel is set before LevelButtonClicked, so the controller already holds the
        // clicked level when it reacts.
        gameController.selectedLevel = currentlevelData;
        gameController.LevelButtonClicked(currentlevelData.playerData);

		// Window sound
		SoundManager.instance.PlaySingle(GameController.Instance.Level_Sound);
		SoundManager.instance.PlaySingle(GameController.Instance.Window_Sound);
	}

}
