/*
 * Load first adds every manager component to one object, then sets up sound, the camera, generated
 * clips and sprites. It then builds the canvas one section at a time, and finally builds the
 * prefab templates. Each Build method takes the components whose handlers its buttons call, and
 * some read fields that an earlier step set. That makes the order of calls in Load part of its
 * correctness. Small helpers create RectTransform objects carrying a Text, Image or Button, and
 * Blank and Clip make sprites and clips in code.
 */
using System;
using Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The game's scene as code: creates every object of the game and wires it, as the scene file
/// would. Panels that the game shows later start inactive; prefabs are templates under the inactive
/// root "Resources", where Resources.Load finds the character prefabs.
/// </summary>
public static class MainScene
{
    public static void Load()
    {
        // Managers
        GameObject managers = new GameObject("GameManager");
        // Added to an active object, so its Awake runs inside AddComponent and the JP table is
        // loaded at this point.
        managers.AddComponent<LocalizationManager>();
        DataController data = managers.AddComponent<DataController>();
        // The tutorial updates before the game, so it sees the tap on the last tile before the
        // solved board ends the play.
        TutorialController tutorial = managers.AddComponent<TutorialController>();
        GameController game = managers.AddComponent<GameController>();
        // A first launch starts with the tutorial; DataController and TapToStart turn it off once
        // stage 1 of episode 1 is completed.
        tutorial.tutorialEnabled = true;
        MarketingController marketing = managers.AddComponent<MarketingController>();
        WelcomeController welcome = managers.AddComponent<WelcomeController>();
        managers.AddComponent<NotificationController>();
        TouchScreen touch = managers.AddComponent<TouchScreen>();
        CutsceneController cutscenes = managers.AddComponent<CutsceneController>();
        // The debug component is only kept as a reference on GameController.
        game.debugController = managers.AddComponent<DebugController>();

        GameObject sound = new GameObject("SoundManager");
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        // Two child objects, each with its own AudioSource, so effects and music get separate
        // sources.
        soundManager.SFX_Source = Child("SFX", sound.transform).AddComponent<AudioSource>();
        soundManager.BGM_Source = Child("BGM", sound.transform).AddComponent<AudioSource>();

        GameObject cameraObject = new GameObject("Main Camera");
        // The "MainCamera" tag is what Camera.main looks up.
        cameraObject.tag = "MainCamera";
        // A z of -10 puts the camera in front of the z = 0 plane, looking along +z.
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        Camera mainCamera = cameraObject.AddComponent<Camera>();
        mainCamera.orthographic = true;
        // orthographicSize is half the view height, so 960 shows 1920 units, the same as the
        // canvas height set below.
        mainCamera.orthographicSize = 960f;

        // These must run before the panels are built, because the later Build steps copy
        // game.starOn, game.starOff and the hint sprites into other components. Building first
        // would copy nulls.
        SetSounds(game);
        SetSprites(game);

        GameObject canvas = Panel("Canvas", null);
        canvas.AddComponent<Canvas>();
        (canvas.transform as RectTransform).sizeDelta = new Vector2(1080f, 1920f);
        Transform root = canvas.transform;

        // Title
        GameObject splash = Panel("SplashScreen", root);
        game.splashscreenPanel = splash.transform;
        Label("Title", splash.transform, "Tap to start");
        MakeButton("TapToStart", splash.transform, game.TapToStart);
        Button restore = MakeButton("RestoreButton", splash.transform, game.OnRestoreBegin);
        // The Button's click starts game.OnRestoreBegin, and this IAPButton, set to Restore,
        // reports the finish to game.OnRestoreFinish.
        IAPButton restoreStore = restore.gameObject.AddComponent<IAPButton>();
        restoreStore.buttonType = IAPButtonType.Restore;
        restoreStore.onRestoreComplete.AddListener(game.OnRestoreFinish);
        game.restoreButton = restore.gameObject;

        // The call order sets the sibling order under the canvas, and later siblings draw over
        // earlier ones. The modals, gacha, viewer, marketing, tutorial and tap layers therefore
        // lie over the menus and the game panel. BuildMainMenu must also come before
        // BuildGameStart and BuildGame, which read game.mainmenuPanel and
        // tutorial.GamePlayButtons.
        BuildOpening(game, root);
        BuildMainMenu(game, data, soundManager, welcome, tutorial, root);
        BuildGameStart(game, root);
        BuildGame(game, tutorial, root);
        // The story panel is a plain DialogueController panel, built inactive.
        game.storyPanel = BuildDialogue<DialogueController>("StoryPanel", root).transform;
        BuildCutscenes(cutscenes, root);
        BuildModals(game, root);
        BuildGacha(game, root);
        BuildCollectionViewer(game, root);
        BuildMarketing(marketing, root);

        // Tutorial
        GameObject tutorialPanel = Panel("TutorialPanel", root, false);
        tutorial._tutorialPanel = tutorialPanel;
        tutorial._tutorialDialogueController = BuildDialogue<TutorialDialogueController>("TutorialDialogue", tutorialPanel.transform);
        Picture("bg", tutorial._tutorialDialogueController.transform);
        // The tutorial's pointer sprite starts hidden.
        tutorial.indicatorIcon = Picture("Indicator", tutorialPanel.transform, Blank("Indicator")).gameObject;
        tutorial.indicatorIcon.SetActive(false);
        // Both tutorial fields point at the same dialogue component.
        tutorial.dialogueController = tutorial._tutorialDialogueController;

        // ScreenTaps is the last canvas child, so the tap effects drawn into it sit over
        // everything else.
        touch.ScreenTaps = Panel("ScreenTaps", root).transform;

        // The templates come last and go under their own root, outside the canvas.
        BuildPrefabs(game, touch, mainCamera);
    }

    static void BuildOpening(GameController game, Transform root)
    {
        // The opening stays active at load, so Opening3.Start sets Puck's lines before it is shown;
        // its character is set as the inspector would, for the OnEnable at load.
        GameObject panel = Panel("OpeningScenePanel", root);
        // The cast works because Panel gives every object a RectTransform.
        game.openingScenePanel = panel.transform as RectTransform;
        // BuildDialogue returns an inactive panel with its fields already set. The next line
        // activates it, so those fields are in place when its components first run.
        OpeningSceneController opening = BuildDialogue<OpeningSceneController>("OpeningScene", panel.transform);
        opening.gameObject.SetActive(true);
        opening.character = Characters.Puck.ToString();
        opening.gameObject.AddComponent<Opening3>();
        opening.gameObject.AddComponent<Animator>();
        // The opening's picture starts hidden.
        opening._action = Picture("Picture", opening.transform, Blank("Picture")).gameObject;
        opening._action.SetActive(false);
        game.openingScene = opening.gameObject;
    }

    static void BuildMainMenu(GameController game, DataController data, SoundManager soundManager, WelcomeController welcome, TutorialController tutorial, Transform root)
    {
        // The whole main menu starts inactive and is shown later.
        GameObject menu = Panel("MainMenu", root, false);
        game.mainmenuPanel = menu.transform;

        GameObject backgrounds = Panel("MenuBackgrounds", menu.transform);
        // Four backgrounds: index i holds Background(i+1).
        game.MenuBackgrounds = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            game.MenuBackgrounds[i] = Picture("Background" + (i + 1), backgrounds.transform).gameObject;
        }

        GameObject titleBar = Panel("TitleBar", menu.transform);
        game.titleText = Label("TitleText", titleBar.transform).gameObject;

        GameObject nav = Panel("MainNav", menu.transform);
        Button worldsNav = MakeButton("GameBtn", nav.transform, game.MainMenuNavWorldBtn);
        Button collectionNav = MakeButton("CollectionBtn", nav.transform, game.MainMenuNavCollectionBtn);
        Button gachaNav = MakeButton("GachaBtn", nav.transform, game.MainMenuNavGachaBtn);
        Button optionsNav = MakeButton("OptionsBtn", nav.transform, game.MainMenuNavOptionsBtn);
        // The nav order is worlds, collection, gacha, options, and both tutorial arrays below use
        // the same order.
        game.navButtons = new GameObject[] { worldsNav.gameObject, collectionNav.gameObject, gachaNav.gameObject, optionsNav.gameObject };

        // Episodes and levels
        GameObject worldPanel = Panel("WorldPanel", menu.transform);
        game.worldPanel = worldPanel.transform;
        GameObject rem = Character("Rem", worldPanel.transform);
        GameObject ram = Character("Ram", worldPanel.transform);
        // Rem starts shown and Ram hidden. Both stay reachable through tutorial.characters.
        ram.SetActive(false);

        GameObject tabs = Panel("Tabs", worldPanel.transform);
        Button episodesTab = Tab("EpisodeButton", tabs.transform, "エピソード", game.MainMenuNavWorldBtn);
        Button westTab = Tab("WestButton", tabs.transform, "スペシャル", game.MainMenuShowGachaLevels);
        // Each tab runs its menu action first and then PlayTabSound, since listeners are called in
        // the order they were added.
        episodesTab.onClick.AddListener(game.PlayTabSound);
        westTab.onClick.AddListener(game.PlayTabSound);
        // The order is the episode tab, then the special tab.
        game.worldButtons = new GameObject[] { episodesTab.gameObject, westTab.gameObject };

        // The out argument stores the view's Content in game.worldParentPanel, while the view
        // itself becomes worldRootPanel.
        game.worldCollectionView = ScrollView("WorldCollectionView", worldPanel.transform, out game.worldParentPanel);
        game.worldRootPanel = game.worldCollectionView.transform;
        // The special list and the level list start hidden, so only the episode list shows at
        // first.
        game.gotchaCollectionView = ScrollView("GachaCollectionView", worldPanel.transform, out game.gotchaParentPanel);
        game.gotchaCollectionView.SetActive(false);
        GameObject levels = ScrollView("LevelPanel", worldPanel.transform, out game.levelParentPanel);
        levels.SetActive(false);
        game.levelPanel = levels.transform;
        // levelPanel and levelRootPanel are the same transform.
        game.levelRootPanel = levels.transform;

        // Collection
        GameObject collection = ScrollView("CollectionPanel", menu.transform, out game.collectionParentPanel);
        collection.SetActive(false);
        game.collectionPanel = collection.transform;

        // Gacha menu
        GameObject gacha = Panel("GachaPanel", menu.transform, false);
        game.gachaPanel = gacha.transform;
        GameObject emilia = Character("Emilia", gacha.transform);
        MakeButton("ListButton", gacha.transform, game.ShowGachaList);
        Button purchase = MakeButton("GachaPurchaseButton", gacha.transform);
        Label("Text", Panel("Price", purchase.transform).transform);
        purchase.gameObject.AddComponent<IAPButton>();
        GotchaPurchaseBtn purchaseBtn = purchase.gameObject.AddComponent<GotchaPurchaseBtn>();
        purchase.onClick.AddListener(purchaseBtn.HandleClick);
        // GetComponent returns the IAPButton added above. Ignore drops the Product, and the
        // failure reason, so the handlers without parameters can listen to the store events.
        IAPButton store = purchase.GetComponent<IAPButton>();
        store.onPurchaseComplete.AddListener(Ignore<Product>(purchaseBtn.HandlePurchase));
        store.onPurchaseFailed.AddListener(Ignore<Product, PurchaseFailureReason>(purchaseBtn.HandleFail));
        // The free draw lies over the purchase button while a spin is left.
        purchaseBtn.freeSpinBtn = MakeButton("FreeSpinButton", purchase.transform, purchaseBtn.FreeSpin).gameObject;
        // The out argument gives the carousel's Content to game._gachaParnetPreviewPanel, where
        // the pages are placed.
        GameObject carousel = ScrollView("Carousel", gacha.transform, out game._gachaParnetPreviewPanel);
        (carousel.transform as RectTransform).sizeDelta = new Vector2(600f, 600f);
        carousel.AddComponent<ScrollSnapRect>();
        // Vertical scrolling is turned off, so the 600 by 600 carousel only moves sideways, with
        // ScrollSnapRect on the same object.
        carousel.GetComponent<ScrollRect>().vertical = false;
        game.gachaScrollRect = carousel;

        // Options
        GameObject options = Panel("OptionsPanel", menu.transform, false);
        game.menuPanel = options.transform;
        // OptionButton sits on the options panel itself, and the option buttons below call its
        // handlers.
        OptionButton option = options.AddComponent<OptionButton>();
        option.url = "http://tiles.example/";
        // The ScrollView, Viewport and Content objects here are plain panels without a ScrollRect;
        // the four option buttons go into Content.
        Transform content = Panel("Content", Panel("Viewport", Panel("ScrollView", options.transform).transform).transform).transform;
        MakeButton("SettingsButton", content, option.HandleClickOpen, "設定");
        MakeButton("HowToPlayButton", content, game.OpenHintsPage, "遊び方");
        MakeButton("WebButton", content, option.OpenURLButton, "公式サイト");
        MakeButton("TitleButton", content, game.MainMenuOptionsStartScreenBtn, "タイトルへ");
        option.windowfadePanel = Fade("SettingsFade", options.transform);
        // The settings window starts inactive and carries an Animation.
        GameObject settings = Panel("SettingsPanel", options.transform, false);
        settings.AddComponent<Animation>();
        option.settingsPanel = settings;
        Button bgm = MakeButton("BGMButton", settings.transform, option.ToggleSetBGM, "BGM");
        // The check mark is tagged, so it can be found by tag. The tag strings are used exactly as
        // written.
        Picture("CheckMark", bgm.transform, Blank("CheckMark")).gameObject.tag = "BMGCheckMarkIcon";
        Button se = MakeButton("SEButton", settings.transform, option.ToggleSetSEGame, "SE");
        Picture("CheckMark", se.transform, Blank("CheckMark")).gameObject.tag = "SFXCheckMarkIcon";
        MakeButton("LanguageButton", settings.transform, option.ToggleLanguage, "JP/EN");
        // Clearing data calls the DataController built in Load.
        MakeButton("ClearDataButton", settings.transform, data.ClearPlayerData, "データ消去");
        MakeButton("CloseButton", settings.transform, option.HandleClickClose);
        // The sound manager gets one BGM toggle and one SE toggle.
        soundManager.BGMButtons = new GameObject[] { bgm.gameObject };
        soundManager.SFXButtons = new GameObject[] { se.gameObject };

        // Two entries: index 0 holds Rem and index 1 holds Emilia. Only Emilia's evening clips are
        // set, to an empty array.
        welcome.charData = new Character[] { new Character(), new Character() };
        welcome.charData[0].charObject = rem;
        welcome.charData[1].charObject = emilia;
        welcome.charData[1].goodEveningClips = new AudioClip[0];

        // The order is Rem, Ram, Emilia.
        tutorial.characters = new GameObject[] { rem, ram, emilia };
        // GamePlayButtons holds the four nav buttons and both tabs, and BuildGame appends three
        // more later. gachaSpinButtons holds only the nav buttons.
        tutorial.GamePlayButtons = new Button[] { worldsNav, collectionNav, gachaNav, optionsNav, episodesTab, westTab };
        tutorial.gachaSpinButtons = new Button[] { worldsNav, collectionNav, gachaNav, optionsNav };
    }

    static void BuildGameStart(GameController game, Transform root)
    {
        // The panel starts inactive, and its GameStartButton holds references to the panel and to
        // the main menu built before it.
        GameObject panel = Panel("GameStartPanel", root, false);
        game.gameStartPanel = panel.transform;
        GameStartButton start = panel.AddComponent<GameStartButton>();
        start.gameStartPanel = panel.transform;
        start.mainmenuPanel = game.mainmenuPanel;
        start.windowfadePanel = Fade("WindowFade", panel.transform);
        // The same fade object is known to both GameStartButton and GameController.
        game.gameStartWindowfadePanel = start.windowfadePanel.transform;

        // The modal starts inactive, apart from its parent panel, and carries an Animation.
        GameObject modal = Panel("GameStartModal", panel.transform, false);
        modal.AddComponent<Animation>();
        game.gameStartModal = modal.transform;
        start.gameStartModal = modal.transform;

        game.textGameStartPanelEpisodeName = Label("EpisodeName", modal.transform);
        game.textGameStartPanelLevelName = Label("LevelName", modal.transform);
        // Each chained assignment gives one Image to both components.
        start.StarOne = game.gameStartPanelStarOne = Picture("Star1", modal.transform);
        start.StarTwo = game.gameStartPanelStarTwo = Picture("Star2", modal.transform);
        start.StarThree = game.gameStartPanelStarThree = Picture("Star3", modal.transform);
        // These copy sprites that SetSprites has already assigned.
        start.StarOn = game.starOn;
        start.StarOff = game.starOff;
        start.timeText = game.textGameStartPanelRecordTime = Label("RecordTime", modal.transform);
        start.movesText = game.textGameStartPanelRecordMoves = Label("RecordMoves", modal.transform);
        start.hintImage = game.iconGameStartPanelHints = Picture("HintsIcon", modal.transform);
        start.hintsOn = game.btnHintIconOffSprite;
        start.hintsOff = game.btnHintIconOnSprite;

        Button hints = MakeButton("HintToggle", modal.transform, start.ToggleHints);
        start.hintCheckMarkIcon = Picture("CheckMark", hints.transform);
        start.hintCheckMarkText = Label("Label", hints.transform, "ヒント");
        // Sprites for the hint check mark's two states.
        start.hintCheckMarkSpriteOn = Blank("CheckMark_on");
        start.hintCheckMarkSpriteOff = Blank("CheckMark_off");

        start.difficultyPanel = Panel("DifficultyPanel", modal.transform);
        // Each lambda captures start and passes its own fixed value to ToggleDifficulty.
        start.easyButton = DifficultyButton("EasyButton", start.difficultyPanel.transform, "Easy", () => start.ToggleDifficulty(3));
        start.normalButton = DifficultyButton("NormalButton", start.difficultyPanel.transform, "Normal", () => start.ToggleDifficulty(4));
        // An opaque grey, with 90 in each colour channel.
        start.disabledColor = new Color32(90, 90, 90, 255);
        // A null handler means MakeButton adds no listener. The start button is only handed to
        // GameStartButton.
        start.startButton = MakeButton("StartBtn", modal.transform, null, "スタート");
        MakeButton("CloseButton", modal.transform, start.HandleClickClose);
    }

    static void BuildGame(GameController game, TutorialController tutorial, Transform root)
    {
        // The game panel starts inactive, with labels grouped under their background panels.
        GameObject panel = Panel("GamePanel", root, false);
        Transform gamePanel = panel.transform;
        game.gamePanel = gamePanel;

        game.textCurrentGamePanelTitle = Label("Title", gamePanel);
        Transform moves = Panel("moves_bg", gamePanel).transform;
        game.textCurrentGamePanelCurrentMoves = Label("Moves", moves);
        game.textCurrentGamePanelRecordMoves = Label("RecordMoves", moves);
        Transform time = Panel("time_bg", gamePanel).transform;
        game.textCurrentGamePanelCurrentTime = Label("Time", time);
        Transform best = Panel("best_bg", gamePanel).transform;
        game.textCurrentGamePanelRecordTime = Label("RecordTime", best);
        game.gamePanelRecordHintsIcon = Picture("RecordHints", best);
        Picture("PreviewFrame", gamePanel);
        game.previewImage = Picture("PreviewImage", gamePanel).gameObject;

        Transform body = Panel("Body", gamePanel).transform;
        Picture("Frame", body);
        // The tile grid is 680 by 680 and sits inside Body with its frame.
        game.puzzleGrid = Panel("PuzzleGrid", body).transform as RectTransform;
        game.puzzleGrid.sizeDelta = new Vector2(680f, 680f);
        // The viewer button opens ImageViewerButton on click and starts hidden.
        Button viewer = MakeButton("ImageViewerButton", body);
        ImageViewerButton imageViewer = viewer.gameObject.AddComponent<ImageViewerButton>();
        viewer.onClick.AddListener(imageViewer.HandleOpenClick);
        viewer.gameObject.SetActive(false);

        Button hint = MakeButton("HintButton", gamePanel, game.EnableHintsBtn);
        game.gamePanelHintButtonIcon = Picture("Icon", hint.transform);
        Button help = MakeButton("HelpButton", gamePanel, game.OpenHintsPage);
        Button next = MakeButton("NextButton", gamePanel, game.ShowGameResults);
        // The next button starts hidden.
        next.gameObject.SetActive(false);

        // The clear animation is an inactive panel holding stage_clear and a ParticleSystem.
        // ImageGetAnimation is an empty inactive panel.
        GameObject clear = Panel("GameClearAnimation", gamePanel, false);
        Panel("stage_clear", clear.transform);
        Panel("Firework_02", clear.transform).AddComponent<ParticleSystem>();
        Panel("ImageGetAnimation", gamePanel, false);

        // Pause
        GameObject pausePanel = Panel("PausePanel", gamePanel, false);
        pausePanel.AddComponent<Animator>();
        game.gamePausePanel = pausePanel;
        Button pauseButton = MakeButton("PauseButton", gamePanel);
        pauseButton.gameObject.AddComponent<Animator>();
        PauseButton pause = pauseButton.gameObject.AddComponent<PauseButton>();
        // The pause button calls PauseButton.PauseGame, and that component holds the pause panel.
        pauseButton.onClick.AddListener(pause.PauseGame);
        // Off during the tutorial's puzzle, as the menu's buttons are.
        tutorial.GamePlayButtons = new System.Collections.Generic.List<Button>(tutorial.GamePlayButtons) { pauseButton, hint, help }.ToArray();
        pause.pausePanel = pausePanel;
        MakeButton("ContinueButton", pausePanel.transform, pause.ContinueGame, "つづける");
        MakeButton("RestartButton", pausePanel.transform, game.restartGame, "やり直す");
        MakeButton("QuitButton", pausePanel.transform, game.quitGame, "やめる");
        // The icon Image inside each toggle button is the object kept for showing the toggle's
        // state.
        pause.BGMToggleIcon = Picture("Icon", MakeButton("BGMToggle", pausePanel.transform, pause.ToggleSetBGMGame, "BGM").transform).gameObject;
        pause.SEToggleIcon = Picture("Icon", MakeButton("SEToggle", pausePanel.transform, pause.ToggleSetSEGame, "SE").transform).gameObject;

        // Game over
        GameObject gameOver = Panel("GameOverPanel", gamePanel, false);
        Transform gameOverModal = Panel("GameResultsModal", gameOver.transform).transform;
        Label("level_text", Panel("title_bg", gameOverModal).transform);
        Label("episode_text", Panel("episode_bg", gameOverModal).transform);
        MakeButton("BackButton", gameOverModal, game.closeGamePanel, "ステージ選択へ");
        MakeButton("EpisodesButton", gameOverModal, game.CloseGameoverMenu, "エピソード選択へ");

        // Results
        GameObject results = Panel("ResultsPanel", gamePanel, false);
        // The results panel holds a GameResultsButton, which knows the main menu, the game panel
        // and the results panel.
        game.gameResultsPanel = results.transform;
        GameResultsButton resultsButton = results.AddComponent<GameResultsButton>();
        resultsButton.gameResultsPanel = results.transform;
        resultsButton.mainmenuPanel = game.mainmenuPanel;
        resultsButton.gamePanel = gamePanel;
        resultsButton.windowfadePanel = Fade("WindowFade", results.transform);
        game.gameResultsWindowfadePanel = resultsButton.windowfadePanel.transform;
        GameObject modal = Panel("GameResultsModal", results.transform);
        modal.AddComponent<Animation>();
        game.gameResultsModal = modal.transform;
        resultsButton.gameResultsModal = modal.transform;

        // starFxController sits on Star_Anim inside stars and gets three inactive stars, all using
        // the starOn sprite.
        starFxController stars = Panel("Star_Anim", Panel("stars", modal.transform).transform).AddComponent<starFxController>();
        stars.stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            stars.stars[i] = Picture("Star" + (i + 1), stars.transform, game.starOn).gameObject;
            stars.stars[i].SetActive(false);
        }
        game.textGameResultsPanelEpisodeName = Label("EpisodeName", modal.transform);
        game.textGameResultsPanelLevelName = Label("LevelName", modal.transform);
        game.textGameResultsPanelPuzzleSize = Label("PuzzleSize", modal.transform);
        game.textGameResultsPanelCurrentTime = Label("Time", modal.transform);
        game.textGameResultsPanelCurrentMoves = Label("Moves", modal.transform);
        game.iconCurrentGameResultsHints = Picture("HintsIcon", modal.transform);
        game.textGameResultsPanelRecordTime = Label("RecordTime", modal.transform);
        game.textGameResultsPanelRecordMoves = Label("RecordMoves", modal.transform);
        game.gameResultsPanelBestHintsIcon = Picture("BestHintsIcon", modal.transform);
        // The game keeps the new-record label as a GameObject.
        game.iconGameResultsNewBestScore = Label("NewBest", modal.transform, "NEW RECORD").gameObject;
        MakeButton("NextBtn", modal.transform, resultsButton.HandleClickClose, "つぎへ");
        MakeButton("ReplayBtn", modal.transform, resultsButton.HandleClickReplay, "もう一度");
        // The share button passes an empty string to ShareToTW.
        MakeButton("ShareBtn", modal.transform, () => resultsButton.ShareToTW(string.Empty), "ツイート");
    }

    static void BuildCutscenes(CutsceneController cutscenes, Transform root)
    {
        // The cutscene is filmed sideways: the rotated panel takes the canvas turned by 90 degrees.
        Transform rotated = Panel("CutscenePanel", root).transform;
        // The rotated panel also carries AutoScaleRotate.
        rotated.gameObject.AddComponent<AutoScaleRotate>();
        rotated.rotation = Quaternion.Euler(0f, 0f, 90f);
        // CutsceneController picks cutscenes[world - 1], so worlds 1 to 3 use entries 0 to 2.
        cutscenes.cutscenes = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject cutscene = Panel("Cutscene" + (i + 1), rotated, false);
            OpeningTextDelay lines = cutscene.AddComponent<OpeningTextDelay>();
            // Each cutscene has two lines, and the first one holds the episode number i+1. The
            // lines go to the StoryText label with _letterPause set to 0.05.
            lines._storyText = new string[] { "エピソード" + (i + 1) + " 完", "記憶の絵画がひとつ戻った" };
            lines._letterPause = 0.05f;
            lines._storyTextPanel = Label("StoryText", cutscene.transform);
            cutscenes.cutscenes[i] = cutscene;
        }
    }

    static void BuildModals(GameController game, Transform root)
    {
        // The buy panel starts inactive and holds a fade plus an animated modal.
        game.BuyEpPanel = Panel("BuyEpPanel", root, false);
        Fade("WindowFade", game.BuyEpPanel.transform);
        GameObject buyModal = Panel("BuyEpModal", game.BuyEpPanel.transform);
        buyModal.AddComponent<Animation>();
        Label("Message", buyModal.transform, "全エピソードを解放");
        Button buy = MakeButton("BuyButton", buyModal.transform, game.HandlePurchaseClick);
        IAPButton bundle = buy.gameObject.AddComponent<IAPButton>();
        // The IAPButton buys the "bundle" product. Ignore drops the event arguments for the two
        // parameterless handlers.
        bundle.productId = "bundle";
        bundle.onPurchaseComplete.AddListener(Ignore<Product>(game.CompletePurchase));
        bundle.onPurchaseFailed.AddListener(Ignore<Product, PurchaseFailureReason>(game.HandlePurchaseFail));
        MakeButton("CloseButton", buyModal.transform, game.hideBuyEpPanel);

        // The locked panel has the same layout and only a close button.
        game.LockedEpPanel = Panel("LockedEpPanel", root, false);
        Fade("WindowFade", game.LockedEpPanel.transform);
        GameObject lockedModal = Panel("LockedEpModal", game.LockedEpPanel.transform);
        lockedModal.AddComponent<Animation>();
        Label("Message", lockedModal.transform, "前のステージをクリアしてください");
        MakeButton("CloseButton", lockedModal.transform, game.hideLockedEpPanel);

        // The sales panel has no fade and no Animation.
        game.SalesPanel = Panel("SalesPanel", root, false);
        Label("Message", game.SalesPanel.transform, "セール中");
        MakeButton("PurchaseButton", game.SalesPanel.transform, game.SalesPanelPurchase);
        MakeButton("CloseButton", game.SalesPanel.transform, game.CloseSalesPanel);

        // FadePanel is a full Image built hidden. FadePanelDialog is a separate inactive panel
        // with its own close button.
        game.fadePanel = Picture("FadePanel", root, Blank("FadePanel")).transform;
        game.fadePanel.gameObject.SetActive(false);
        game.FadePanelDialog = Panel("FadePanelDialog", root, false);
        Label("Message", game.FadePanelDialog.transform);
        MakeButton("CloseButton", game.FadePanelDialog.transform, game.CloseFadeDialog);
    }

    static void BuildGacha(GameController game, Transform root)
    {
        // The list panel and its modal both start inactive, so showing the panel does not show the
        // modal by itself.
        GameObject list = Panel("GachaListPanel", root, false);
        game.gachaListPanel = list.transform;
        Fade("WindowFade", list.transform);
        GameObject listModal = Panel("GachaListModal", list.transform, false);
        listModal.AddComponent<Animation>();
        // List entries are placed into Content.
        game._gachaListParnetPanel = Panel("Content", listModal.transform).transform;
        MakeButton("CloseButton", listModal.transform, game.HideGachaList);

        // Within the animation, Portal, Flash and Frame start inactive. The drawn picture uses a
        // SpriteRenderer rather than a UI Image.
        GameObject animation = Panel("GachaAnimation", root, false);
        game.gachaAnimation = animation.transform;
        Fade("WindowFade", animation.transform);
        Panel("Portal", animation.transform, false);
        Panel("Flash", animation.transform, false);
        GameObject frame = Panel("Frame", animation.transform, false);
        frame.AddComponent<Animation>();
        Panel("Image", frame.transform).AddComponent<SpriteRenderer>();
        // The skip and next buttons start hidden.
        MakeButton("SkipButton", animation.transform, game.SkipGachaAnimation).gameObject.SetActive(false);
        MakeButton("NextButton", animation.transform, game.EndGachaAnimation).gameObject.SetActive(false);
        GameObject stars = Panel("stars", animation.transform, false);
        // Five stars, the same count as GachaListButton shows.
        game.GachaStars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            game.GachaStars[i] = Picture("GachaStar" + (i + 1), stars.transform, game.starOn).gameObject;
        }
        // The message label starts hidden.
        Label("msg", animation.transform, "絵画を手に入れた！").gameObject.SetActive(false);
    }

    static void BuildCollectionViewer(GameController game, Transform root)
    {
        // The viewer starts inactive and holds CollectionMenuPanel and SwipeInput.
        GameObject viewer = Panel("CollectionViewer", root, false);
        game.collectionShowPanel = viewer;
        CollectionMenuPanel collectionMenu = viewer.AddComponent<CollectionMenuPanel>();
        viewer.AddComponent<SwipeInput>();
        collectionMenu.collectionImage = Picture("Image", viewer.transform);
        collectionMenu.descriptionText = Label("Description", viewer.transform);
        MakeButton("Close", viewer.transform, collectionMenu.HandleClickClose);

        GameObject cameraObject = Panel("CollectionCamera", viewer.transform);
        Camera collectionCamera = cameraObject.AddComponent<Camera>();
        collectionCamera.orthographic = true;
        // A size of 5 shows 10 units of height, half the width of the 20 by 20 collider box.
        collectionCamera.orthographicSize = 5f;
        BoxCollider2D canvasBox = Panel("CanvasBox", viewer.transform).AddComponent<BoxCollider2D>();
        canvasBox.size = new Vector2(20f, 20f);
        // PinchZoom gets the camera, the shown image, the box and the viewer, with pinching on.
        PinchZoom zoom = cameraObject.AddComponent<PinchZoom>();
        zoom.collectionCamera = collectionCamera;
        zoom.collectionImage = collectionMenu.collectionImage.gameObject;
        zoom.spriteImage = collectionMenu.collectionImage;
        zoom.canvasBox = canvasBox;
        zoom.collectionCanvas = viewer;
        zoom.enabledPinch = true;
    }

    static void BuildMarketing(MarketingController marketing, Transform root)
    {
        // The marketing root is built active, and all its dialogs start inactive.
        GameObject panel = Panel("Marketing", root);
        marketing.WindowFadePanel = Fade("WindowFade", panel.transform);
        marketing.Ads_Dialog = Panel("Ads_Dialog", panel.transform, false);
        marketing.Ads_Dialog.AddComponent<Animation>();
        // Each row holds an object name and its message text.
        string[,] dialogs = {
            { "Dialog1", "ステージ1クリアおめでとう！" },
            { "Dialog2", "無料ガチャが引けるようになりました" },
            { "Dialog3", "ガチャで絵画を手に入れよう" },
            { "Dialog5", "スペシャルで手に入れた絵画をプレイしよう" },
            { "NoMoreGachaDialog", "すべての絵画を手に入れました" }
        };
        marketing.Dialogs = new System.Collections.Generic.List<GameObject>();
        // GetLength(0) counts the rows, five here. Each dialog gets an action button and a close
        // button, and is added to Dialogs in table order.
        for (int i = 0; i < dialogs.GetLength(0); i++)
        {
            GameObject dialog = Panel(dialogs[i, 0], marketing.Ads_Dialog.transform, false);
            Label("Message", dialog.transform, dialogs[i, 1]);
            MakeButton("ActionButton", dialog.transform, marketing.PerformAction);
            MakeButton("CloseButton", dialog.transform, marketing.CloseWindow);
            marketing.Dialogs.Add(dialog);
        }
        GameObject sprites = Panel("CharacterSprites", panel.transform);
        marketing.CharacterSprites = new System.Collections.Generic.List<GameObject>();
        // The sprites are added in the order Emilia, Ram, Rem, each inactive.
        foreach (string name in new[] { "Emilia", "Ram", "Rem" })
        {
            GameObject sprite = Picture(name, sprites.transform, Blank(name)).gameObject;
            sprite.SetActive(false);
            marketing.CharacterSprites.Add(sprite);
        }
    }

    /// <summary>
    /// Builds an inactive panel whose Image and Button make the whole panel click to HandleClick.
    /// It returns the component with its character parent, text, name and next icon set. Because
    /// the object is inactive, Awake on the component waits until the panel is first activated,
    /// after these fields are set.
    /// </summary>
    static T BuildDialogue<T>(string name, Transform parent) where T : DialogueController
    {
        GameObject panel = Panel(name, parent, false);
        T dialogue = panel.AddComponent<T>();
        panel.AddComponent<Image>();
        panel.AddComponent<Button>().onClick.AddListener(dialogue.HandleClick);
        dialogue.characterParent = Panel("CharacterParent", panel.transform).transform;
        dialogue.textComp = Label("Text", panel.transform);
        dialogue.textName = Label("Name", panel.transform);
        dialogue.nextIcon = Picture("NextIcon", panel.transform).gameObject;
        return dialogue;
    }

    static void BuildPrefabs(GameController game, TouchScreen touch, Camera mainCamera)
    {
        GameObject resources = new GameObject("Resources");
        // Templates under an inactive root do not run Awake, Start or Update, and they do not
        // draw.
        resources.SetActive(false);

        // The path Sprites/Prefabs/Characters/<name> under "Resources" holds one object with an
        // Animator for each Characters member.
        Transform characters = Panel("Characters", Panel("Prefabs", Panel("Sprites", resources.transform).transform).transform).transform;
        foreach (string name in Enum.GetNames(typeof(Characters)))
        {
            Panel(name, characters).AddComponent<Animator>();
        }

        Transform prefabs = Panel("Prefabs", resources.transform).transform;

        // Episode button
        Button world = MakeButton("WorldButton", prefabs);
        WorldButton worldButton = world.gameObject.AddComponent<WorldButton>();
        world.onClick.AddListener(worldButton.HandleClick);
        Transform worldContent = Panel("content", world.transform).transform;
        worldButton.worldText = Label("Name", worldContent);
        // The lock button sits inside content and calls HandleLockClick.
        Button worldLock = MakeButton("LockPanelPurchaseButton", worldContent, worldButton.HandleLockClick);
        worldLock.gameObject.AddComponent<Animator>();
        Picture("LockIcon", worldLock.transform, Blank("Lock"));
        worldButton.lockPanelPurchaseButton = worldLock.gameObject;
        game.prefabWorldButton = world.gameObject;

        // Stage button
        Button level = MakeButton("LevelButton", prefabs);
        LevelButton levelButton = level.gameObject.AddComponent<LevelButton>();
        level.onClick.AddListener(levelButton.HandleClick);
        // The out arguments write straight into the LevelButton fields.
        SetupStageButton(level.transform, game, out levelButton.levelText, out levelButton.levelImage, out levelButton.StarOne, out levelButton.StarTwo, out levelButton.StarThree, out levelButton.EpClear, out levelButton.EpComplete, out levelButton.EpNew, out levelButton.contentPanel);
        levelButton.starOn = game.starOn;
        levelButton.starOff = game.starOff;
        // For stages, the lock is a button that calls HandleLockedClick.
        levelButton.LockIcon = MakeButton("LockPanelButton", levelButton.contentPanel.transform, levelButton.HandleLockedClick).gameObject;
        game.prefabLevelButton = level.gameObject;

        // Special stage button
        Button gacha = MakeButton("GachaButton", prefabs);
        GotchaButton gachaButton = gacha.gameObject.AddComponent<GotchaButton>();
        gacha.onClick.AddListener(gachaButton.HandleClick);
        SetupStageButton(gacha.transform, game, out gachaButton.levelText, out gachaButton.levelImage, out gachaButton.StarOne, out gachaButton.StarTwo, out gachaButton.StarThree, out gachaButton.EpClear, out gachaButton.EpComplete, out gachaButton.EpNew, out gachaButton.contentPanel);
        gachaButton.starOn = game.starOn;
        gachaButton.starOff = game.starOff;
        // For special stages, the lock is only a picture, with no click handler.
        gachaButton.LockIcon = Picture("LockIcon", gachaButton.contentPanel.transform, Blank("Lock")).gameObject;
        game.gotchaButtonprefab = gacha.gameObject;

        // Collection button
        Button collection = MakeButton("CollectionButton", prefabs);
        CollectionButton collectionButton = collection.gameObject.AddComponent<CollectionButton>();
        // CollectionButton.Setup reaches this ImageViewerButton through GetComponent, so both must
        // sit on the same object.
        ImageViewerButton imageViewer = collection.gameObject.AddComponent<ImageViewerButton>();
        collection.onClick.AddListener(imageViewer.HandleOpenClick);
        GameObject view = Panel("view", collection.transform);
        // ViewPortRenderer gets the main camera and the button's rect.
        ViewPortRenderer viewPort = view.AddComponent<ViewPortRenderer>();
        viewPort.cameraToTest = mainCamera;
        viewPort.buttonRect = collection.transform as RectTransform;
        (collection.transform as RectTransform).sizeDelta = new Vector2(200f, 200f);
        collectionButton.thumbnail = Picture("Thumbnail", view.transform);
        collectionButton.numberText = Label("Number", collection.transform);
        collectionButton.LockIcon = Picture("LockIcon", collection.transform, Blank("Lock")).gameObject;
        game.prefabcollectionBtn = collection.gameObject;

        // Gacha list entry and carousel page
        GameObject listEntry = Panel("GachaListButton", prefabs);
        GachaListButton listButton = listEntry.AddComponent<GachaListButton>();
        listButton.nameText = Label("Name", listEntry.transform);
        // Five stars using the starOn sprite; GachaListButton shows the first level.weighted of
        // them.
        listButton.stars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            listButton.stars[i] = Picture("Star" + (i + 1), listEntry.transform, game.starOn).gameObject;
        }
        game._gachaListButtonPrefab = listEntry;

        GameObject page = Panel("GachaPreviewButton", prefabs);
        GachaPreviewButton preview = page.AddComponent<GachaPreviewButton>();
        preview.previewImage = Picture("Image", page.transform);
        game._gachaButton = page;

        // Tile
        GameObject tile = Panel("Tile", prefabs);
        // A tile is an Image with a BoxCollider2D and a TileController, plus a Text and a border.
        tile.AddComponent<Image>();
        tile.AddComponent<BoxCollider2D>();
        tile.AddComponent<TileController>();
        Label("Text", tile.transform);
        Picture("border", tile.transform);
        game.tilePrefab = tile.transform as RectTransform;

        // The tap effect template is given to TouchScreen.
        touch.effect = Picture("TapEffect", prefabs, Blank("TapEffect")).gameObject;
    }

    /// <summary>
    /// Shared layout for stage and special stage buttons. An Image named content holds the name,
    /// image, three stars and the CLEAR, COMPLETE and NEW labels. Each of these is returned through
    /// an out argument.
    /// </summary>
    static void SetupStageButton(Transform button, GameController game, out Text levelText, out GameObject levelImage, out GameObject starOne, out GameObject starTwo, out GameObject starThree, out GameObject clear, out GameObject complete, out GameObject isNew, out Image content)
    {
        content = Picture("content", button);
        levelText = Label("Name", content.transform);
        levelImage = Picture("Image", content.transform).gameObject;
        starOne = Picture("Star1", content.transform).gameObject;
        starTwo = Picture("Star2", content.transform).gameObject;
        starThree = Picture("Star3", content.transform).gameObject;
        clear = Label("EpClear", content.transform, "CLEAR").gameObject;
        complete = Label("EpComplete", content.transform, "COMPLETE").gameObject;
        isNew = Label("EpNew", content.transform, "NEW").gameObject;
    }

    /// <summary>
    /// Short effects use Clip's default of 0.5 seconds, while music tracks get 30 or 60 seconds.
    /// Sounds the game picks from a list are arrays, five for stage clear and one each for the
    /// others.
    /// </summary>
    static void SetSounds(GameController game)
    {
        game.typeSound1 = Clip("TypeSound1");
        game.typeSound2 = Clip("TypeSound2");
        game.Start_Sound = Clip("Start_Sound");
        game.Tab_Sound = Clip("Tab_Sound");
        game.StartMenu_Sound = Clip("StartMenu_Sound");
        game.Episode_Sound = Clip("Episode_Sound");
        game.Level_Sound = Clip("Level_Sound");
        game.Click_Sound = Clip("Click_Sound");
        game.Tile_Sound = Clip("Tile_Sound");
        game.Fireworks_Sound = Clip("Fireworks_Sound");
        game.Window_Sound = Clip("Window_Sound");
        game.Star_Sound = new AudioClip[] { Clip("Star_Sound") };
        game.Gachabg1_Sound = Clip("Gachabg1_Sound");
        game.Gachabg2_Sound = Clip("Gachabg2_Sound");
        game.Gachabg3_Sound = Clip("Gachabg3_Sound");
        game.Gachabg4_Sound = Clip("Gachabg4_Sound");
        game.StageClear_Sound = new AudioClip[5];
        for (int i = 0; i < 5; i++)
        {
            game.StageClear_Sound[i] = Clip("StageClear_Sound" + (i + 1));
        }
        game.StageStart_Sound = new AudioClip[] { Clip("StageStart_Sound") };
        game.GameOver_Sound = new AudioClip[] { Clip("GameOver_Sound") };
        game.Puzzle_BGM = new AudioClip[] { Clip("Rezero_Puzzle02", 60f), Clip("Rezero_Puzzle03", 60f) };
        game.onFireStageClearSound = Clip("OnFireStageClear_Sound");
        game.Title_BGM = Clip("Bgm_Rezero_Title_Demo", 60f);
        game.GameOver_BGM = Clip("GameOver_BGM", 30f);
        game.Gacha_BGM = Clip("Gacha_BGM", 30f);
        game.StageClearBGM = Clip("BGMClear", 30f);
        game.StageClearJingle = Clip("StageClearJingle");
    }

    /// <summary>
    /// Every sprite here is a Blank carrying the given name.
    /// </summary>
    static void SetSprites(GameController game)
    {
        game.starOn = Blank("Star_01_on");
        game.starOff = Blank("Star_01_off");
        game.navMenuOn = Blank("NavMenu_on");
        game.navMenuOff = Blank("NavMenu_off");
        game.btnTabOn = Blank("Tab_on");
        game.btnTabOff = Blank("Tab_off");
        game.btnHintIconOnSprite = Blank("HintIcon_on");
        game.btnHintIconOffSprite = Blank("HintIcon_off");
        game.gamePanelIconGameHintOn = Blank("GameHint_on");
        game.gamePanelIconGameHintOff = Blank("GameHint_off");
        game.gameButtonIconGameHintOn = Blank("HintButton_on");
        game.gameButtonIconGameHintOff = Blank("HintButton_off");
    }

    /// <summary>
    /// The RectTransform is added before parenting. SetParent with false keeps local values, so the
    /// object sits at its parent's local origin. A null parent leaves it at the scene root. The
    /// active state is set last.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        GameObject panel = new GameObject(name);
        panel.AddComponent<RectTransform>();
        if (parent != null)
        {
            panel.transform.SetParent(parent, false);
        }
        panel.SetActive(active);
        return panel;
    }

    /// <summary>
    /// A plain Transform with no RectTransform, used for the audio children.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>
    /// The text defaults to an empty string.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Panel(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The sprite may be null, which leaves the Image without one.
    /// </summary>
    static Image Picture(string name, Transform parent, Sprite sprite = null)
    {
        Image image = Panel(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// The label, when one is given, goes on a child named "Label". Without a handler, the Button
    /// gets no listener.
    /// </summary>
    static Button MakeButton(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        GameObject button = Panel(name, parent);
        button.AddComponent<Image>();
        Button clickable = button.AddComponent<Button>();
        if (onClick != null)
        {
            clickable.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Label("Label", button.transform, label);
        }
        return clickable;
    }

    /// <summary>
    /// Two labels with the same text, "Off" first and then "On".
    /// </summary>
    static Button Tab(string name, Transform parent, string label, UnityAction onClick)
    {
        Button tab = MakeButton(name, parent, onClick);
        Label("Off", tab.transform, label);
        Label("On", tab.transform, label);
        return tab;
    }

    static Button DifficultyButton(string name, Transform parent, string label, UnityAction onClick)
    {
        Button button = MakeButton(name, parent, onClick);
        Label("label", button.transform, label);
        Picture("icon", button.transform);
        return button;
    }

    /// <summary>
    /// A character is a Button with an Animator, and its click calls EmojiController.OnClick.
    /// </summary>
    static GameObject Character(string name, Transform parent)
    {
        Button character = MakeButton(name, parent);
        character.gameObject.AddComponent<Animator>();
        EmojiController emoji = character.gameObject.AddComponent<EmojiController>();
        character.onClick.AddListener(emoji.OnClick);
        return character.gameObject;
    }

    /// <summary>
    /// Builds the view with an Image and ScrollRect, a vertical scrollbar with a sliding area, and
    /// Viewport &gt; Content. Content is both returned through the out argument and set as the
    /// ScrollRect's content. The scrollbar is not linked to the ScrollRect.
    /// </summary>
    static GameObject ScrollView(string name, Transform parent, out RectTransform content)
    {
        GameObject view = Panel(name, parent);
        view.AddComponent<Image>();
        ScrollRect scroll = view.AddComponent<ScrollRect>();
        Panel("Sliding Area", Panel("Scrollbar Vertical", view.transform).transform);
        content = Panel("Content", Panel("Viewport", view.transform).transform).transform as RectTransform;
        scroll.content = content;
        return view;
    }

    /// <summary>
    /// A fade is a panel with an Animation.
    /// </summary>
    static GameObject Fade(string name, Transform parent)
    {
        GameObject fade = Panel(name, parent);
        fade.AddComponent<Animation>();
        return fade;
    }

    static Sprite Blank(string name)
    {
        Texture2D texture = new Texture2D(4, 4);
        // The sprite covers the whole 4 by 4 texture, with its pivot at the centre.
        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static AudioClip Clip(string name, float seconds = 0.5f)
    {
        // The length is seconds × 1000 mono samples at 1000 Hz, not streamed. For example, 60
        // seconds gives 60000 samples and the 0.5 default gives 500. The int cast truncates any
        // fraction.
        return AudioClip.Create(name, (int)(seconds * 1000f), 1, 1000, false);
    }

    static UnityAction<T0> Ignore<T0>(UnityAction action)
    {
        // Wraps a parameterless action to fit a one-argument event, dropping the argument; used
        // for purchase events that pass a Product.
        return arg0 => action();
    }

    static UnityAction<T0, T1> Ignore<T0, T1>(UnityAction action)
    {
        // The same wrapper for two-argument events, such as purchase failures that pass a Product
        // and a reason.
        return (arg0, arg1) => action();
    }
}
