/*
 * Runs a click-driven tutorial from a singleton that persists across scene loads. While
 * tutorialEnabled is set, Update steers either the gameplay flow or the gacha-spin flow. Each
 * frame it locks the UI the current step must not touch and reads the EventSystem selection. When
 * the selection changes to the expected button, it advances SelectedTutorialState and reopens
 * TutorialDialogueController, which shows the text for that state. It then moves an indicator icon
 * after a delay. TutorialFinished clears the flag and reruns the lock helpers, which makes them
 * restore interactivity.
 */
using Localization;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake. Any later copy destroys itself, so every caller shares this one
    /// instance.
    /// </summary>
    public static TutorialController Instance;

    [Header("Tutorial Settings")]
    public bool tutorialEnabled;

    [Header("Panels")]
    public GameObject _tutorialPanel;
    public TutorialDialogueController _tutorialDialogueController;


    public GameObject indicatorIcon;
    /// <summary>
    /// Seconds the indicator stays hidden before it reappears at its new position.
    /// </summary>
    public float indicatorWaitTime = 2f;

    /// <summary>
    /// selectedButton holds this frame's EventSystem selection and cachedButton holds the previous
    /// one. A step fires only when the two differ.
    /// </summary>
    public GameObject selectedButton, cachedButton;
    public GameObject selectedTile, cachedTile;

    public GameController gameController;
    public DialogueController dialogueController;

    /// <summary>
    /// Objects hidden while the tutorial runs. See EnableDisableSpinObjects for how they come back.
    /// </summary>
    public GameObject[] characters;
    public Tutorial SelectedTutorial;
    public TutorialState SelectedTutorialState;

    public Button[] gachaSpinButtons;
    public Button[] GamePlayButtons;

    public GameObject GachaCollectionLevelsPanel;

    void Awake()
    {
        // A second instance, such as one in a reloaded scene, is removed at once. The first one is
        // kept across scene loads.
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        gameController = FindObjectOfType<GameController>();
    }

    public void OnClickedButton()
    {
        // This is null when nothing is selected. The step methods test for null before calling
        // CheckButton.
        selectedButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
    }

    public void EnableTutorial (){
        // Opens both the panel and the dialogue. DisableTutorial hides only the dialogue and
        // leaves _tutorialPanel as it is.
        _tutorialPanel.SetActive(true);
        _tutorialDialogueController.gameObject.SetActive(true);     
    }

    public void DisableTutorial()
    {
        _tutorialDialogueController.gameObject.SetActive(false);     
    }

    // Update is called once per frame
    void Update() {
        // Runs every frame while enabled, so the lock helpers and the selection checks are
        // repeated on every frame.
        if(!tutorialEnabled) return;

        switch (SelectedTutorial)
        {
            case Tutorial.GamePlay:
                GamePlayTutorial();
                break;
            case Tutorial.GachaSpin:
                GachaSpinTutorial();
                break;
        }
    }

    void EnableDisableSpinObjects()
    {
        // During the tutorial every character is hidden. Afterwards each one is shown again unless
        // the state is MainMenuWorlds or its name is Rem. In those cases it is left unchanged.
        characters.Where(r => r != null).ToList().ForEach(r => {
            if (tutorialEnabled)
            {
                r.SetActive(!tutorialEnabled);
            }
            else if (!tutorialEnabled && GameState.State != State.MainMenuWorlds && r.name != "Rem")
            {
                r.SetActive(!tutorialEnabled);
            }
        });

        // During the tutorial every spin button except GameBtn is locked.
        gachaSpinButtons.Where(r => r != null).ToList().ForEach(r => {
            if (tutorialEnabled && r.name != "GameBtn")
            {
                r.interactable = false;
            }

            // Because && binds tighter than ||, this condition also holds for every button
            // whenever the state is MainMenuGachaLevels. The last check still re-enables them all
            // once the tutorial is off.
            if (tutorialEnabled && r.name == "GameBtn" && GameState.State == State.MainMenuWorlds || GameState.State == State.MainMenuGachaLevels)
            {
                r.interactable = false;
            }

            if (!tutorialEnabled)
            {
                r.interactable = true;
            }
        });
        EnableDisableWorldButtonsGachSpin();
    }

    void GachaSpinTutorial()
    {
        EnableDisableSpinObjects();
    
        // The old selection is saved before the new one is read. Keeping the same button selected
        // across frames therefore triggers nothing.
        cachedButton = selectedButton;
         
        OnClickedButton();
        bool areButtonsTheSame = cachedButton == selectedButton;
     
        if (!areButtonsTheSame)
        {
            if (selectedButton != null)
            {   
                switch (SelectedTutorialState)
                {
                    case TutorialState.GachaPurchaseMenu:
                        // GachaPurchaseMenu to Episodes: pressing GameBtn opens the world menu,
                        // reopens the dialogue, points at the tabs, and disables GameBtn so it
                        // cannot be pressed again.
                        if (CheckButton("GameBtn"))
                        {
                            // Cancels any indicator move still waiting, so only the newest
                            // position appears.
                            StopAllCoroutines();
                            SelectedTutorialState = TutorialState.Episodes;
                            GameController.Instance.MainMenuNavWorldBtn();
                            _tutorialDialogueController.gameObject.SetActive(true);
                            EnablePositionIndicator(indicatorWaitTime, new Vector3(110f, 450f, 0));         
                            selectedButton.GetComponent<Button>().interactable = false;
                        }
                        break;

                    case TutorialState.Episodes:                
                        if (CheckButton("WestButton"))
                        {
                            StopAllCoroutines();
                            SelectedTutorialState = TutorialState.GachaLevels;
                            GameController.Instance.MainMenuShowGachaLevels();
                            _tutorialDialogueController.gameObject.SetActive(true);
                            EnablePositionIndicator(indicatorWaitTime, new Vector3(-175f, 90f, 0));
                        }
                        break;          

                    case TutorialState.GachaLevels:
                        // Any selection whose name contains _button ends the gacha tutorial. Any
                        // item in the gacha level list counts.
                        if (selectedButton.gameObject.name.Contains("_button"))
                        {
                            StopAllCoroutines();
                            indicatorIcon.gameObject.SetActive(false);
                            TutorialFinished();
                        }
                        break;

                }
            }
        }
    }

    /// <summary>
    /// The gameplay path is Episodes, Levels, Puzzle, FirstTileClicked, then SecondTileClicked,
    /// which the dialogue sets, then GameCollection, GameResults and End. At End the dialogue calls
    /// TutorialFinished. The buttons and tiles are locked again every frame before the selection is
    /// checked.
    /// </summary>
    public void GamePlayTutorial()
    {
        EnableDisableGameTutorialButtons();
        DisableTiles();       
    
        cachedButton = selectedButton;         
        OnClickedButton();
        bool areButtonsTheSame = cachedButton == selectedButton;
     
        if (!areButtonsTheSame)
        {
            if (selectedButton != null)
            {   
                switch (SelectedTutorialState)
                {
                    case TutorialState.Episodes:
                        if (CheckButton("Episode 1_button"))
                            {
                                StopAllCoroutines();
                                SelectedTutorialState = TutorialState.Levels;
                                _tutorialDialogueController.gameObject.SetActive(true);
                                // Calls the world button's own HandleClick so that the level list
                                // opens for Episode 1.
                                selectedButton.GetComponent<WorldButton>().HandleClick();
                                EnablePositionIndicator(indicatorWaitTime, new Vector3(-180f, 75f, 0));
                            }
                        break;

                    case TutorialState.Levels:
                        // The first level button only moves the indicator to the start button. The
                        // state stays Levels so that a later StartBtn press can match.
                        if (CheckButton("ステージ 1_button"))
                        { 
                            StopAllCoroutines();
                            EnablePositionIndicator(indicatorWaitTime, new Vector3(110f, -260f, 0)); 
                        }

                        if (CheckButton("StartBtn"))
                            {
                                StopAllCoroutines();
                                SelectedTutorialState = TutorialState.Puzzle;
                                _tutorialDialogueController.gameObject.SetActive(true);
                                gameController.StartButtonClicked(0);
                                EnablePositionIndicator(indicatorWaitTime, new Vector3(235f, 90f, 0));
                            }
                        break;

                    case TutorialState.GameCollection:
                        // The collection step has two exits. Close shuts the collection panel and
                        // reopens the dialogue. NextButton moves on to GameResults. Neither one
                        // cancels the indicator.
                        if (CheckButton("Close"))
                            {
                                gameController.collectionShowPanel.GetComponent<CollectionMenuPanel>().HandleClickClose();
                                _tutorialDialogueController.gameObject.SetActive(true);
                            }

                        if (CheckButton("NextButton"))
                            {
                                SelectedTutorialState = TutorialState.GameResults;
                            }
                        break;

                    case TutorialState.GameResults:
                        if (CheckButton("NextBtn"))
                            {
                                SelectedTutorialState = TutorialState.End;
                                _tutorialDialogueController.gameObject.SetActive(true);
                                gameController.gameResultsPanel.GetComponent<GameResultsButton>().HandleClickClose();
                            }
                        break;

                }
            }
        }

        // Tile checks apply only in State.Play. In Puzzle, Number_5 leads to FirstTileClicked. The
        // dialogue then moves the state to SecondTileClicked, where Number_6 leads to
        // GameCollection.
        cachedTile = selectedTile;
        bool areTilesTheSame = cachedTile == selectedTile;
        if (areTilesTheSame && selectedTile != null)
        {
            switch (GameState.State)
            {
                case State.Play:
                    switch (SelectedTutorialState)
                    {

                        case TutorialState.Puzzle:
                            if (CheckTile("Number_5"))
                            {
                                StopAllCoroutines();
                                SelectedTutorialState = TutorialState.FirstTileClicked;
                                EnablePositionIndicator(indicatorWaitTime, new Vector3(235, -130, 0));
                                // Reopens the dialogue 0.2 s later. The method is invoked by its
                                // name as a string, so renaming DelayPanel would stop the panel
                                // from appearing.
                                Invoke("DelayPanel", 0.2f);
                            }
                            break;

                        case TutorialState.SecondTileClicked:
                            if (CheckTile("Number_6"))
                            {
                                StopAllCoroutines();
                                indicatorIcon.gameObject.SetActive(false);
                                SelectedTutorialState = TutorialState.GameCollection;
                            }
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only the tile named for the current step can slide. In Puzzle that is Number_5 and in
    /// FirstTileClicked it is Number_6. In other states canSlide keeps the values last set here.
    /// </summary>
    void DisableTiles()
    {   
        switch (SelectedTutorialState)
        {
            case TutorialState.Puzzle:
            gameController.pieces
                .ToList()
                .ForEach(r =>
                {
                    r.GetComponent<TileController>().canSlide = (r.name == "Number_5") ? true : false;
                });
            break;

            case TutorialState.FirstTileClicked:
            gameController.pieces
                .ToList()
                .ForEach(r =>
                {
                    r.GetComponent<TileController>().canSlide = (r.name == "Number_6") ? true : false;
                });
            break;

        }
    }

    public void TutorialFinished()
    {
        tutorialEnabled = false;
        // Reruns the matching lock helper with the flag now false, which turns its buttons back
        // on.
        if (SelectedTutorial == Tutorial.GamePlay)
            EnableDisableGameTutorialButtons();
        else
            EnableDisableSpinObjects();
    }

    void DelayPanel()
    {
        _tutorialDialogueController.gameObject.SetActive(true);
    }

    void EnableDisableGameTutorialButtons()
    {
        EnableDisableMenuButtons();
        EnableDisableWorldButtons();
        EnableDisableLevelButtons();
    }

    bool CheckButton(string name)
    {
        // Compares the exact GameObject name, unlike the Contains test used in the GachaLevels
        // step.
        if ((selectedButton.gameObject.name == name) && (selectedButton != null))       
            return true;
        return false;
    }

    bool CheckTile(string name)
    {
        if ((selectedTile.gameObject.name == name) && (selectedTile != null))
            return true;

        return false;
    }

    public void EnableDisableWorldButtons()
    {
        // World scrolling is frozen only on the world menu while the tutorial runs. In any other
        // state, or once the tutorial ends, scrolling is restored.
        if (GameState.State == State.MainMenuWorlds && tutorialEnabled)
        {
            gameController.worldCollectionView.GetComponent<ScrollRect>().vertical = false;
            gameController.worldCollectionView.transform.Find("Scrollbar Vertical/Sliding Area").gameObject.SetActive(false);
        }
        else
        {
            gameController.worldCollectionView.GetComponent<ScrollRect>().vertical = true;
            gameController.worldCollectionView.transform.Find("Scrollbar Vertical/Sliding Area").gameObject.SetActive(true);
        }


        // Every world button whose name does not contain Episode 1_button, together with its
        // purchase button, is locked under the same rule as scrolling. This leaves Episode 1 as
        // the only choice.
        gameController.worldButtonList
                .Where(r => r != null)
                .Where(r => r.name.Contains("Episode 1_button") == false)
                .ToList()
                .ForEach(r =>
                {
                    if (GameState.State == State.MainMenuWorlds && tutorialEnabled)
                    {
                        r.GetComponent<Button>().interactable = false;
                        r.transform.Find("content/LockPanelPurchaseButton").GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        r.GetComponent<Button>().interactable = true;
                        r.transform.Find("content/LockPanelPurchaseButton").GetComponent<Button>().interactable = true;
                    }
                });
    }

    public void EnableDisableWorldButtonsGachSpin()
    {
        // Same as EnableDisableWorldButtons except that no world button is excluded. In the gacha
        // tutorial every world button is therefore locked on the world menu.
        if (GameState.State == State.MainMenuWorlds && tutorialEnabled)
        {
            gameController.worldCollectionView.GetComponent<ScrollRect>().vertical = false;
            gameController.worldCollectionView.transform.Find("Scrollbar Vertical/Sliding Area").gameObject.SetActive(false);
        }
        else
        {
            gameController.worldCollectionView.GetComponent<ScrollRect>().vertical = true;
            gameController.worldCollectionView.transform.Find("Scrollbar Vertical/Sliding Area").gameObject.SetActive(true);
        }


        gameController.worldButtonList
                .Where(r => r != null)
                .ToList()
                .ForEach(r =>
                {
                    if (GameState.State == State.MainMenuWorlds && tutorialEnabled)
                    {
                        r.GetComponent<Button>().interactable = false;
                        r.transform.Find("content/LockPanelPurchaseButton").GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        r.GetComponent<Button>().interactable = true;
                        r.transform.Find("content/LockPanelPurchaseButton").GetComponent<Button>().interactable = true;
                    }
                });
    }


    public void EnableDisableLevelButtons()
    {
        // Level buttons and their lock-panel buttons are locked only in MainMenuLevels during the
        // tutorial. The first level button is excluded so the player can still press it.
        gameController.levelButtonList
                .Where(r => r != null)
                .Where(r => r.name.Contains("ステージ 1_button") == false)
                .ToList()
                .ForEach(r =>
                {
                    if (GameState.State == State.MainMenuLevels && tutorialEnabled)
                    {
                        r.transform.Find("content/LockPanelButton").GetComponent<Button>().interactable = false;
                        r.GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        r.transform.Find("content/LockPanelButton").GetComponent<Button>().interactable = true;
                        r.GetComponent<Button>().interactable = true;
                    }
                });
    }

    void EnableDisableMenuButtons()
    {
        // The gameplay menu buttons follow the tutorial flag alone: locked while it is on and
        // unlocked after.
        GamePlayButtons.Where(r => r != null).ToList().ForEach(r =>
        {
            if (tutorialEnabled)
            {
                r.interactable = false;
            }
            else
            {
                r.interactable = true;
            }
        });

    }


    /// <summary>
    /// r is the z rotation in degrees. For example, the gacha dialogue passes 180 to flip the icon.
    /// </summary>
    public void EnablePositionIndicator(float time, Vector3 pos, float r = 0f)
    {
        StartCoroutine(PositionIndicator(indicatorIcon, pos, time, r));
    }

    public IEnumerator PositionIndicator(GameObject item, Vector3 pos, float time, float r)
    {
        // Hides the icon first so it is not seen at its old spot while it waits.
        if (item.activeSelf)
        {
            item.SetActive(false);
        }

        yield return new WaitForSeconds(time);
        item.transform.localPosition = pos;
        item.transform.rotation = Quaternion.Euler(0, 0, r);
        item.SetActive(true);
    }
}
