/*
 * Shows queued dialog messages one at a time in a modal window, each tied to the game state in
 * which it may appear. AddMessage appends to the queue. Update waits until no message is showing,
 * no tutorial is enabled and the game state has held for a frame, then opens the first message
 * whose state matches, activates its panel and character sprite, and removes it. PerformAction and
 * CloseWindow handle the dialog's buttons, and the close coroutine hides everything and clears
 * MessageDisplaying so the next message can appear.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;


/// <summary>
/// Pairs a dialog panel name with the State it waits for; Update finds the panel by matching Dialog
/// against the GameObject names in Dialogs.
/// </summary>
[System.Serializable]
public class QueuedMessage
{
    public string Dialog;
    public State GameState;

    public QueuedMessage(string dialog, State gameState)
    {
        Dialog = dialog;
        GameState = gameState;
    }


}


public class MarketingController : MonoBehaviour {
    public static MarketingController Instance;
    public List<QueuedMessage> QueuedMessages;
    public List<GameObject> Dialogs;
    public List<GameObject> CharacterSprites;
    public GameObject Ads_Dialog;
    public GameObject WindowFadePanel;
    /// <summary>
    /// True from the moment Update opens a panel until CloseWindowCoroutine finishes. While it is
    /// true, Update returns at once, so at most one message shows at a time.
    /// </summary>
    public bool MessageDisplaying;

    public GameObject CurrentPanel;
    /// <summary>
    /// Holds the state seen on the previous frame, so Update can skip the first frame after any
    /// state change.
    /// </summary>
    public State CachedState;
    public bool GachaDisplayed;


    /// <summary>
    /// The first instance becomes Instance; any later duplicate destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this.gameObject);

    }
    // Use this for initialization
    void Start () {
        // Start replaces any list set in the Inspector with an empty one, so only messages added
        // through AddMessage after Start get shown.
        QueuedMessages = new List<QueuedMessage>();

    }
    public void AddMessage(string dialog, State gameState)
    {
        QueuedMessage qMsg = new QueuedMessage(dialog, gameState);

        QueuedMessages.Add(qMsg);
    }

    /// <summary>
    /// The coroutine runs up to its first yield and clears CurrentPanel only after the close
    /// animation stops, so ToggleCharacterSprites still reads the panel that is closing.
    /// </summary>
    public void CloseWindow()
    {
        StartCoroutine(CloseWindowCoroutine());
        ToggleCharacterSprites();
    }
    public IEnumerator CloseWindowCoroutine()
    {
        Animation anim = Ads_Dialog.GetComponent<Animation>();
        anim.Play("CloseModal");
        Ads_Dialog.GetComponent<Animation>().Play("CloseModal");
        WindowFadePanel.GetComponent<Animation>().Play("WindowFadeHide");

        // Waits frame by frame until the dialog's close animation ends, so the panels are hidden
        // only after it has played.
        while (anim.isPlaying)
        {
            yield return null;
        }


        if (CurrentPanel != null)
            CurrentPanel.SetActive(false);
        Ads_Dialog.SetActive(false);
        CurrentPanel = null;

        // Clearing the flag lets Update open the next queued message.
        MessageDisplaying = false;
    }

    /// <summary>
    /// Chooses the button's effect by panel name. Dialog5 starts the GachaSpin tutorial at the
    /// purchase menu, Dialog2 and Dialog3 navigate to the gacha menu, and Dialog1 and
    /// NoMoreGachaDialog only close. Any other name does nothing, and CurrentPanel has to be set.
    /// </summary>
    public void PerformAction()
    {
        if(CurrentPanel.name == "Dialog5")
        {
            TutorialController.Instance.SelectedTutorial = Tutorial.GachaSpin;
            TutorialController.Instance.SelectedTutorialState = TutorialState.GachaPurchaseMenu;
            TutorialController.Instance.tutorialEnabled = true;
            TutorialController.Instance.EnableTutorial();
            CloseWindow();
            return;
        }

        if(CurrentPanel.name == "Dialog3")
        {
            GameController.Instance.MainMenuNavGachaBtn();
            CloseWindow();
            return;
        }

        if (CurrentPanel.name == "Dialog2")
        {
            GameController.Instance.MainMenuNavGachaBtn();
            CloseWindow();
            return;
        }

        if (CurrentPanel.name == "Dialog1")
        {
            CloseWindow();
            return;
        }

        if (CurrentPanel.name == "NoMoreGachaDialog")
        {
            CloseWindow();
            return;
        }
    }
    /// <summary>
    /// Flips a sprite rather than setting it, so the call made when a panel opens shows the
    /// character and the call from CloseWindow hides it again. For example, Dialog3 flips Ram.
    /// Dialog1 has no character. First throws if no sprite carries the name.
    /// </summary>
    public void ToggleCharacterSprites()
    {
            switch(CurrentPanel.name)
            {
                case "Dialog5":
                    GameObject t = CharacterSprites.First(r => r.name == "Emilia");
                    t.SetActive(!t.activeSelf);
                    break;
                case "NoMoreGachaDialog":
                    t = CharacterSprites.First(r => r.name == "Emilia");
                    t.SetActive(!t.activeSelf);
                    break;

                case "Dialog3":
                    t = CharacterSprites.First(r => r.name == "Ram");
                    t.SetActive(!t.activeSelf);
                    break;

                case "Dialog2":
                    t = CharacterSprites.First(r => r.name == "Rem");
                    t.SetActive(!t.activeSelf);
                    break;
            }
    }
    // Update is called once per frame
    void Update ()
    {
        if(MessageDisplaying)
        {
            return;
        }

        if(TutorialController.Instance != null)
        {
            if (TutorialController.Instance.tutorialEnabled)
                return;
        }


        // After a state change, the new state is recorded and one frame passes before any message
        // is matched against it.
        if(CachedState != GameState.State)
        {
            CachedState = GameState.State;
            return;
        }



        // Only the first matching message is shown per frame. The message is removed just before
        // break, so enumeration never continues over the changed list.
        foreach(QueuedMessage message in QueuedMessages)
        {
            if(message.GameState == GameState.State)
            {
                MessageDisplaying = true;

                // If the modal is already open, only the panel is swapped and the open animations
                // are not replayed.
                if (!Ads_Dialog.activeSelf)
                {
                    Ads_Dialog.SetActive(true);
                    Ads_Dialog.GetComponent<Animation>().Play("OpenModal");
                    WindowFadePanel.GetComponent<Animation>().Play("WindowFadeShow");
                }

                // The message's Dialog string picks the panel from Dialogs by GameObject name.
                CurrentPanel = Dialogs.First(r => message.Dialog == r.name);
                Debug.Log("CurrentPanel: " + CurrentPanel.name);

                if (CurrentPanel != null)
                {
                    Debug.Log(CurrentPanel.name);
                    CurrentPanel.SetActive(true);
                }

                ToggleCharacterSprites();
                QueuedMessages.Remove(message);
                break;


            }    
        }
	


    }
}
