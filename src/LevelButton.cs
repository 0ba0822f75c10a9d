/*
 * Fills one level-select button from a LevelData entry and the player's saved record, then decides
 * whether the button can be pressed. Setup must run before either click handler, because it stores
 * the level data and player record that HandleClick hands to the GameController. Setup works in a
 * fixed order: it copies level settings and loads images, picks a progress badge and star sprites
 * from the controller's star score, applies the unlock rule, and finally lets the previous world's
 * progress relock the first level of a world.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Localization;

public class LevelButton : MonoBehaviour
{

    public Text levelText;
    public LevelData currentlevelData;
    public LevelData previouslevelData;
    public GameController gameController;

    public int size;
    public int shufflemove;
    public bool shownumbers;

    public Texture2D imageTexture;
    public Sprite imageSprite;

    public GameObject levelImage;
    public GameObject StarOne;
    public GameObject StarTwo;
    public GameObject StarThree;
    public GameObject LockIcon;

    private int ImageSize;
    private int xImageOffset;
    private int yImageOffset;
    private int levelId;

    public GameObject EpClear;
    public GameObject EpComplete;
    public GameObject EpNew;

    private float SpriteScale = 1f;
    private Color _goldColor = new Color(1f, 0.8196f, 0f);

    public Image contentPanel;

    public Sprite starOn;
    public Sprite starOff;

    public int prevhighStarScore;
    public PlayerData currentPlayerLevelPrefs;
    public PlayerData previousPlayerLevelPrefs;

    /// <summary>
    /// Looks up the scene's GameController early so the field is set even before Setup runs; Setup
    /// repeats the same lookup.
    /// </summary>
    void Awake() {
        gameController = (GameController)FindObjectOfType(typeof(GameController));
    }


    /// <summary>
    /// current_world is used only when this is level 1, to find the preceding world's data.
    /// </summary>
    public void Setup(LevelData currentlevel_data, LevelData prevlevel_data, int current_world) {
        gameController = (GameController)FindObjectOfType(typeof(GameController));

        currentlevelData = currentlevel_data;
        previouslevelData = prevlevel_data;

        levelId = currentlevelData.level_id;

        levelText.text = (string)(LocalizableString)currentlevelData.level_name;
        size = currentlevelData.level_size;
        shufflemove = currentlevelData.shufflenumber;
        shownumbers = currentlevelData.showhints;

        currentPlayerLevelPrefs = currentlevel_data.playerData;
        previousPlayerLevelPrefs = prevlevel_data.playerData;

        ImageSize = currentlevelData.ImageSize;
        xImageOffset = currentlevelData.xImageOffset;
        yImageOffset = currentlevelData.yImageOffset;

        // The GameObject name uses the raw level_name, not the localized text shown on the label.
        this.name = currentlevelData.level_name + "_button";

        // Both asset paths lower-case level_image and add a prefix: for an image named Cat the
        // texture comes from PuzzleImages/stcat and the thumbnail from Thumbnails/epcat.
        imageTexture = Resources.Load<Texture2D>("Sprites/Images/PuzzleImages/st" + currentlevelData.level_image.ToLower());
        imageSprite = Resources.Load<Sprite>("Sprites/Images/Thumbnails/ep" + currentlevelData.level_image.ToLower());

        levelImage.GetComponent<Image>().sprite = imageSprite;

        // The star score is computed by the controller from the best saved score for this level.
        int starScore = gameController.StarScore(currentPlayerLevelPrefs.highest_score, currentlevel_data);

        /// CHECK COMPLETE \\\
        if (starScore >= 3) {
            // Exactly one of the three badges stays active: Complete for three or more stars (also
            // turning the panel black and the title gold), Clear for any positive best score below
            // that, New otherwise.
            EpNew.SetActive(false);
            EpClear.SetActive(false);
            EpComplete.SetActive(true);
            contentPanel.color = Color.black;
            levelText.color = _goldColor;
        } else if (currentPlayerLevelPrefs.highest_score > 0) {
            EpNew.SetActive(false);
            EpClear.SetActive(true);
            EpComplete.SetActive(false);
        } else {
            EpNew.SetActive(true);
            EpClear.SetActive(false);
            EpComplete.SetActive(false);
        }

        // Stars are lit only for a score of exactly 1, 2 or 3; any other value, such as 0, leaves
        // all three off. For example, a score of 2 lights the first two stars and leaves the third
        // off.
        switch (starScore) {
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

        /// CHECK LOCKS \\\
        if (currentlevelData.unlocked ||
            currentPlayerLevelPrefs.unlocked ||
            (
            (previouslevelData.unlocked || previousPlayerLevelPrefs.unlocked)
            && (gameController.StarScore(previousPlayerLevelPrefs.highest_score, previouslevelData) >= 0
            && previousPlayerLevelPrefs.completed)
            ) ||
            gameController.enableDebug) {

            // Reached when this level is unlocked in its data or in the player's record, when the
            // previous level is unlocked by either source, is completed and has a star score of at
            // least 0, or when debug mode is on.
            this.GetComponent<Button>().interactable = true;
            LockIcon.SetActive(false);
        } else {
            this.GetComponent<Button>().interactable = false;
            LockIcon.SetActive(true);
            // A locked button hides the New and Clear badges but leaves EpComplete as the badge
            // step set it.
            EpNew.SetActive(false);
            EpClear.SetActive(false);
        }

        // This check runs after the unlock rule, so it can lock level 1 even when that rule or
        // debug mode opened it.
        if (currentlevel_data.level_id == 1) {
            bool complete = true;

            // World 1 has no predecessor, so its first level keeps complete = true.
            if (current_world > 1) {
                // First throws if no world has id current_world - 1; the entry at index 3 of that
                // world's levels decides completion.
                WorldData _prevWorldData = DataController.Instance.worldData.First(r => r.world_id == current_world - 1);
                complete = _prevWorldData.levels[3].playerData.completed;
            }

            if (!complete) {
                this.GetComponent<Button>().interactable = false;
                LockIcon.SetActive(true);
                EpNew.SetActive(false);
                EpClear.SetActive(false);
            }
        }
    }

    public void HandleLockedClick() {
        gameController.showLockedEpPanel();
        SoundManager.instance.PlaySingle(GameController.Instance.Window_Sound);
    }

    public void HandleClick() {
        // selectedLevel is assigned before LevelButtonClicked, so the controller already holds
        // this level's data during that call; the player record passed is the one Setup stored.
        gameController.selectedLevel = currentlevelData;
        gameController.LevelButtonClicked(currentPlayerLevelPrefs);
        SoundManager.instance.PlaySingle(GameController.Instance.Window_Sound);

        // The window and level sounds are requested back to back in the same call.
        SoundManager.instance.PlaySingle(GameController.Instance.Level_Sound);
    }
}
