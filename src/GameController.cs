/*
 * Runs a sliding-tile puzzle game from one persistent MonoBehaviour that covers the menu screens,
 * puzzle setup and play, results, and a gacha reveal sequence. Update polls the shared
 * GameState.State every frame. When the state changes it calls UpdateMenuUI once to show and hide
 * panels, and CheckForParentObjects destroys list buttons that belong to screens no longer shown.
 * Button lists are filled by coroutines whose handles live in fields and go back to null when they
 * finish, so a null handle means a new build may start. A round runs StartGame, SliceImage,
 * CreatePuzzle and DoShuffle into Play; Update then times it and CheckGameOver compares tile
 * positions until they match, which leads to ShowGameClear and ShowGameResults, where scores are
 * stored through DataController or PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System.Linq;
using TexturePacker;


/// <summary> The game controller </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Marked Serializable so Unity can edit and store arrays of it in the inspector; each entry
	/// pairs a name with a set of clips.
	/// </summary>
	[Serializable]
	public class CharacterAudioClips
	{
		public string name;
		public AudioClip[] clips;

		public CharacterAudioClips() { }
	}

	/// <summary>
	/// Singleton assigned in Awake; a second instance destroys itself there, so every caller of
	/// Instance reaches the first controller loaded.
	/// </summary>
	public static GameController Instance;
	public List<GameObject> tiles;

	#region Game Settings

	[Header ("Game Settings")]
	public DebugController debugController;
	public bool enableDebug;

	#endregion

	#region Data Controller

	[Header ("Data Controller")]
	public Dictionary<LevelData, int> PlatformContentDict;
	public DataController dataController;
	public LevelData[] gachaPool;
	/// <summary>
	/// Level the next round and the start panel use; LevelButtonClicked, StartGame and the results
	/// code read it, so it has to be assigned before a level button calls LevelButtonClicked.
	/// </summary>
	public LevelData selectedLevel;
	public WorldData selectedWorld;
	/// <summary>
	/// Working value of ShowLevels: the level handed to each level button as the one before it.
	/// </summary>
	public LevelData prevLevel;
	/// <summary>
	/// Level array of the episode listed last; closeGamePanel rebuilds the level list from it after
	/// a normal round.
	/// </summary>
	public LevelData[] selectedLevels;
	/// <summary>
	/// Record of the chosen level, set in LevelButtonClicked and read by ResetPuzzle for the best
	/// time and moves shown during play.
	/// </summary>
	public PlayerData selectedLevelPlayPrefs;

	#endregion

	#region Main Menu Background

	/// <summary>
	/// Indexed by screen: 0 for worlds and gacha levels, 1 for collection, 2 for options and 3 for
	/// gacha nav, so the array needs at least four entries.
	/// </summary>
	public GameObject[] MenuBackgrounds;

	#endregion

	#region Menu Collection Panel

	[Header ("Collection Menu Panel")]
	public GameObject prefabcollectionBtn;
	public GameObject collectionShowPanel;
	public RectTransform collectionParentPanel;
	public Transform collectionPanel;
	public GameObject collectionImagePanel;
	public GameObject collectionCharacter;

	#endregion

	#region Menu World Panel

	[Header ("World Menu Panel")]
	public Transform worldPanel;
	public GameObject prefabWorldButton;
	public Transform worldRootPanel;
	public RectTransform worldParentPanel;
	public RectTransform gotchaParentPanel;
	public GameObject BuyEpPanel;
	public GameObject LockedEpPanel;

	#endregion

	#region Menu Level Panel

	[Header ("Level Menu Panel")]
	public Transform levelPanel;
	public GameObject prefabLevelButton;
	public Transform levelRootPanel;
	public RectTransform levelParentPanel;

	#endregion

	#region Game Start Panel

	[Header ("Game Start Panel")]
	public Image gameStartPanelStarOne;
	public Image gameStartPanelStarTwo;
	public Image gameStartPanelStarThree;
	/// <summary>
	/// Update writes Application.targetFrameRate every frame: frameRateIdle while isIdle is true,
	/// otherwise frameRate. isIdle is public and this class does not change it.
	/// </summary>
	public int frameRate = 60;
	public int frameRateIdle = 15;
	public bool isIdle = true;

	public Text textGameStartPanelRecordTime;
	public Text textGameStartPanelRecordMoves;
	public Text textGameStartPanelHints;
	public Image gameStartPanelHintsIcon;
	public Text textGameStartPanelEpisodeName;
	public Text textGameStartPanelLevelName;
	public Text textGameStartPanelPuzzleSize;

	#endregion

	#region Custom Difficulty Panel

	[Header ("Custom Difficulty Panel")]
	public Transform customDifficultyPanel;

	#endregion

	#region Current Game Panel

	[Header ("Current Game Panel")]
	public Text textCurrentGamePanelCurrentTime;
	public Text textCurrentGamePanelCurrentMoves;
	public Text textCurrentGamePanelRecordTime;
	public Text textCurrentGamePanelRecordMoves;
	public Text textCurrentGamePanelRecordHints;
	public Text textCurrentGamePanelTitle;
	public GameObject gamePausePanel;

	public Image gamePanelHintButtonIcon;
	public Image gamePanelRecordHintsIcon;
	public Sprite gamePanelIconGameHintOn;
	public Sprite gamePanelIconGameHintOff;
	public Sprite gameButtonIconGameHintOn;
	public Sprite gameButtonIconGameHintOff;

	#endregion

	#region Game Results Panel

	[Header ("Game Results Panel")]
	public Text textGameResultsPanelRecordTime;
	public Text textGameResultsPanelRecordMoves;
	public Text textGameResultsPanelCurrentTime;
	public Text textGameResultsPanelCurrentMoves;
	public Text textGameResultsPanelEpisodeName;
	public Text textGameResultsPanelLevelName;
	public Text textGameResultsPanelPuzzleSize;
	public GameObject previewImage;
	public GameObject iconGameResultsNewBestScore;

	public Image gameResultsPanelBestHintsIcon;

	#endregion

	#region Shared Resources

	[Header ("Shared Resources")]
	public Sprite starOn;
	public Sprite starOff;
	/// <summary>
	/// Episode number of the current selection, set by WorldButtonClicked and forced to 0 by
	/// StartGame for gacha images; ShowLevels looks up world_id currentWorld - 1 to find the
	/// previous episode.
	/// </summary>
	public int currentWorld;
	public int currentLevel;
	/// <summary>
	/// Tiles per side, set by SetDifficulty. SliceImage, CreatePuzzle, GetTileSize and
	/// GetTileDistance all read it, so SetDifficulty has to run before them.
	/// </summary>
	public int puzzleSize;

	#endregion

	#region Puzzle Information

	[Header ("Puzzle Information")]
	public List<GameObject> nums = new List<GameObject>();
	/// <summary>
	/// Every tile object of the current grid, including the hidden last tile. DoShuffle reorders
	/// this list in place on each pass, so its order is not tile order.
	/// </summary>
	public List<GameObject> pieces = new List<GameObject>();
	/// <summary>
	/// Entry i holds the image for tile number i + 1, in row order from the top-left, as filled by
	/// SliceImage.
	/// </summary>
	public Sprite[] slicedPuzzleImage;

	/// <summary>
	/// Base shuffle count from SetDifficulty; it is also passed to calc_Score for every score
	/// computed here.
	/// </summary>
	public int shuffleNumber;
	/// <summary>
	/// Adds up the pass index j of every shuffle pass whose move succeeded; nothing in this class
	/// resets it.
	/// </summary>
	public int totalShuffleNumber;
	public RectTransform tilePrefab;
	public RectTransform puzzleGrid;
	/// <summary>
	/// Solved layout in grid units, copied from the starting positions in CreatePuzzle; GameOver
	/// compares currentPosition against it element by element.
	/// </summary>
	public Vector2[] comparePosition;
	public Vector2[] currentPosition;

	public bool useImage = true;
	/// <summary>
	/// Tile number moved by the previous shuffle pass, skipped on the next pass; ResetPuzzle sets
	/// -1, which matches no tile, so the first pass may move any tile.
	/// </summary>
	public int lastShuffledIndex = -1;

	#endregion

	#region Game Information

	[Header ("Game Information")]
	public bool showhints;
	public bool gamepaused;
	/// <summary>
	/// String form of GameState.State, refreshed by Update on every frame.
	/// </summary>
	public string currentGameState;
	public int currentMoves;
	/// <summary>
	/// Backing field of TileSize; 0 means CreatePuzzle has not yet set a value.
	/// </summary>
	public float tileSize;
	public float currentTime;
	/// <summary>
	/// World-space spacing between neighbouring tile centres, computed by GetTileDistance at the
	/// end of CreatePuzzle.
	/// </summary>
	public float TileDistance;
	/// <summary>
	/// None uses the level's own size and shuffle count; Easy, Normal and Extreme use 3, 4 and 5
	/// tiles per side with 300 shuffles. Normal and Extreme keep their records in PlayerPrefs
	/// rather than DataController.
	/// </summary>
	public Difficulty currentDifficulty;

	#endregion

	#region Record Information

	[Header ("Record Information")]
	public int recordMoves;
	public float recordTime;
	public int record_score;

	#endregion

	#region Navigation

	[Header ("Navigation")]
	public GameObject[] worldButtons;
	public GameObject[] navButtons;
	public GameObject[] otherNavButtons;
	public GameObject[] worldSelectButtons;

	public GameObject titleText;
	public Sprite navMenuOn;
	public Sprite navMenuOff;

	#endregion

	#region Menus

	[Header ("Menus")]
	public Transform mainmenuPanel;
	public Transform gamePanel;
	public Transform gameStartPanel;
	public Transform gameStartModal;
	public Transform gameStartWindowfadePanel;
	public Transform gameResultsPanel;
	public Transform gameResultsModal;
	public Transform gameResultsWindowfadePanel;
	public Transform menuPanel;
	public Transform gachaPanel;
	public Transform gachaListPanel;
	public Transform gachaAnimation;
	public Transform fadePanel;
	public Transform splashscreenPanel;
	public Transform storyPanel;
	public GameObject[] GachaStars;

	#endregion

	#region Sound Effects

	[Header ("Sound Effects")]
	public AudioClip typeSound1;
	public AudioClip typeSound2;
	public AudioClip Start_Sound;
	public AudioClip Tab_Sound;
	public AudioClip StartMenu_Sound;
	public AudioClip Episode_Sound;
	public AudioClip Level_Sound;
	public AudioClip Click_Sound;
	public AudioClip Tile_Sound;
	public AudioClip Fireworks_Sound;
	public AudioClip Window_Sound;

	public AudioClip[] Star_Sound;

	public AudioClip Gachabg1_Sound;
	public AudioClip Gachabg2_Sound;
	public AudioClip Gachabg3_Sound;
	public AudioClip Gachabg4_Sound;
	public AudioClip[] StageClear_Sound;
	public AudioClip[] StageStart_Sound;
	public AudioClip[] GameOver_Sound;
	public AudioClip[] Puzzle_BGM;

	public AudioClip onFireStageClearSound;
	public AudioClip Title_BGM;
	public AudioClip GameOver_BGM;
	public AudioClip Gacha_BGM;
	public AudioClip StageClearBGM;
	public AudioClip StageClearJingle;

	private static System.Random rnd = new System.Random();
	private int highest_score_player;


	#endregion

	#region Misc
	[Header("Misc")]
	public GameObject gotchaButtonprefab;
	public GameObject worldCollectionView;
	public GameObject gotchaCollectionView;

	public Sprite btnTabOn;
	public Sprite btnTabOff;

	public Sprite btnHintIconOnSprite;
	public Sprite btnHintIconOffSprite;

	public LevelData selectedGotch;

	public GameObject gotchaPurchaseButtonPrefab;
	public GameObject _gachaButton;
	public GameObject _gachaListButtonPrefab;
	public RectTransform _gachaParnetPreviewPanel;
	public GameObject gachaScrollRect;
	public Transform _gachaListParnetPanel;
	public Image iconGameStartPanelHints;
	public IEnumerator gachaListPanelBtn;
	public PlayerData currentGamePlayerData;
	public Image iconCurrentGameResultsHints;
	public Image iconRecordGameResultsHints;

	public List<LevelData> weightedFiveLevels;
	public List<LevelButton> levelButtonList;
	public List<WorldButton> worldButtonList;
	public GameObject openingScene;
	public RectTransform openingScenePanel;
	public RectTransform gachaMenuCarouselPanel;

	/// <summary>
	/// Handles of list-building coroutines. Each is null while idle, and its coroutine sets it back
	/// to null at the end; the starters only begin a new build while the handle is null, so one
	/// list is never built twice at once.
	/// </summary>
	public IEnumerator showLevels;
	public IEnumerator mainMenuLoadCollection;
	public IEnumerator showWorlds;
	public IEnumerator showGachaLevels;
	IEnumerator playGameStartAni;

	public System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
	public IAPButtonStoreManager storeManager;

	public GameObject FadePanelDialog;
	public CharacterAudioClips[] characterAudioClips;
	/// <summary>
	/// State seen on the previous Update; a difference triggers UpdateMenuUI once per change.
	/// </summary>
	State _previousFrameGameState;
	public GameObject restoreButton;

	IEnumerator showMenuButtons;

	/// <summary>
	/// Time stamp taken when the gacha nav button is pressed.
	/// </summary>
	public DateTime LoadTimer;
	IEnumerator buildScrollRectGacha;

	public LevelData currentGachaLevel;
	public GameObject SalesPanel;
	/// <summary>
	/// Collects every gacha preview button that BuildPreviews creates; nothing in this class clears
	/// it.
	/// </summary>
	public List<GameObject> gachaPreviewButtons = new List<GameObject>();
	public bool _salesPanelCachedBGMState = false;


	#endregion
	/// <summary>
	/// While tileSize is 0 the size is computed from the grid width on each read without being
	/// stored. For example, a grid 680 wide with puzzleSize 4 gives 170.
	/// </summary>
	public float TileSize {
		get {
			if (tileSize == 0f) {
				return GetTileSize ();
			}
			return tileSize;
		}
		private set {
			tileSize = value;
		}
	}

	/// <summary>
	/// Update drives screen changes, list cleanup and, during Play, the clock and the solved check.
	/// </summary>
	void Update ()
	{
		currentGameState = GameState.State.ToString ();

		if (isIdle) {
			Application.targetFrameRate = frameRateIdle;
		} else {
			Application.targetFrameRate = frameRate;
		}

		// Comparing with the previous frame makes UpdateMenuUI run once per transition. A state
		// that is set and then set back within one frame is not seen.
		if (_previousFrameGameState != GameState.State) {
			UpdateMenuUI ();
		}
		_previousFrameGameState = GameState.State;

		// World and level button lists hold only the buttons of the screen on display; leaving
		// either screen empties its list, while the button objects themselves are destroyed by
		// CheckForParentObjects.
		if (GameState.State != State.MainMenuWorlds) {
			worldButtonList.Clear ();
		}

		if (GameState.State != State.MainMenuLevels) {
			levelButtonList.Clear ();
		}

		if (GameState.State == State.Pause) {
			gamepaused = true;
		} else {
			gamepaused = false;
		}

		CheckForParentObjects ();

		// Time, move text and the solved check run only in Play, so moves made during Shuffle are
		// not timed and a paused round keeps its time.
		if (GameState.State == State.Play) {
			UpdateLevelTime ();
			UpdateMovesText ();
			CheckGameOver ();
		}
	}

	/// <summary>
	/// Nothing is pruned during Shuffle or Play. On any other state, each of the five list panels
	/// loses its buttons when its own state is not current, so leaving a list screen clears it on
	/// the next frame.
	/// </summary>
	void CheckForParentObjects ()
	{
		if (GameState.State != State.Shuffle && GameState.State != State.Play) {
			CheckCurrentMenu (State.MainMenuWorlds, worldParentPanel);
			CheckCurrentMenu (State.MainMenuLevels, levelParentPanel);
			CheckCurrentMenu (State.MainMenuGachaLevels, gotchaParentPanel);
			CheckCurrentMenu (State.MainMenuCollection, collectionParentPanel);
			CheckCurrentMenu (State.MainMenuNavGacha, _gachaParnetPreviewPanel);
		}
	}

	/// <summary>
	/// States with an empty case leave the panels as they are; the game and gacha flows switch
	/// their own panels directly.
	/// </summary>
	public void UpdateMenuUI ()
	{
		switch (GameState.State) {
		case State.SplashScreenMenu:
			SplashScreenMenuUI ();
			break;
		case State.MainMenuWorlds:
			MainMenuWorldsUI ();
			break;
		case State.MainMenuLevels:
			MainMenuLevelsUI ();
			break;
		case State.MainMenuGachaLevels:
			MainMenuGachaLevelsUI ();
			break;
		case State.MainMenuCollection:
			MainMenuCollectionUI ();
			break;
		case State.MainMenuNavGacha:
			MainMenuNavGachaUI ();
			break;
		case State.MainMenuOptions:
			MainMenuOptionsUI ();
			break;
		case State.StoryDialogue:
			break;
		case State.OpeningScene:
			OpeningSceneUI ();
			break;
		case State.Play:
			break;
		case State.Pause:
			break;
		case State.Shuffle:
			break;
		case State.Solved:
			break;
		}
	}

	/// <summary>
	/// Swaps the splash panel for the opening panel when the tutorial begins from TapToStart.
	/// </summary>
	void OpeningSceneUI ()
	{
		HideMenu (splashscreenPanel);
		ShowMenu (openingScenePanel);
	}

	/// <summary>
	/// Options screen: shows the menu panel, selects background 2 and nav button 3, then reveals
	/// the menu buttons one by one.
	/// </summary>
	void MainMenuOptionsUI ()
	{
		HideMenu (splashscreenPanel);
		HideMenu (levelPanel);
		HideMenu (worldPanel);
		HideMenu (collectionPanel);
		HideMenu (gachaPanel);
		HideMenu (openingScenePanel);

		ShowMenu (mainmenuPanel);
		ShowMenu (menuPanel);

		ResetMenuBackgrounds ();
		MenuBackgrounds [2].SetActive (true);
		ResetMenuSprites ();
		navButtons [3].GetComponent<Image> ().sprite = navMenuOn;

		titleText.GetComponent<Text> ().text = (string)(Localization.LocalizableString)"Menu:その他";

		// Any restoreButton object is destroyed each time this screen is entered.
		if (restoreButton != null) {
			Destroy(restoreButton);
			restoreButton = null;
		}

		// Each button is hidden and moved back to x 0, so the reveal below starts from the same
		// layout on every visit.
		var mainMenuButtons = menuPanel.Find("ScrollView/Viewport/Content");
		foreach (Transform child in mainMenuButtons) {
			child.gameObject.SetActive(false);
			var posNew = child.localPosition;
			posNew.x = 0;
			child.localPosition = posNew;
		}

		// The field stays set until the reveal finishes. Coming back while it runs stops it and
		// starts it again, since every button was just hidden.
		if (showMenuButtons != null) {
			StopCoroutine(showMenuButtons);
		}
		showMenuButtons = ShowMenuButtons();
		StartCoroutine(showMenuButtons);
	}

	/// <summary>
	/// Turns the menu children on one at a time, 0.05 s apart; six children are all visible after
	/// about 0.3 s. The handle is cleared at the end so the next visit can start a fresh reveal.
	/// </summary>
	IEnumerator ShowMenuButtons() {
		var mainMenuButtons = menuPanel.Find("ScrollView/Viewport/Content");
		foreach (Transform child in mainMenuButtons) {
			child.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.05f);
		}
		showMenuButtons = null;
	}

	/// <summary>
	/// Gacha nav screen: shows the gacha panel with background 3 and nav button 2 lit.
	/// </summary>
	void MainMenuNavGachaUI ()
	{
		HideMenu (splashscreenPanel);
		HideMenu (levelPanel);
		HideMenu (worldPanel);
		HideMenu (collectionPanel);
		HideMenu (menuPanel);
		HideMenu (openingScenePanel);

		ShowMenu (gachaPanel);
		ShowMenu (mainmenuPanel);

		ResetMenuBackgrounds ();
		MenuBackgrounds [3].SetActive (true);
		ResetMenuSprites ();
		navButtons [2].GetComponent<Image> ().sprite = navMenuOn;

		titleText.GetComponent<Text> ().text = (string)(Localization.LocalizableString)"Gacha:ガチャ";
	}

	/// <summary>
	/// Collection screen: background 1 and nav button 1; the buttons themselves come from
	/// MainMenuLoadCollection.
	/// </summary>
	void MainMenuCollectionUI ()
	{
		HideMenu (splashscreenPanel);
		HideMenu (levelPanel);
		HideMenu (worldPanel);
		HideMenu (menuPanel);
		HideMenu (gachaPanel);
		HideMenu (openingScenePanel);

		ShowMenu (collectionPanel);
		ShowMenu (mainmenuPanel);

		ResetMenuBackgrounds ();
		MenuBackgrounds [1].SetActive (true);
		ResetMenuSprites ();
		navButtons [1].GetComponent<Image> ().sprite = navMenuOn;

		titleText.GetComponent<Text> ().text = (string)(Localization.LocalizableString)"Collection:図鑑";
	}

	/// <summary>
	/// Gacha level list, which shares worldPanel with the worlds screen: the world collection view
	/// is hidden, the gacha collection view is shown, and the Rem and Ram objects under WorldPanel
	/// trade places.
	/// </summary>
	void MainMenuGachaLevelsUI ()
	{
		HideMenu (splashscreenPanel);
		HideMenu (menuPanel);
		HideMenu (gamePanel);
		HideMenu (storyPanel);
		HideMenu (collectionPanel);
		HideMenu (gachaPanel);
		HideMenu (openingScenePanel);

		HideMenu (levelPanel);
		HideMenu (worldCollectionView.transform);

		HideMenu (storyPanel);

		ShowMenu (worldPanel);
		ShowMenu (mainmenuPanel);
		ShowMenu (gotchaCollectionView.transform);


		ResetMenuBackgrounds ();
		MenuBackgrounds [0].SetActive (true);
		ResetMenuSprites ();
		navButtons [0].GetComponent<Image> ().sprite = navMenuOn;

		mainmenuPanel.transform.Find("WorldPanel/Rem").gameObject.SetActive(false);
		mainmenuPanel.transform.Find("WorldPanel/Ram").gameObject.SetActive(true);

		// Tab 0 takes the off sprite and shows its child 0; tab 1 takes the on sprite and shows
		// child 1. Scale x is 1 here and -1 in MainMenuWorldsUI, so the tab graphics are mirrored
		// between the two screens.
		worldButtons[0].gameObject.GetComponent<Image>().sprite = btnTabOff;
		worldButtons[0].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		worldButtons[0].gameObject.transform.GetChild(0).transform.localScale = new Vector3(1f, 1f, 1f);
		worldButtons[0].gameObject.transform.GetChild(1).transform.localScale = new Vector3(1f, 1f, 1f);
		worldButtons[0].gameObject.transform.GetChild(0).gameObject.SetActive(true);
		worldButtons[0].gameObject.transform.GetChild(1).gameObject.SetActive(false);

		worldButtons[1].GetComponent<Image>().sprite = btnTabOn;
		worldButtons[1].GetComponent<Image>().transform.localScale = new Vector3(1f, 1f, 1f);
		worldButtons[1].transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
		worldButtons[1].transform.GetChild(1).localScale = new Vector3(1f, 1f, 1f);
		worldButtons[1].gameObject.transform.GetChild(0).gameObject.SetActive(false);
		worldButtons[1].gameObject.transform.GetChild(1).gameObject.SetActive(true);
	}

	/// <summary>
	/// Level list screen: swaps the world root for the level root and leaves the title and
	/// background as the worlds screen set them.
	/// </summary>
	void MainMenuLevelsUI ()
	{
		HideMenu (splashscreenPanel);
		HideMenu (menuPanel);
		HideMenu (gamePanel);
		HideMenu (storyPanel);
		HideMenu (collectionPanel);
		HideMenu (gachaPanel);
		HideMenu (openingScenePanel);

		HideMenu (splashscreenPanel);
		HideMenu (levelPanel);
		HideMenu (worldRootPanel);
		HideMenu(gameResultsPanel);

		ShowMenu (mainmenuPanel);
		ShowMenu (levelRootPanel);
	}

	/// <summary>
	/// Splash screen: hides every menu and game panel and shows only the splash panel.
	/// </summary>
	void SplashScreenMenuUI ()
	{
		HideMenu (mainmenuPanel);
		HideMenu (menuPanel);
		HideMenu (gamePanel);
		HideMenu (openingScenePanel);
		HideMenu (storyPanel);
		HideMenu (collectionPanel);
		HideMenu (gameStartPanel);
		HideMenu (gachaPanel);
		HideMenu (worldPanel);
		HideMenu (levelPanel);
		ShowMenu (splashscreenPanel);
	}

	/// <summary>
	/// Worlds screen: the reverse of MainMenuGachaLevelsUI, with the world collection view shown,
	/// Rem shown, and tab 0 selected with x scale -1.
	/// </summary>
	void MainMenuWorldsUI ()
	{
		HideMenu (splashscreenPanel);
		HideMenu (menuPanel);
		HideMenu (gamePanel);
		HideMenu (openingScenePanel);
		HideMenu (storyPanel);
		HideMenu (collectionPanel);
		HideMenu (gameStartPanel);
		HideMenu (gachaPanel);

		HideMenu (splashscreenPanel);
		HideMenu (levelPanel);
		HideMenu (storyPanel);

		ShowMenu (worldPanel);
		ShowMenu (mainmenuPanel);

		ResetMenuBackgrounds ();
		MenuBackgrounds [0].SetActive (true);
		ResetMenuSprites ();
		navButtons [0].GetComponent<Image> ().sprite = navMenuOn;

		titleText.GetComponent<Text> ().text = (string)(Localization.LocalizableString)"Gallery:絵画展";

		worldCollectionView.gameObject.SetActive(true);
		gotchaCollectionView.gameObject.SetActive(false);
		mainmenuPanel.transform.Find("WorldPanel/Rem").gameObject.SetActive(true);
		mainmenuPanel.transform.Find("WorldPanel/Ram").gameObject.SetActive(false);

		worldButtons[1].gameObject.GetComponent<Image>().sprite = btnTabOff;
		worldButtons[1].gameObject.transform.localScale = new Vector3(-1f, 1f, 1f);
		worldButtons[1].gameObject.transform.GetChild(0).transform.localScale = new Vector3(-1f, 1f, 1f);
		worldButtons[1].gameObject.transform.GetChild(1).transform.localScale = new Vector3(-1f, 1f, 1f);
		worldButtons[1].gameObject.transform.GetChild(0).gameObject.SetActive(true);
		worldButtons[1].gameObject.transform.GetChild(1).gameObject.SetActive(false);

		worldButtons[0].GetComponent<Image>().sprite = btnTabOn;
		worldButtons[0].GetComponent<Image>().transform.localScale = new Vector3(-1f, 1f, 1f);
		worldButtons[0].transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
		worldButtons[0].transform.GetChild(1).localScale = new Vector3(-1f, 1f, 1f);
		worldButtons[0].gameObject.transform.GetChild(0).gameObject.SetActive(false);
		worldButtons[0].gameObject.transform.GetChild(1).gameObject.SetActive(true);
	}

	/// <summary>
	/// Entering the state here makes the next Update run MainMenuGachaLevelsUI; the button build
	/// starts only if no build is already running.
	/// </summary>
	public void MainMenuShowGachaLevels ()
	{
		if (GameState.State != State.MainMenuGachaLevels) {
			GameState.State = State.MainMenuGachaLevels;
			// This count ignores enableDebug, unlike the list built in ShowGachaLevels.
			var gotchaToDisplay = dataController.gotchaData.Where(r => r.unlocked || r.playerData.unlocked).ToList();

			if (showGachaLevels == null) {
				showGachaLevels = ShowGachaLevels();
				StartCoroutine(showGachaLevels);
			}

			// The message is queued once: when no gacha level is unlocked, GachaDisplayed is then
			// set so later visits skip it.
			if (!gotchaToDisplay.Any() && !MarketingController.Instance.GachaDisplayed) {
				MarketingController.Instance.AddMessage("Dialog3", State.MainMenuGachaLevels);
				MarketingController.Instance.GachaDisplayed = true;
			}
		}
	}

	/// <summary>
	/// Lists unlocked gacha levels, or all of them when enableDebug is set, with unplayed ones
	/// (highest_score 0) first and then by rising weight. Example: A (score 0, weight 5), B (score
	/// 100, weight 1) and C (score 0, weight 2) come out as C, A, B. One button is added every 0.05
	/// s.
	/// </summary>
	IEnumerator ShowGachaLevels() {
		var gotchaToDisplay = dataController.gotchaData.Where(r => (r.unlocked || r.playerData.unlocked || enableDebug)).OrderBy(r => r.playerData.highest_score > 0).ThenBy(r => r.weighted).ToList();
		foreach (var gotcha in gotchaToDisplay) {
			if (GameState.State != State.MainMenuGachaLevels) {
				StopCoroutine(showGachaLevels);
				showGachaLevels = null;
			}
			var gachaButtons = Instantiate (gotchaButtonprefab);
			var gachaButton = gachaButtons.GetComponent<GotchaButton> ();
			gachaButton.Setup (gotcha);
			gachaButton.transform.SetParent (gotchaParentPanel);
			gachaButton.transform.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			gachaButton.transform.GetComponent<RectTransform> ().localPosition = new Vector3 (1f, 1f, -1f);
			yield return new WaitForSeconds(0.05f);
		}
		showGachaLevels = null;
	}


	/// <summary>
	/// Enters the worlds state and starts building world buttons if no build is running; when the
	/// state is already MainMenuWorlds nothing happens.
	/// </summary>
	public void MainMenuShowWorlds ()
	{
		if (GameState.State != State.MainMenuWorlds) {
			GameState.State = State.MainMenuWorlds;
			if (showWorlds == null) {
				showWorlds = ShowWorlds();
				StartCoroutine(showWorlds);
			}
		}
	}

	/// <summary>
	/// Creates one button per world every 0.05 s and adds it to worldButtonList; no parent is set
	/// here, so placement is left to WorldButton.Setup.
	/// </summary>
	IEnumerator ShowWorlds ()
	{
		foreach (WorldData world in dataController.worldData) {
			if (GameState.State != State.MainMenuWorlds) {
				StopCoroutine(showWorlds);
				showWorlds = null;
			}
			var worldButtons = Instantiate (prefabWorldButton);
			var worldButton = worldButtons.GetComponent<WorldButton> ();
			worldButton.Setup (world);
			worldButtonList.Add (worldButton);
			yield return new WaitForSeconds(0.05f);
		}
		showWorlds = null;
	}

	public void PlayTabSound() {
		SoundManager.instance.PlaySingle (Tab_Sound);
	}

	// Use this for initialization
	void Start ()
	{
		dataController = DataController.Instance;
		SoundManager.instance.ChangeBGM (Title_BGM);
		GameState.State = State.SplashScreenMenu;

		storeManager = IAPButtonStoreManager.Instance;
	}

	/// <summary>
	/// The cursor is shown in the editor and on non-mobile platforms. A second copy of this object
	/// is destroyed at once, and the first survives scene loads through DontDestroyOnLoad.
	/// </summary>
	void Awake ()
	{
		Cursor.visible = Application.isEditor || !Application.isMobilePlatform;
		if (Instance) {
			DestroyImmediate (gameObject);
		} else {
			Instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}

	/// <summary>
	/// Destroys the buttons under parentpanel once its screen is no longer the current state.
	/// </summary>
	void CheckCurrentMenu (State statetype, RectTransform parentpanel)
	{
		if (GameState.State != statetype && parentpanel.childCount > 0) {
			RemoveChildObjects (parentpanel);
		}
	}

	/// <summary>
	/// currentWorld has to be set before ShowMainMenuLevels, because ShowLevels reads it to find
	/// the previous episode.
	/// </summary>
	public void WorldButtonClicked(LevelData[] data, int worldId) {
		currentWorld = worldId;
		ShowMainMenuLevels (data);
	}

	/// <summary>
	/// Fills and opens the start modal for selectedLevel, which the caller must already have set.
	/// ShowHideMenu toggles gameStartPanel, so this expects the panel to be hidden when called.
	/// </summary>
	public void LevelButtonClicked (PlayerData selectedplayerdata)
	{
		currentLevel = selectedLevel.level_id;
		selectedLevelPlayPrefs = selectedplayerdata;
		ShowHideMenu (gameStartPanel);
		StarController(gameStartPanelStarOne, gameStartPanelStarTwo, gameStartPanelStarThree, selectedplayerdata, selectedLevel);
		if (selectedLevel.gameType == LevelData.GameType.gacha) {
			textGameStartPanelEpisodeName.text = (string)(Localization.LocalizableString)"ガチャ";
			textGameStartPanelLevelName.text = (string)(Localization.LocalizableString)"Lv " + currentLevel;
			mainmenuPanel.Find("WorldPanel/Rem").gameObject.SetActive(false);
			mainmenuPanel.Find("WorldPanel/Ram").gameObject.SetActive(false);
		} else {
			textGameStartPanelLevelName.text = string.Empty + (string)(Localization.LocalizableString)selectedLevel.level_name;
			textGameStartPanelEpisodeName.text = (string)(Localization.LocalizableString)"Episode " + currentWorld.ToString ();
		}
		// Hints on selects the Off sprite and hints off the On sprite; the same mapping is used on
		// the results panel.
		iconGameStartPanelHints.sprite = selectedLevel.playerData.showhints ? btnHintIconOffSprite : btnHintIconOnSprite;
		textGameStartPanelRecordMoves.text = selectedplayerdata.moves_taken.ToString ();
		textGameStartPanelRecordTime.text = string.Empty + Extensions.ToTimeString (selectedplayerdata.time_taken);
		gameStartModal.gameObject.SetActive (true);
		gameStartModal.GetComponent<Animation> ().Play ("OpenModal");
		gameStartWindowfadePanel.GetComponent<Animation> ().Play ("WindowFadeShow");
	}

	/// <summary>
	/// Lights 0 to 3 of the three star images from the player's best score measured against the
	/// level's thresholds.
	/// </summary>
	public void StarController(Image starone, Image startwo, Image starthree, PlayerData currentplayerhighscore, LevelData currentleveldata){

		switch (StarScore (currentplayerhighscore.highest_score, currentleveldata)) {
		case 1:
			starone.sprite = starOn;
			startwo.sprite = starOff;
			starthree.sprite = starOff;

			break;
		case 2:
			starone.sprite = starOn;
			startwo.sprite = starOn;
			starthree.sprite = starOff;

			break;
		case 3:
			starone.sprite = starOn;
			startwo.sprite = starOn;
			starthree.sprite = starOn;

			break;
        default:
            starone.sprite = starOff;
            startwo.sprite = starOff;
            starthree.sprite = starOff;
            break;
		}
	}

	/// <summary>
	/// A non-zero difficulty starts a custom round. While the start animation is running, further
	/// clicks are ignored.
	/// </summary>
	public void StartButtonClicked (int difficulty = 0)
	{
		if (playGameStartAni != null) {
			return;
		}

		playGameStartAni = difficulty == 0 ? PlayGameStartAni(false) : PlayGameStartAni(true);
		StartCoroutine(playGameStartAni);

	}

	/// <summary>
	/// Plays the modal close, waits until it ends, then switches to the game panel and starts the
	/// round.
	/// </summary>
	IEnumerator PlayGameStartAni(bool customDifficulty = false) {

		SoundManager.instance.PlaySingle (Window_Sound);

		var anim = gameStartModal.GetComponent<Animation> ();
		anim.Play ("CloseModal");
		gameStartWindowfadePanel.GetComponent<Animation> ().Play ("WindowFadeHide");
		while (anim.isPlaying) {
			yield return null;
		}
		gameStartModal.gameObject.SetActive (false);
		// ShowHideMenu toggles, so this turns gamePanel on and gameStartPanel and mainmenuPanel
		// off only if they were off, on and on before.
		ShowHideMenu (gamePanel);
		ShowHideMenu (gameStartPanel);
		ShowHideMenu (mainmenuPanel);

		if (!customDifficulty) {
			StartGame();
		} else {
			StartGame(true);
		}
		playGameStartAni = null;
	}

	/// <summary>
	/// Stores the episode's levels for closeGamePanel and starts the level button build once per
	/// entry into the level state.
	/// </summary>
	public void ShowMainMenuLevels (LevelData[] data)
	{
		if (GameState.State != State.MainMenuLevels) {
			GameState.State = State.MainMenuLevels;
			mainmenuPanel.transform.Find("WorldPanel/Ram").gameObject.SetActive(false);
			selectedLevels = data;
			if (showLevels == null) {
				showLevels = ShowLevels(data);
				StartCoroutine(showLevels);
			}
		}
	}

	IEnumerator ShowLevels(LevelData[] data) {
		// Stage 1 is handed the last stage of the episode before, or itself in the first episode.
		WorldData worldBefore = dataController.worldData.FirstOrDefault (r => r.world_id == currentWorld - 1);
		prevLevel = worldBefore != null ? worldBefore.levels [worldBefore.levels.Length - 1] : data [0];
		foreach (LevelData level in data) {
			if (GameState.State != State.MainMenuLevels) {
				StopCoroutine(showLevels);
				showLevels = null;
			}
			var levelButtons = Instantiate (prefabLevelButton);
			var levelButton = levelButtons.GetComponent<LevelButton> ();
			// Each button receives the level shown before it.
			levelButton.Setup (level, prevLevel, currentWorld);
			levelButtonList.Add (levelButton);
			// prevLevel moves forward only when the id differs, so in the first episode the first
			// two buttons both receive level 1. Example for episode 2 with levels 1, 2, 3: the
			// buttons receive the last level of episode 1, then level 1, then level 2.
			if (level.level_id != prevLevel.level_id) {
				prevLevel = level;
			}
			levelButton.transform.SetParent (levelParentPanel);
			levelButton.transform.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			levelButton.transform.GetComponent<RectTransform> ().localPosition = new Vector3 (1f, 1f, -1f);
			yield return new WaitForSeconds(0.05f);
		}
		showLevels = null;
	}

	/// <summary>
	/// Checks the highest threshold first, and each comparison is inclusive. With thresholds 1000,
	/// 2000 and 3000, a score of 2000 gives 2 and a score of 999 gives 0.
	/// </summary>
	public int StarScore (int LevelScore, LevelData levelData)
	{
		if (LevelScore >= levelData.ThreeStarReq) {
			return 3;
		} else if (LevelScore >= levelData.TwoStarReq) {
			return 2;
		} else if (LevelScore >= levelData.OneStarReq) {
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Fixed thresholds in place of per-level ones: 120000 gives 2, exactly 50000 gives 1 and 49999
	/// gives 0.
	/// </summary>
	public int StarScore (int LevelScore)
	{
		if (LevelScore >= 200000) {
			return 3;
		} else if (LevelScore >= 110000) {
			return 2;
		} else if (LevelScore >= 50000) {
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Sets every nav button to the off sprite; each screen then lights its own button.
	/// </summary>
	private void ResetMenuSprites ()
	{
		foreach (var navButton in navButtons) {
			navButton.GetComponent<Image> ().sprite = navMenuOff;
		}
	}

	/// <summary>
	/// Turns every background off; each screen then turns its own one on.
	/// </summary>
	public void ResetMenuBackgrounds ()
	{
		foreach (var bkg in MenuBackgrounds) {
			bkg.SetActive (false);
		}
	}

	/// <summary>
	/// Runs from the splash screen. It turns the tutorial off once the first level of the first
	/// world is completed, grants a daily free spin, and goes to the tutorial or the worlds screen.
	/// </summary>
	public void TapToStart ()
	{
		if (dataController.worldData [0].levels [0].playerData.completed) {
			TutorialController.Instance.tutorialEnabled = false;
		}

		// DateTime.Parse reads the stored time in the current culture and throws FormatException
		// if it cannot parse it.
		if (PlayerPrefs.HasKey ("free_spin_timer")) {
			var spin_time = DateTime.Parse(PlayerPrefs.GetString("free_spin_timer"));
			DateTime threshold;
			// The spin becomes due at the next 05:00 after the stored time: a time of 03:00 is due
			// at 05:00 the same day, and a time of 14:00 at 05:00 the next day.
			if (spin_time.Hour < 5) {
				threshold = new DateTime(spin_time.Year, spin_time.Month, spin_time.Day, 5, 0, 0);
			} else {
				threshold = new DateTime(spin_time.Year, spin_time.Month, spin_time.Day, 5, 0, 0).AddDays(1);
			}
			if (DateTime.Now > threshold) {
				// Adds one to the spin count, marks a rare gacha and removes the timer, so the
				// grant happens once per stored timer.
				int spins = 0;
				if (PlayerPrefs.HasKey ("free_spin")) {
					spins = PlayerPrefs.GetInt ("free_spin");
				}
				spins++;
				PlayerPrefs.SetInt ("free_spin", spins);
				PlayerPrefs.SetInt ("rare_gacha", 1);
				PlayerPrefs.DeleteKey ("free_spin_timer");
			} else {
				Debug.Log ("Time until free spin: " + (threshold - DateTime.Now));
			}

			// Checked only while a timer key exists, so a grant made here also queues the dialog
			// in the same call.
			if (PlayerPrefs.GetInt ("rare_gacha") == 1) {
				MarketingController.Instance.AddMessage ("Dialog2", State.MainMenuWorlds);
			}
		}

		// The tutorial path enters OpeningScene and shows the tutorial panel instead of the world
		// list.
		if (TutorialController.Instance.tutorialEnabled) {
			GameState.State = State.OpeningScene;
			TutorialController.Instance._tutorialPanel.SetActive (true);
			TutorialController.Instance.SelectedTutorial = Tutorial.GamePlay;
			TutorialController.Instance.SelectedTutorialState = TutorialState.Episodes;
		} else {
			MainMenuShowWorlds ();
		}
		SoundManager.instance.PlaySingle (StartMenu_Sound);
	}

	/// <summary>
	/// Makes sure the world collection view is active, since the gacha level screen may have hidden
	/// it.
	/// </summary>
	public void MainMenuNavWorldBtn ()
	{
		SoundManager.instance.PlaySingle (Start_Sound);
		if(!worldCollectionView.activeSelf){
			worldCollectionView.SetActive(true);
		}
		MainMenuShowWorlds ();
	}

	public void MainMenuNavCollectionBtn ()
	{
		SoundManager.instance.PlaySingle (Start_Sound);
		MainMenuLoadCollection ();
	}

	/// <summary>
	/// All world levels in world order, followed by every gacha level; rebuilt on each entry into
	/// the collection screen.
	/// </summary>
	List<LevelData> collectionLevels = new List<LevelData> ();

	/// <summary>
	/// Builds the collection list once per entry into the collection state and starts the button
	/// build if none is running.
	/// </summary>
	public void MainMenuLoadCollection ()
	{
		if (GameState.State != State.MainMenuCollection) {
			GameState.State = State.MainMenuCollection;

			collectionLevels = new List<LevelData>();
			foreach (var world in dataController.worldData) {
				collectionLevels.AddRange(world.levels);
			}

			collectionLevels.AddRange(dataController.gotchaData);

			// The state was just set, so this clears only buttons still under the panel from an
			// earlier build.
			if (GameState.State == State.MainMenuCollection && collectionParentPanel.childCount > 0) {
				RemoveChildObjects (collectionParentPanel);
			}

			if (mainMenuLoadCollection == null) {
				mainMenuLoadCollection = MainMenuShowCollection();
				StartCoroutine(mainMenuLoadCollection);
			}
		}
	}

	/// <summary>
	/// Numbers the buttons from 1 in list order. Items 1 to 19 wait 0.01 s each; from item 20 on,
	/// each waits for the end of a frame, so a long list fills at one button per frame.
	/// </summary>
	IEnumerator MainMenuShowCollection() {
		int i = 1;
		foreach (var item in collectionLevels) {
			if (GameState.State != State.MainMenuCollection) {
				StopCoroutine(mainMenuLoadCollection);
				mainMenuLoadCollection = null;
			}
			var collectionButtons = Instantiate (prefabcollectionBtn);
			var collectionButton = collectionButtons.GetComponent<CollectionButton> ();
			collectionButton.Setup (item, i);
			collectionButton.transform.SetParent (collectionParentPanel);
			collectionButton.transform.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			collectionButton.transform.GetComponent<RectTransform> ().localPosition = new Vector3 (1f, 1f, -1f);
			i++;
			if (i < 21) {
				yield return new WaitForSeconds(0.01f);
			} else {
				yield return new WaitForEndOfFrame ();
			}
		}
		mainMenuLoadCollection = null;
		yield return null;
	}

	public void MainMenuNavOptionsBtn ()
	{
		SoundManager.instance.PlaySingle (Start_Sound);
		GameState.State = State.MainMenuOptions;
	}

	/// <summary>
	/// Repeated presses while already on the gacha nav screen only play the sound; the preview
	/// build runs on entry.
	/// </summary>
	public void MainMenuNavGachaBtn ()
	{
		LoadTimer = System.DateTime.Now;
		SoundManager.instance.PlaySingle (Start_Sound);
		if (GameState.State != State.MainMenuNavGacha) {
			GameState.State = State.MainMenuNavGacha;
			GotchaCollectionPreview ();
		}
	}

	public void MainMenuOptionsStartScreenBtn ()
	{
		GameState.State = State.SplashScreenMenu;
	}

	void UpdateMovesText ()
	{
		textCurrentGamePanelCurrentMoves.text = string.Empty + currentMoves;
	}

	/// <summary>
	/// Returns to the worlds screen, clears the round's counters, restores the title music and
	/// hides the game over panel.
	/// </summary>
	public void CloseGameoverMenu ()
	{
		MainMenuShowWorlds ();
		ResetPuzzle ();
		SoundManager.instance.ChangeBGM (Title_BGM);
		gamePanel.Find("GameOverPanel").gameObject.SetActive (false);
		SoundManager.instance.PlaySingle (Window_Sound);
	}

	/// <summary>
	/// Adds the frame time to currentTime and shows it. Update calls this only in Play, so the
	/// pause check never stops time here; pausing works by leaving Play.
	/// </summary>
	void UpdateLevelTime ()
	{
		if (GameState.State != State.Play) {
			return;
		}

		if (GameState.State != State.Pause) {
			currentTime += Time.deltaTime;
		}

		textCurrentGamePanelCurrentTime.text = Extensions.ToTimeString (currentTime);
	}

	/// <summary>
	/// Clears the round counters and shows the stored best from selectedLevelPlayPrefs.
	/// lastShuffledIndex -1 lets the first shuffle pass choose any tile, and clearing isSliding
	/// lets DoShuffle move tiles.
	/// </summary>
	public void ResetPuzzle ()
	{
		lastShuffledIndex = -1;
		currentTime = 0;
		currentMoves = 0;
		textCurrentGamePanelCurrentTime.text = "00:00";
		textCurrentGamePanelCurrentMoves.text = "0";
		TileController.isSliding = false;

		textCurrentGamePanelRecordTime.text = selectedLevelPlayPrefs.time_taken.ToTimeString();
		textCurrentGamePanelRecordMoves.text = string.Empty + selectedLevelPlayPrefs.moves_taken.ToString ();
	}

	/// <summary>
	/// Flips the saved hint setting, swaps the button icon and shows or hides the tile numbers.
	/// showhints is raised only on the turn-on path, so turning hints off later in the same round
	/// leaves it true and scoring still receives true.
	/// </summary>
	public void EnableHintsBtn ()
	{
		if (dataController.playerSettings.showhints) {
			dataController.SaveHintsPlayerSettings (0);
			gamePanelHintButtonIcon.sprite = gameButtonIconGameHintOff;
			GetTileChildren (false);
		} else {
			dataController.SaveHintsPlayerSettings (1);
			gamePanelHintButtonIcon.sprite = gameButtonIconGameHintOn;
			showhints = true;
			GetTileChildren (true);
		}
		EnableDisableHintsFrame ();
	}

	/// <summary>
	/// Colours both frames white while hints are on and orange while they are off.
	/// </summary>
	private void EnableDisableHintsFrame ()
	{
		if (dataController.playerSettings.showhints) {
			gamePanel.Find ("Body/Frame/").gameObject.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
			gamePanel.Find ("PreviewFrame").gameObject.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
		} else {
			gamePanel.Find ("Body/Frame/").gameObject.GetComponent<Image> ().color = new Color32 (222, 114, 36, 255);
			gamePanel.Find ("PreviewFrame/").gameObject.GetComponent<Image> ().color = new Color32 (222, 114, 36, 255);
		}
	}

	/// <summary>
	/// GetComponentInChildren with true also finds inactive children, so the hidden last tile's
	/// number is switched too.
	/// </summary>
	public void GetTileChildren (bool status)
	{
		foreach (GameObject piece in pieces) {
			piece.GetComponentInChildren<Text> (true).enabled = status;
		}
	}

	/// <summary>
	/// Copies a square of imagesize pixels from the given offset into a new texture and wraps it in
	/// a centred sprite. The source texture must be readable for GetPixels to work.
	/// </summary>
	public Sprite CreatePreviewImage (Texture2D puzzleImage, int imagesize, int ximageoffset, int yimageoffset, int rotateimage)
	{

		Color[] pixels;
		Texture2D puzzleChunk;

		pixels = puzzleImage.GetPixels (ximageoffset, yimageoffset, imagesize, imagesize);
		puzzleChunk = new Texture2D (imagesize, imagesize);
		puzzleChunk.SetPixels (pixels);
		puzzleChunk.Apply ();

		return Sprite.Create (puzzleChunk, new Rect (0, 0, puzzleChunk.width, puzzleChunk.height), new Vector2 (0.5f, 0.5f));
	}

	/// <summary>
	/// Adds the full gacha list, heaviest weight first, one button every 0.05 s; HideGachaList
	/// stops it and clears the buttons.
	/// </summary>
	IEnumerator GachaListPanelBtn() {
		var gachaListPanel = dataController.gotchaData.OrderByDescending(r => r.weighted);
		foreach (var item in gachaListPanel) {
			var gachaListButtons = Instantiate (_gachaListButtonPrefab);
			var gachaListButton = gachaListButtons.GetComponent<GachaListButton> ();
			gachaListButton.Setup (item);
			gachaListButton.transform.SetParent (_gachaListParnetPanel);
			gachaListButton.transform.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			gachaListButton.transform.GetComponent<RectTransform> ().localPosition = new Vector3 (1f, 1f, -1f);
			yield return new WaitForSeconds(0.05f);
		}
		gachaListPanelBtn = null;
	}

    /// <summary>
    /// Starts the preview build only while no build handle is held.
    /// </summary>
    private  void GotchaCollectionPreview()
	{
		if (buildScrollRectGacha == null) {
			buildScrollRectGacha = BuildScrollRectGacha();
			StartCoroutine(buildScrollRectGacha);
		}
	}

	/// <summary>
	/// Gathers every gacha level of weight 5, picks five with GetSelectedRandom, and hands them to
	/// BuildPreviews without waiting, so the timings logged cover only the setup.
	/// </summary>
	IEnumerator BuildScrollRectGacha()
	{
		var timer = System.DateTime.Now;

		weightedFiveLevels = new List<LevelData>();
		foreach (var item in dataController.gotchaData) {
			if (item.weighted == 5) {
				weightedFiveLevels.Add(item);
			}
		}
		Debug.Log ("Time to set up weighted five levels: " + (System.DateTime.Now - timer));

		var previews = weightedFiveLevels.GetSelectedRandom(5);
		Debug.Log ("Time to GetSelectedRandom(5): " + (System.DateTime.Now - timer));

		StartCoroutine(BuildPreviews(previews));

		Debug.Log ("Time to set up four previews: " + (System.DateTime.Now - timer));
		Debug.Log ("Time to load Gacha screen: " + (System.DateTime.Now - timer));
		// StartCoroutine runs this body up to its first yield before it returns, so the handle is
		// already null again when GotchaCollectionPreview returns; repeated builds are held off by
		// the state check in MainMenuNavGachaBtn instead.
		buildScrollRectGacha = null;
		yield return null;
	}

	/// <summary>
	/// Waits one frame, then adds one preview button per frame. The scroll snap is set up only
	/// after every button exists, so it sees the full set.
	/// </summary>
	IEnumerator BuildPreviews(IEnumerable<LevelData> levels) {
		yield return null;
		foreach (var item in levels) {

			var gachaButtons = Instantiate (_gachaButton);
			var gachaButton = gachaButtons.GetComponent<GachaPreviewButton> ();
			gachaButton.Setup (item);
			gachaButton.transform.SetParent (_gachaParnetPreviewPanel);
			gachaButton.transform.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			gachaButton.transform.GetComponent<RectTransform> ().localPosition = new Vector3 (1f, 1f, -1f);
			gachaPreviewButtons.Add(gachaButton.gameObject);
			yield return null;
		}
		gachaScrollRect.GetComponent<ScrollSnapRect>().SetUp();
		yield return null;
	}

	/// <summary>
	/// Crops the square source image, shows it as the preview, and cuts it into puzzleSize ×
	/// puzzleSize sprites in reading order, top row first.
	/// </summary>
	void SliceImage (Texture2D puzzleImage, int imagesize, int ximageoffset, int yimageoffset, int rotateimage)
	{
		slicedPuzzleImage = new Sprite[puzzleSize * puzzleSize];

		Color[] pixels;
		Texture2D puzzleChunk;

		pixels = puzzleImage.GetPixels (ximageoffset, yimageoffset, imagesize, imagesize);
		puzzleChunk = new Texture2D (imagesize, imagesize);
		puzzleChunk.SetPixels (pixels);
		puzzleChunk.Apply ();

		// Integer division, so remainders are dropped: a width of 500 with 3 tiles per side gives
		// 166-pixel pieces, and the rightmost and bottom 2 pixels go unused.
		float chunkSize = Mathf.Floor ((puzzleChunk.width / puzzleSize));

		previewImage.GetComponent<Image> ().sprite = Sprite.Create (puzzleChunk, new Rect (0, 0, puzzleChunk.width, puzzleChunk.height), new Vector2 (0.5f, 0.5f));

		float xPos = 0;
		// Texture rows start at the bottom, so the first row is cut from the top strip. With width
		// 600 and size 3, pieces 0 to 2 sit at y 400 and x 0, 200, 400; piece 3 starts at (0,
		// 200); piece 8 is at (400, 0).
		float yPos = puzzleChunk.width - chunkSize;
		for (int i = 0; i < puzzleSize * puzzleSize; i++) {

			if (i > 0 && (i % puzzleSize) == 0) {
				yPos -= chunkSize;
				xPos = 0;
			}
			slicedPuzzleImage [i] = Sprite.Create (puzzleChunk, new Rect (xPos, yPos, chunkSize, chunkSize), new Vector2 (0.5f, 0.5f));

			xPos += chunkSize;
		}
	}

	/// <summary>
	/// Builds a new round: clears the old tiles, loads the image, applies the difficulty, slices
	/// the image, then creates and shuffles the grid. SetDifficulty must come before SliceImage and
	/// CreatePuzzle, which read puzzleSize.
	/// </summary>
	public void StartGame (bool customDifficulty = false)
	{
		SoundManager.instance.RandomizeSFX (StageStart_Sound);
		SoundManager.instance.RandomizeBGM (Puzzle_BGM);
		// Old tiles are destroyed first so the pieces list holds only the new grid.
		RemovePuzzleGrid ();
		var levelData = selectedLevel;

		// An image name starting with 'g' is read from the gacha folders; other names get a prefix
		// joined directly onto the lower-cased name.
		string imageDir = levelData.level_image [0] == 'g' ? "Sprites/Images/GachaImages/" : "Sprites/Images/PuzzleImages/st";
		string imageThumbDir = levelData.level_image [0] == 'g' ? "Sprites/Images/GachaThumbs/" : "Sprites/Images/Thumbnails/ep";

		// Gacha rounds reset currentWorld to 0, so the episode number has to be set again by
		// WorldButtonClicked before the next normal round.
		if (levelData.level_image [0] == 'g') {
			currentWorld = 0;
		}

		Texture2D puzzleImage = Resources.Load<Texture2D>(imageDir + levelData.level_image.ToLower());
		Sprite puzzleThumb = Resources.Load<Sprite>(imageThumbDir + levelData.level_image.ToLower());

		if (selectedLevel.gameType == LevelData.GameType.gacha) {
			textCurrentGamePanelTitle.text = (string)(Localization.LocalizableString)"WEST会館 : Lv " + levelData.level_id;
			gamePanel.Find ("GameOverPanel/GameResultsModal/title_bg/level_text").GetComponent<Text> ().text = (string)(Localization.LocalizableString)"Lv " + levelData.level_id;
            gamePanel.Find ("GameOverPanel/GameResultsModal/episode_bg/episode_text").GetComponent<Text> ().text = (string)(Localization.LocalizableString)"WEST会館 ";

		} else {
            textCurrentGamePanelTitle.text = (string)(Localization.LocalizableString)"Episode " + currentWorld.ToString() + " : " + (string)(Localization.LocalizableString)levelData.level_name;
			gamePanel.Find ("GameOverPanel/GameResultsModal/title_bg/level_text").GetComponent<Text> ().text = (string)(Localization.LocalizableString)levelData.level_name;
            gamePanel.Find ("GameOverPanel/GameResultsModal/episode_bg/episode_text").GetComponent<Text> ().text = (string)(Localization.LocalizableString)"Episode " + currentWorld.ToString ();
		}
		gamePanelRecordHintsIcon.sprite = levelData.playerData.showhints ? gamePanelIconGameHintOn : gamePanelIconGameHintOff;
		GameState.State = State.Shuffle;
		useImage = true;

		// For None the level's own size and shuffle count apply; the other difficulties fix both,
		// and all of them take the saved hint setting.
		switch (currentDifficulty) {
			case Difficulty.None:
				SetDifficulty (levelData.level_size, levelData.shufflenumber, dataController.playerSettings.showhints);
				break;
			case Difficulty.Easy:
				SetDifficulty (3, 300, dataController.playerSettings.showhints);
				break;
			case Difficulty.Normal:
				SetDifficulty (4, 300, dataController.playerSettings.showhints);
				break;
			case Difficulty.Extreme:
				SetDifficulty (5, 300, dataController.playerSettings.showhints);
				break;
		}
		

		// Resources.Load returns null when no image is found, and slicing is then skipped.
		if (useImage && puzzleImage != null) {
			// Get the sprite array
			SliceImage (puzzleImage, levelData.ImageSize, levelData.xImageOffset, levelData.yImageOffset, levelData.rotateImage);
		}

		gamePanel.Find ("PreviewFrame").gameObject.SetActive (true);
		gamePanel.Find ("PreviewImage").gameObject.SetActive (true);
		gamePanel.Find ("moves_bg").gameObject.SetActive (true);
		gamePanel.Find ("time_bg").gameObject.SetActive (true);
		gamePanel.Find ("best_bg").gameObject.SetActive (true);
		gamePanel.Find ("GameClearAnimation").gameObject.SetActive (false);
		gamePanel.Find ("ImageGetAnimation").gameObject.SetActive (false);
		gamePanel.Find ("HintButton").gameObject.SetActive (true);
		gamePanel.Find ("PauseButton").gameObject.SetActive (true);
		gamePanel.Find ("HelpButton").gameObject.SetActive (true);
		gamePanel.Find ("NextButton").gameObject.SetActive (false);

		// showhints is taken again from the saved setting here, after SetDifficulty, so both agree
		// at the start of the round.
		showhints = dataController.playerSettings.showhints;
		EnableDisableHintsFrame ();

		// Counters are reset before the tiles exist and the shuffle runs after, so shuffle moves
		// happen before any timing.
		ResetPuzzle ();
		CreatePuzzle ();
		ShufflePuzzle ();

	}


	/// <summary>
	/// Sets Shuffle so that Update neither times nor checks the moves that DoShuffle makes.
	/// </summary>
	private void ShufflePuzzle ()
	{
		GameState.State = State.Shuffle;
		DoShuffle (shuffleNumber);
	}

	/// <summary>
	/// Moves tiles to scramble the grid, or lays out the fixed tutorial grid, and then enters Play.
	/// </summary>
	void DoShuffle (int shufflenumber)
	{
		// The int overload of Random.Range leaves out its upper bound, so 1 to 19 extra moves are
		// added: a base of 300 gives 301 to 319.
		var TotalShuffleRandom = UnityEngine.Random.Range(1, 20);
		var shuffleTotal = shufflenumber + TotalShuffleRandom;
		if (enableDebug) {
			shuffleTotal = 2;
		}
		// Below 10 the exact count is used, which also overrides the debug value of 2.
		if (shufflenumber < 10) {
			shuffleTotal = shufflenumber;
		}

		// Under the tutorial both layouts are fixed arrays and each tile is placed directly,
		// without random moves.
		if (TutorialController.Instance.tutorialEnabled) {
			comparePosition = new Vector2[] { new Vector2 (-1, -1), new Vector2 (0, -1), new Vector2 (1, -1), new Vector2 (-1, 0), new Vector2 (0, 0), new Vector2 (1, 2), new Vector2 (-1, 1), new Vector2 (0, 1), new Vector2 (1, 1) };

			currentPosition = new Vector2[] { new Vector2 (-1, -1), new Vector2 (0, -1), new Vector2 (1, -1), new Vector2 (-1, 0), new Vector2 (1, 0), new Vector2 (1, 1), new Vector2 (-1, 1), new Vector2 (0, 1), new Vector2 (1, 1) };
			for (int i = 0; i < currentPosition.Length; i++) {
				var localPostionX = 0f;
				var localPostionY = 0f;
				// Each grid coordinate is matched by its string form to a fixed local offset, with
				// y negated as in CreatePuzzle; a value with no case stays 0. The match relies on
				// the current culture writing these values with a '.' decimal separator.
				switch(currentPosition[i].x.ToString())
				{
				case "-1.5":
					localPostionX = -255f;
					break;
				case "-0.5":
					localPostionX = -85f;
					break;
				case "0.5":
					localPostionX = 85f;
					break;
				case "1.5":
					localPostionX = 255f;
					break;
				case "0":
					localPostionX = 0f;
					break;
				case "-1":
					localPostionX = -226.66667f;
					break;
				case "1":
					localPostionX = 226.66667f;
					break;
				}
				switch(currentPosition[i].y.ToString())
				{
				case "1.5":
					localPostionY = -255f;
					break;
				case "0.5":
					localPostionY = -85f;
					break;
				case "-0.5":
					localPostionY = 85f;
					break;
				case "-1.5":
					localPostionY = 255f;
					break;
				case "0":
					localPostionY = 0f;
					break;
				case "-1":
					localPostionY = 226.66667f;
					break;
				case "1":
					localPostionY = -226.66667f;
					break;
				}
				// Children are in creation order, so child i is tile number i + 1.
				puzzleGrid.GetChild (i).localPosition = new Vector2 (localPostionX, localPostionY);
			}
		} else {
			// Each pass reorders pieces and moves the first active tile whose Slide succeeds,
			// other than the tile moved on the previous pass, which stops the next move from
			// undoing it. A pass during which a tile is still sliding does nothing, so fewer moves
			// than shuffleTotal can happen.
			for (int j = 0; j < shuffleTotal; j++) {
				if (!TileController.isSliding) {
					Extensions.Shuffle (pieces);
					foreach (GameObject piece in pieces) {
						// The last tile is inactive as the gap and is skipped.
						if (piece.activeSelf && (piece.GetComponent<TileController> ().tileNumber != lastShuffledIndex)) {
							if (piece.GetComponent<TileController> ().Slide ()) {
								totalShuffleNumber += j;
								lastShuffledIndex = piece.GetComponent<TileController> ().tileNumber;
								break;
							}
						}
					}
				}
			}
		}
		// Play is entered straight after the loop, so the Update after this call starts timing and
		// checking.
		GameState.State = State.Play;
	}

	/// <summary>
	/// Once solved, the state moves to GameOver, so Update stops checking. The clear screen follows
	/// after 3.5 s, and the music and sound depend on the stars earned.
	/// </summary>
	void CheckGameOver ()
	{
		if (GameOver ()) {
			GameState.State = State.GameOver;
			ShowSolvedPuzzle ();
			Invoke ("ShowGameClear", 3.5f);

			// play bgm and sfx
			SoundManager.instance.ChangeBGM (StageClearBGM);
			// The same score formula as ShowGameResults, so the sound played matches the stars
			// shown later.
			var curScore = dataController.calc_Score (currentMoves, currentTime, shuffleNumber, showhints);
			var stars = StarScore(curScore, selectedLevel);
			if (stars >= 3) {
				SoundManager.instance.RandomizeSFX (new AudioClip[]{onFireStageClearSound});
			} else {
				SoundManager.instance.RandomizeSFX (StageClear_Sound);
			}

			// Queues a dialog on the first clear of world 1, level 1; selectedWorld must be set
			// for this check.
			if (selectedWorld.world_id == 1 && selectedLevel.level_id == 1 && !selectedLevel.playerData.completed) {
				MarketingController.Instance.AddMessage ("Dialog1", State.MainMenuLevels);
			} 
		}
	}

	/// <summary>
	/// Packs the current round into a new PlayerData. The level counts as completed only with two
	/// or more stars: a one-star clear stores completed false.
	/// </summary>
	PlayerData BuildNewPlayerScore ()
	{
		var playerdata = new PlayerData ();
		int totalScore = dataController.calc_Score (currentMoves, currentTime, shuffleNumber, showhints);
		int starCount = StarScore(totalScore, selectedLevel);
		Debug.Log("Score: " + totalScore.ToString() + ", Stars: " + starCount.ToString());
		playerdata.moves_taken = currentMoves;
		playerdata.time_taken = currentTime;
		playerdata.highest_score = totalScore;
		playerdata.showhints = showhints;

		if (starCount > 1) {
			playerdata.completed = true;
		} else {
			playerdata.completed = false;
		}

		return playerdata;
	}

	/// <summary>
	/// Changes the panel only when it is active, so calling it again has no effect.
	/// </summary>
	private void HideMenu (Transform panel)
	{
		if (panel.gameObject.activeSelf) {
			panel.gameObject.SetActive (false);
		}
	}

	private void ShowMenu (Transform panel)
	{
		if (!panel.gameObject.activeSelf) {
			panel.gameObject.SetActive (true);
		} 
	}

	/// <summary>
	/// Flips the panel, so the result depends on its state before the call.
	/// </summary>
	public void ShowHideMenu (Transform panel)
	{
		if (panel.gameObject.activeSelf) {
			panel.gameObject.SetActive (false);
		} else {
			panel.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// StopEmitting with children included ends new particles and lets those already emitted
	/// finish.
	/// </summary>
	public void stopFireworks() {
		gamePanel.Find ("GameClearAnimation/Firework_02").GetComponent<ParticleSystem> ().Stop (true, ParticleSystemStopBehavior.StopEmitting);
	}

	/// <summary>
	/// On a first clear the image viewer opens by itself; in every case the next button appears.
	/// </summary>
	void showNextButton() {
		gamePanel.Find ("ImageGetAnimation").gameObject.SetActive (false);
		if (!selectedLevel.playerData.completed) {
			gamePanel.Find ("Body/ImageViewerButton").GetComponent<ImageViewerButton> ().HandleOpenClick ();
		}
		gamePanel.Find ("NextButton").gameObject.SetActive (true);
	}

	/// <summary>
	/// Hides the play HUD. On a first clear it plays the image reveal and schedules the next button
	/// and the firework stop after 2 s and 3 s; a repeat clear does both at once.
	/// </summary>
	void ShowGameClear() {
		Debug.Log ("ShowGameClear");
		gamePanel.Find("GameClearAnimation/stage_clear").gameObject.SetActive(false);
		gamePanel.Find ("PreviewImage").gameObject.SetActive (false);
		gamePanel.Find ("PreviewFrame").gameObject.SetActive (false);
		gamePanel.Find ("moves_bg").gameObject.SetActive (false);
		gamePanel.Find ("time_bg").gameObject.SetActive (false);
		gamePanel.Find ("best_bg").gameObject.SetActive (false);

		if (!selectedLevel.playerData.completed) {
			gamePanel.Find("ImageGetAnimation").gameObject.SetActive(true);
			Invoke("showNextButton", 2f);
			Invoke("stopFireworks", 3f);
		} else {
			showNextButton ();
			stopFireworks ();
		}

		gamePanel.Find ("Body/ImageViewerButton").gameObject.SetActive (true);
		gamePanel.Find ("Body/ImageViewerButton").GetComponent<ImageViewerButton> ().Setup (selectedLevel);
	}

	/// <summary>
	/// Stores the result and fills the results modal. For None and Easy, DataController decides
	/// whether the score is a new best; Normal and Extreme are kept per image and difficulty in
	/// PlayerPrefs.
	/// </summary>
	public void ShowGameResults ()
	{
		SoundManager.instance.PlaySingle (Window_Sound);
		int totalScore = dataController.calc_Score (currentMoves, currentTime, shuffleNumber, showhints);
		bool newPoints;
		PlayerData record = selectedLevel.playerData;
		if (currentDifficulty == Difficulty.None || currentDifficulty == Difficulty.Easy) {
			newPoints = dataController.CheckNewPlayerScore (BuildNewPlayerScore (), selectedLevel, currentWorld);
		} else {
			// Keys take the form image_difficulty_field: an image named g12 at Extreme uses
			// g12_extreme_score, g12_extreme_time, g12_extreme_moves and g12_extreme_hints.
			var keyPrefix = string.Format("{0}_{1}_", selectedLevel.level_image, currentDifficulty.ToString().ToLower());
			var playerData = BuildNewPlayerScore();
			if (!PlayerPrefs.HasKey(keyPrefix+"score")) {
				newPoints = true;
				PlayerPrefs.SetInt(keyPrefix+"score", totalScore);
				PlayerPrefs.SetFloat(keyPrefix+"time", playerData.time_taken);
				PlayerPrefs.SetInt(keyPrefix+"moves", playerData.moves_taken);
				PlayerPrefs.SetInt(keyPrefix+"hints", playerData.showhints? 1 : 0);
			} else {
				var prevScore = PlayerPrefs.GetInt(keyPrefix+"score");
				// Only a strictly higher score replaces the stored one; an equal score keeps the
				// old record.
				if (totalScore > prevScore) {
					newPoints = true;
					PlayerPrefs.SetInt(keyPrefix+"score", totalScore);
					PlayerPrefs.SetFloat(keyPrefix+"time", playerData.time_taken);
					PlayerPrefs.SetInt(keyPrefix+"moves", playerData.moves_taken);
					PlayerPrefs.SetInt(keyPrefix+"hints", playerData.showhints? 1 : 0);
				} else {
					newPoints = false;
					// When there is no new best, the stored record is read back so the best column
					// shows it in place of the level's own record.
					record = new PlayerData { time_taken = PlayerPrefs.GetFloat(keyPrefix+"time"), moves_taken = PlayerPrefs.GetInt(keyPrefix+"moves"), showhints = PlayerPrefs.GetInt(keyPrefix+"hints") == 1 };
				}
			}
		}

		gamePanel.Find ("Body/ImageViewerButton").gameObject.SetActive (false);
		gamePanel.Find ("ImageGetAnimation").gameObject.SetActive (false);
		gamePanel.Find ("GameClearAnimation").gameObject.SetActive (false);
		gamePanel.Find ("GameClearAnimation/stage_clear").gameObject.SetActive (true);
		gameResultsModal.gameObject.SetActive (true);

		if (selectedLevel.gameType == LevelData.GameType.gacha) {
			textGameResultsPanelEpisodeName.text = (string)(Localization.LocalizableString)"ガチャ";
			textGameResultsPanelLevelName.text = (string)(Localization.LocalizableString)"Lv " + currentLevel;
		} else {
			textGameResultsPanelLevelName.text = string.Empty + (string)(Localization.LocalizableString)selectedLevel.level_name;
			textGameResultsPanelEpisodeName.text = (string)(Localization.LocalizableString)"Episode " + currentWorld.ToString ();
		}

		switch (currentDifficulty) {
			case Difficulty.None:
				textGameResultsPanelPuzzleSize.text = (string)(Localization.LocalizableString)"難度: " + selectedLevel.level_size + " x " + selectedLevel.level_size;
				break;
			case Difficulty.Easy:
				textGameResultsPanelPuzzleSize.text = (string)(Localization.LocalizableString)"難度: " + 3 + " x " + 3;
				break;
			case Difficulty.Normal:
				textGameResultsPanelPuzzleSize.text = (string)(Localization.LocalizableString)"難度: " + 4 + " x " + 4;
				break;
			case Difficulty.Extreme:
				textGameResultsPanelPuzzleSize.text = (string)(Localization.LocalizableString)"難度: " + 5 + " x " + 5;
				break;
		}

		textGameResultsPanelCurrentTime.text = currentTime.ToTimeString();
		textGameResultsPanelCurrentMoves.text = currentMoves.ToString ();
		if (showhints) {
			iconCurrentGameResultsHints.sprite = btnHintIconOffSprite;
		} else {
			iconCurrentGameResultsHints.sprite = btnHintIconOnSprite;
		}
		// Gives the star animation the count it should show, from the same score.
		gameResultsModal.Find("stars/Star_Anim").GetComponent<starFxController>().count = StarScore( totalScore, selectedLevel );

		// On a new best, the best column shows this round's time, moves and hint state.
		if (newPoints) {
			iconGameResultsNewBestScore.SetActive (true);
			textGameResultsPanelRecordTime.text = currentTime.ToTimeString();
			textGameResultsPanelRecordMoves.text = string.Empty + currentMoves.ToString ();
			if (showhints) {
				iconCurrentGameResultsHints.sprite = btnHintIconOffSprite;
				gameResultsPanelBestHintsIcon.sprite = btnHintIconOffSprite;
			} else {
				iconCurrentGameResultsHints.sprite = btnHintIconOnSprite;
				gameResultsPanelBestHintsIcon.sprite = btnHintIconOnSprite;
			}
		} else {
			iconGameResultsNewBestScore.SetActive (false);
			textGameResultsPanelRecordTime.text = record.time_taken.ToTimeString();
			textGameResultsPanelRecordMoves.text = string.Empty + record.moves_taken.ToString ();
			if (record.showhints) {
				gameResultsPanelBestHintsIcon.sprite = btnHintIconOffSprite;
			} else {
				gameResultsPanelBestHintsIcon.sprite = btnHintIconOnSprite;
			}

		}
		gameResultsPanel.gameObject.SetActive (true);
		var anim = gameResultsModal.GetComponent<Animation> ();
		anim.Play ("OpenModal");
		gameResultsWindowfadePanel.GetComponent<Animation> ().Play ("WindowFadeShow");
		// The tiles are destroyed 0.5 s after the modal starts to open.
		Invoke ("RemovePuzzleGrid", 0.5f);
	}

	/// <summary>
	/// Opens the episode purchase modal and hides Rem under WorldPanel while it is up;
	/// hideBuyEpPanel shows Rem again.
	/// </summary>
	public void showBuyEpPanel() {
		Debug.Log ("show ep buy panel");
		SoundManager.instance.PlaySingle (Window_Sound);
		mainmenuPanel.Find ("WorldPanel/Rem").gameObject.SetActive (false);
		BuyEpPanel.gameObject.SetActive (true);
		var anim = BuyEpPanel.transform.Find("BuyEpModal").GetComponent<Animation> ();
		anim.Play ("OpenModal");
		BuyEpPanel.transform.Find("WindowFade").GetComponent<Animation> ().Play ("WindowFadeShow");
	}

	public void hideBuyEpPanel() {
		SoundManager.instance.PlaySingle (Window_Sound);
		BuyEpPanel.gameObject.SetActive (false);
		Debug.Log ("show ep buy panel");
		mainmenuPanel.Find ("WorldPanel/Rem").gameObject.SetActive (true);
	}

	/// <summary>
	/// Same pattern as the purchase modal, for the locked-episode notice.
	/// </summary>
	public void showLockedEpPanel() {
		SoundManager.instance.PlaySingle (Window_Sound);
		mainmenuPanel.Find ("WorldPanel/Rem").gameObject.SetActive (false);
		LockedEpPanel.gameObject.SetActive (true);
		var anim = LockedEpPanel.transform.Find("LockedEpModal").GetComponent<Animation> ();
		anim.Play ("OpenModal");
		LockedEpPanel.transform.Find("WindowFade").GetComponent<Animation> ().Play ("WindowFadeShow");
	}

	public void hideLockedEpPanel() {
		SoundManager.instance.PlaySingle (Window_Sound);
		LockedEpPanel.gameObject.SetActive (false);
		mainmenuPanel.Find ("WorldPanel/Rem").gameObject.SetActive (true);
	}

	#region InApp Purchases

	public void ShowFadePanel() {
		fadePanel.gameObject.SetActive (true);
	}

	/// <summary>
	/// Covers the screen with the fade panel while a purchase runs; HandlePurchaseFail or
	/// CompletePurchase removes it.
	/// </summary>
	public void HandlePurchaseClick() {
		ShowFadePanel ();
	}

	/// <summary>
	/// Closes the purchase modal only when it is open; the fade panel is hidden in either case.
	/// </summary>
	public void HandlePurchaseFail() {
		if (BuyEpPanel.activeSelf) {
			BuyEpPanel.gameObject.SetActive (false);
			mainmenuPanel.transform.Find ("WorldPanel/Rem").gameObject.SetActive (true);
		}
		fadePanel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Records the bundle, closes the modal and plays the unlock on world buttons that are now
	/// unlocked.
	/// </summary>
	public void CompletePurchase() {
		fadePanel.gameObject.SetActive (false);
		dataController.PurchaseBundle ();
		hideBuyEpPanel ();
		// r != null uses Unity's null check, so buttons already destroyed are skipped. The list
		// holds buttons only while the worlds screen is shown, because Update clears it elsewhere.
		worldButtonList.Where(r => r != null && r.gameObject.GetComponent<WorldButton>().data.unlocked).ToList().ForEach(r => {
			StartCoroutine(StartAnimGraphic(r));
		});
	}

	/// <summary>
	/// Plays the lock icon's animator, waits for the current clip, then makes the button clickable
	/// and hides its lock panel.
	/// </summary>
	IEnumerator StartAnimGraphic(WorldButton r) {
		var icon = r.lockPanelPurchaseButton.GetComponent<Animator>();
		// The colour is sampled once, at the current Time.time, not animated.
		r.lockPanelPurchaseButton.transform.Find ("LockIcon").GetComponent<Image>().color = Color.Lerp(Color.white, Color.black, Mathf.PingPong(Time.time, 1));
		icon.enabled = true;
		// Waits the clip length plus its normalizedTime in seconds.
		yield return new WaitForSeconds(icon.GetCurrentAnimatorStateInfo(0).length + icon.GetCurrentAnimatorStateInfo(0).normalizedTime);
		r.GetComponent<Button> ().interactable = true;
		r.GetComponent<WorldButton> ().lockPanelPurchaseButton.SetActive(false);
		yield return new WaitForSeconds(0.05f);
		mainmenuPanel.transform.Find ("WorldPanel/Rem").gameObject.SetActive (true);
	}

	#endregion

	public void OpenHintsPage ()
	{
		Application.OpenURL ("http://tiles.example/howtoplay");
	}

	/// <summary>
	/// Hides the pause panel and builds a fresh round; StartGame destroys the old tiles itself.
	/// </summary>
	public void restartGame ()
	{
		gamePausePanel.gameObject.SetActive (false);
		StartGame ();
	}

	/// <summary>
	/// A normal round returns to its episode's level list and a gacha round to the gacha list; the
	/// tiles are destroyed 0.5 s later.
	/// </summary>
	public void closeGamePanel() {
		if (selectedLevel.gameType == LevelData.GameType.normal) {
			Instance.ShowMainMenuLevels (Instance.selectedLevels);
			SoundManager.instance.ChangeBGM (Title_BGM);
			gamePanel.Find("GameOverPanel").gameObject.SetActive (false);
			Invoke ("RemovePuzzleGrid", 0.5f);
		} else if (selectedLevel.gameType == LevelData.GameType.gacha) {
			SoundManager.instance.ChangeBGM (Title_BGM);
			gamePanel.Find("GameOverPanel").gameObject.SetActive (false);
			Invoke ("RemovePuzzleGrid", 0.5f);
			MainMenuShowGachaLevels ();
		} 
	}

	/// <summary>
	/// Opens the game over panel from pause with its own music and sound; CloseGameoverMenu returns
	/// to the worlds screen.
	/// </summary>
	public void quitGame ()
	{
		gamePausePanel.SetActive (false);
		gamePanel.Find ("GameOverPanel").gameObject.SetActive (true);
		SoundManager.instance.ChangeBGM (GameOver_BGM);
		SoundManager.instance.RandomizeSFX (GameOver_Sound);
	}

	/// <summary>
	/// Opens the full gacha list and builds its buttons if no build is running; the character
	/// figure is hidden meanwhile.
	/// </summary>
	public void ShowGachaList() {
		gachaListPanel.gameObject.SetActive (true);
		if (gachaListPanelBtn == null) {
			gachaListPanelBtn = GachaListPanelBtn ();
			StartCoroutine (gachaListPanelBtn);
		}

		SoundManager.instance.PlaySingle (Window_Sound);

		gachaPanel.Find("Emilia").gameObject.SetActive(false);
		gachaListPanel.Find ("GachaListModal").gameObject.SetActive (true);
		var anim = gachaListPanel.Find ("GachaListModal").GetComponent<Animation> ();
		anim.Play ("OpenModal");
		gachaListPanel.Find("WindowFade").GetComponent<Animation> ().Play ("WindowFadeShow");
	}

	/// <summary>
	/// Stops any running build and destroys the list buttons, so the next opening builds the list
	/// again. The close animation runs in PlayCloseGachaList, which turns the panel off when it
	/// ends.
	/// </summary>
	public void HideGachaList() {
		gachaListPanel.gameObject.SetActive (true);

		SoundManager.instance.PlaySingle (Window_Sound);


		if (gachaListPanelBtn != null) {
			StopCoroutine (gachaListPanelBtn);
			gachaListPanelBtn = null;
		}
		RemoveChildObjects (_gachaListParnetPanel);

		gachaPanel.Find("Emilia").gameObject.SetActive(true);
		gachaPanel.Find("Emilia").gameObject.GetComponent<Animator>().Play("IDLE");
		gachaListPanel.Find ("GachaListModal").gameObject.SetActive (true);
		StartCoroutine (PlayCloseGachaList ());
		var anim = gachaListPanel.Find ("GachaListModal").GetComponent<Animation> ();
		anim.Play ("CloseModal");
		gachaListPanel.Find ("WindowFade").GetComponent<Animation> ().Play ("WindowFadeHide");
	}

	void showFlash()
	{
		gachaAnimation.Find("Flash").gameObject.SetActive(true);
		SoundManager.instance.PlaySingle (Gachabg4_Sound);
	}

	void showSkip()
	{
		gachaAnimation.Find("SkipButton").gameObject.SetActive(true);
	}

	void ShowNextButton()
	{
		gachaAnimation.Find("NextButton").gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the stars area, reveals them one by one, and shows the message.
	/// </summary>
	void ShowStars() {
		gachaAnimation.Find ("stars").gameObject.SetActive (true);

		StartCoroutine (DisplayStars ());

		gachaAnimation.Find("msg").gameObject.SetActive(true);
	}

	/// <summary>
	/// Lights one star per weight step, 0.2 s apart; weight 3 lights stars at 0, 0.2 and 0.4 s.
	/// GachaStars needs at least as many entries as the highest weight.
	/// </summary>
	IEnumerator DisplayStars() {
		for (int i = 0; i < currentGachaLevel.weighted; i++) {
			GachaStars [i].SetActive (true);
			SoundManager.instance.PlaySingle (Star_Sound [0]);
			yield return new WaitForSeconds(0.2f);
		}

		// Weight 5 also plays StageClear_Sound[4], so that array needs at least five clips.
		if (currentGachaLevel.weighted == 5) {
			SoundManager.instance.PlaySingle (StageClear_Sound[4]);
		}
	}

	/// <summary>
	/// Shows the prize frame, restarting its animation from time 0, and schedules the stars after
	/// 0.5 s and the next button after 3 s.
	/// </summary>
	void showFrame()
	{
		gachaAnimation.Find("SkipButton").gameObject.SetActive(false);
		gachaAnimation.Find("Frame").gameObject.SetActive(true);
		var anim = gachaAnimation.Find("Frame").GetComponent<Animation>();
		anim["ShowGachaPuzzle"].time = 0;
		anim.Play("ShowGachaPuzzle");
		Invoke ("ShowNextButton", 3f);
		Invoke ("ShowStars", 0.5f);
	}

	void PlayMagicSound()
	{
		SoundManager.instance.PlaySingle (Gachabg3_Sound);
	}

	/// <summary>
	/// Starts the gacha reveal for level: hides the gacha UI, crops the prize image, and shows the
	/// black fade and the portal.
	/// </summary>
	public void StartGachaAnimation(LevelData level) {
		currentGachaLevel = level;

		SoundManager.instance.PlaySingle (Gachabg1_Sound);
		SoundManager.instance.PlaySingle (Gachabg2_Sound);
		SoundManager.instance.ChangeBGM (Gacha_BGM);

		gachaPanel.Find ("Emilia").gameObject.SetActive (false);
		gachaPanel.Find ("ListButton").gameObject.SetActive (false);
		gachaPanel.Find ("GachaPurchaseButton").gameObject.SetActive (false);
		gachaPanel.Find ("Carousel").gameObject.SetActive (false);
		mainmenuPanel.Find ("TitleBar").gameObject.SetActive (false);
		mainmenuPanel.Find ("MainNav").gameObject.SetActive (false);

		Texture2D puzzleImage = Resources.Load<Texture2D>("Sprites/Images/GachaImages/" + level.level_image.ToLower());
		gachaAnimation.Find ("Frame/Image").GetComponent<SpriteRenderer> ().sprite = CreatePreviewImage (puzzleImage, level.ImageSize, level.xImageOffset, level.yImageOffset, level.rotateImage);

        gachaAnimation.gameObject.SetActive(true);
		gachaAnimation.Find("WindowFade").GetComponent<Animation>().Play("WindowFadeShowBlack");
		gachaAnimation.Find("Portal").gameObject.SetActive(true);

		gachaAnimation.Find ("stars").gameObject.SetActive (false);
		foreach (var star in GachaStars) {
			star.SetActive (false);
		}

		// Timeline from this call: skip button at 1 s, sound at 3 s, flash at 7 s, frame at 8.5 s,
		// which then brings the stars at 9 s and the next button at 11.5 s.
		Invoke ("showSkip", 1f);
		Invoke ("PlayMagicSound", 3f);
		Invoke ("showFlash", 7f);
		Invoke ("showFrame", 8.5f);
	}

	/// <summary>
	/// Jumps to the end of the reveal. CancelInvoke with no name drops every pending Invoke on this
	/// behaviour, not only the reveal steps, before the frame is shown at once.
	/// </summary>
	public void SkipGachaAnimation() {
		CancelInvoke();
		SoundManager.instance.SFX_Source.GetComponent<AudioSource>().Stop();
		gachaAnimation.Find("SkipButton").gameObject.SetActive(false);
		gachaAnimation.Find("Portal").gameObject.SetActive(false);
		gachaAnimation.Find("Flash").gameObject.SetActive(false);
		gachaAnimation.Find("NextButton").gameObject.SetActive(true);
		gachaAnimation.Find ("stars").gameObject.SetActive (true);
		gachaAnimation.Find("msg").gameObject.SetActive(true);
		showFrame();
	}

	/// <summary>
	/// Closes the reveal, cancels its pending steps and restores the gacha screen and the title
	/// music.
	/// </summary>
	public void EndGachaAnimation() {
		CancelInvoke();
		SoundManager.instance.SFX_Source.GetComponent<AudioSource>().Stop();
		gachaAnimation.gameObject.SetActive(false);
		gachaAnimation.Find("NextButton").gameObject.SetActive(false);
		gachaAnimation.Find("Portal").gameObject.SetActive(false);
		gachaAnimation.Find("Flash").gameObject.SetActive(false);
		gachaAnimation.Find("Frame").gameObject.SetActive(false);
		gachaAnimation.Find("stars").gameObject.SetActive(false);
        gachaAnimation.Find("msg").gameObject.SetActive(false);

		SoundManager.instance.ChangeBGM (Title_BGM);
		gachaPanel.Find ("Emilia").gameObject.SetActive (true);
		gachaPanel.Find ("ListButton").gameObject.SetActive (true);
		gachaPanel.Find ("GachaPurchaseButton").gameObject.SetActive (true);
		gachaPanel.Find ("Carousel").gameObject.SetActive (true);
		mainmenuPanel.Find ("TitleBar").gameObject.SetActive (true);
		mainmenuPanel.Find ("MainNav").gameObject.SetActive (true);

		Debug.Log (dataController.gotchaData.Where (r => r.unlocked == true).Count ());
		// The dialog is queued when exactly one gacha level is unlocked in player data, which is
		// the case after the first prize.
		if (dataController.gotchaData.Where (r => r.playerData.unlocked == true).Count () == 1) {
			MarketingController.Instance.AddMessage ("Dialog5", State.MainMenuNavGacha);
		}
	}

	/// <summary>
	/// Waits for the close animation to end before turning the list panel and modal off.
	/// </summary>
	IEnumerator PlayCloseGachaList() {

		var anim = gachaListPanel.Find ("GachaListModal").GetComponent<Animation> ();
		anim.Play ("CloseModal");
		gachaListPanel.Find ("WindowFade").GetComponent<Animation> ().Play ("WindowFadeHide");
		while (anim.isPlaying) {
			yield return null;
		}
		gachaListPanel.gameObject.SetActive (false);
		gachaListPanel.Find ("GachaListModal").gameObject.SetActive (false);
	}

	/// <summary>
	/// Iterates a copy because pieces shrinks inside the loop. Destroy takes effect at the end of
	/// the frame, but the list is empty straight away.
	/// </summary>
	public void RemovePuzzleGrid ()
	{
		foreach (GameObject piece in pieces.ToList()) {
			Destroy (piece.gameObject);
			pieces.Remove (piece);		
		}
	}

	/// <summary>
	/// Destroy is deferred, so the children stay in the hierarchy, and in childCount, until the end
	/// of the frame.
	/// </summary>
	void RemoveChildObjects (Transform parentPanel)
	{
		foreach (Transform child in parentPanel) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Compares both arrays in order with Vector2.Equals, which needs every component to match
	/// exactly, so the positions stored by the tile code must equal the starting values exactly.
	/// </summary>
	private bool GameOver ()
	{
		return comparePosition.SequenceEqual (currentPosition);
	}

	/// <summary>
	/// Turns every tile on, including the gap, with its number and border hidden, and swaps the
	/// play buttons for the clear animation.
	/// </summary>
	private void ShowSolvedPuzzle ()
	{
		for (int i = 0; i < puzzleGrid.childCount; i++) {
			puzzleGrid.GetChild (i).gameObject.SetActive (true);
			puzzleGrid.GetChild (i).GetComponentInChildren<Text> ().gameObject.SetActive (false);
			puzzleGrid.GetChild (i).Find ("border").gameObject.SetActive (false);
			gamePanel.Find ("HintButton").gameObject.SetActive (false);
			gamePanel.Find ("HelpButton").gameObject.SetActive (false);
			gamePanel.Find ("PauseButton").gameObject.SetActive (false);
			gamePanel.Find ("GameClearAnimation").gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Creates puzzleSize² tiles numbered 1 upward in row order, records their grid coordinates as
	/// both the current and the solved layout, and hides the last tile as the gap.
	/// </summary>
	void CreatePuzzle ()
	{
		TileSize = GetTileSize();

		// Coordinates are centred on 0 with a step of 1. For size 3, x runs -1, 0, 1; y starts at
		// -2 and the first row raises it to -1. For size 4, the values are -1.5 to 1.5.
		float x = -(puzzleSize / 2f) + 0.5f;
		float y = -(puzzleSize / 2f) - 0.5f;
		comparePosition = new Vector2[puzzleSize * puzzleSize];
		currentPosition = new Vector2[puzzleSize * puzzleSize];
		int number = 1;
		for (int i = 0; i < (puzzleSize * puzzleSize); i++) {

			// A new row starts every puzzleSize tiles: y moves down one row and x goes back to the
			// left edge.
			if (i % puzzleSize == 0) {
				y += 1;
				x = -(puzzleSize / 2f) + 0.5f;
			}

			Transform transform = Instantiate (tilePrefab);
			transform.name = string.Format ("Number_{0}", number);
                
			transform.GetComponent<TileController> ().tileNumber = number;

			if (!useImage) {
				transform.GetComponentInChildren<Text> ().text = number.ToString ();
			} else {
				transform.GetComponentInChildren<Text> ().text = number.ToString ();
				transform.GetComponentInChildren<Text> ().transform.localScale *= 0.75f;
				if (dataController.playerSettings.showhints) {
					transform.GetComponentInChildren<Text> ().enabled = true;
					gamePanelHintButtonIcon.sprite = gameButtonIconGameHintOn;
				} else {
					transform.GetComponentInChildren<Text> ().enabled = false;
					gamePanelHintButtonIcon.sprite = gameButtonIconGameHintOff;
				}
				transform.GetComponentInChildren<Image> ().sprite = slicedPuzzleImage [number - 1];
				transform.GetComponentInChildren<Image> ().color = Color.white;
			}

			transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (TileSize, TileSize);
			transform.GetComponent<BoxCollider2D> ().size = new Vector2 (TileSize, TileSize) * 0.9f;
			transform.SetParent (puzzleGrid);
            // Local y is the negated grid y, so the first row, y -1 for size 3, sits at +TileSize,
            // at the top of the grid.
            transform.localPosition = new Vector3 (x * TileSize, -y * TileSize);
            transform.localScale = new Vector3 (1f, 1f, 1f);
			pieces.Add (transform.gameObject);

			currentPosition [i] = new Vector2 (x, y);
			comparePosition [i] = currentPosition [i];

			// The last number becomes the empty slot that tiles slide into.
			if (number == (puzzleSize * puzzleSize)) {
				transform.gameObject.SetActive (false);
			}

			number++;
			x += 1;
		}

		TileDistance = GetTileDistance ();
	}

	/// <summary>
	/// Measures the spread of tile x positions in world space and divides it by the gaps between
	/// columns. With size 4, tiles at x -3 and 3 give 2.
	/// </summary>
	private float GetTileDistance ()
	{
		// FindObjectsOfType returns only active objects, so the hidden gap tile is not counted;
		// the other rows still cover every column.
		TileController[] totalTiles = FindObjectsOfType<TileController> ();

		float lowestPosition = totalTiles [0].transform.position.x;
		float highestPosition = totalTiles [0].transform.position.x;

		for (int i = 1; i < totalTiles.Length; i++) {
			if (totalTiles [i].transform.position.x < lowestPosition) {
				lowestPosition = totalTiles [i].transform.position.x;
			}
			if (totalTiles [i].transform.position.x > highestPosition) {
				highestPosition = totalTiles [i].transform.position.x;
			}
		}
		return (highestPosition - lowestPosition) / (puzzleSize - 1);
	}

	/// <summary>
	/// Grid width split evenly, for example 680 / 4 = 170.
	/// </summary>
	private float GetTileSize ()
	{
		return puzzleGrid.sizeDelta.x / puzzleSize;
	}

	/// <summary>
	/// Sets size, shuffle count and hint state for the next round; the showhints parameter hides
	/// the field, hence this.showhints.
	/// </summary>
	private void SetDifficulty (int size, int shufflenumber, bool showhints)
	{
		puzzleSize = size;
		shuffleNumber = shufflenumber;
		this.showhints = showhints;
	}

	private void HandleInAppPurchase(Product prod) {
	}

	/// <summary>
	/// Covers the screen while purchases are restored; OnRestoreFinish shows the result dialog, and
	/// CloseFadeDialog removes both.
	/// </summary>
	public void OnRestoreBegin() {
		ShowFadePanel ();
	}

	public void HideFadePanel() {
		fadePanel.gameObject.SetActive (false);
	}

	public void CloseFadeDialog() {
		FadePanelDialog.SetActive (false);
		HideFadePanel ();
	}

	public void OnRestoreFinish() {
		FadePanelDialog.GetComponentInChildren<Text> (true).text = (string)(Localization.LocalizableString)"OnRestoreFinish";
		FadePanelDialog.SetActive (true);
	}

	/// <summary>
	/// Waits one frame before hiding Rem under WorldPanel and showing the sales panel; callers run
	/// it with StartCoroutine.
	/// </summary>
	public IEnumerator StartSalesPanel() {
		yield return null;
		mainmenuPanel.transform.Find ("WorldPanel/Rem").gameObject.SetActive (false);
		SalesPanel.SetActive (true);
	}

	/// <summary>
	/// Swaps the sales panel for the episode purchase modal.
	/// </summary>
	public void SalesPanelPurchase() {
		SalesPanel.SetActive (false);
		mainmenuPanel.transform.Find ("WorldPanel/Rem").gameObject.SetActive (true);
		showBuyEpPanel ();
	}

	public void CloseSalesPanel() {
		SalesPanel.SetActive (false);
		mainmenuPanel.transform.Find ("WorldPanel/Rem").gameObject.SetActive (true);
		SoundManager.instance.ChangeBGM (Title_BGM);
	}
}
