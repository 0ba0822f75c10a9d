/*
 * Supplies the lines for the current tutorial step and, once they are done, closes itself and runs
 * that step's follow-up. LoadDefaults chooses the messages from TutorialController.Instance's
 * SelectedTutorial and SelectedTutorialState. Update hands control back to the base dialogue loop
 * until the text is finished and no input is awaited. TutorialController reopens this object at
 * each step.
 */
using UnityEngine;
using Localization;
using UnityEngine.UI;

public class TutorialDialogueController : DialogueController
{
    public static TutorialDialogueController Instance;

    public override void LoadDefaults()
    {
        // Tutorials other than GamePlay and GachaSpin leave messages unchanged.
        switch(TutorialController.Instance.SelectedTutorial)
        {
            case Tutorial.GamePlay:
                GamePlayTutorialDialogue();
                break;
            case Tutorial.GachaSpin:
                GachaSpinTutorialDialogue();
                break;
        }
    }

    void GachaSpinTutorialDialogue()
    {
        // Quick finish is off, so every tutorial line plays out in full.
        enableQuickFinish = false;
        character = Characters.Rem.ToString();
        switch(TutorialController.Instance.SelectedTutorialState)
        {
            case TutorialState.GachaPurchaseMenu:
                // Every gacha step shows the bg object.
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "やったわね！召喚で絵画パズルを手に入れたわ {IDLE}",
                "召喚で手に入れた絵画パズルをプレイする方法を教えます {BOW}"
                };
                break;

             case TutorialState.Episodes:
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "画面の上にエピソードとスペシャルが表示されているのがわかる？{IDLE}",
                "スペシャルをタップすると召喚で手に入れた絵画パズルがプレイできるわ\n。{IDLE} "
                };
                break;

            case TutorialState.GachaLevels:
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "手に入れた絵画をタップしてさっそくプレイしてみてね"
                };
                break;
        }
    }

    void GamePlayTutorialDialogue()
    {
        enableQuickFinish = false;
        character = Characters.Rem.ToString();
        switch(TutorialController.Instance.SelectedTutorialState)
        {
            case TutorialState.Episodes:
                // This gameplay step is the only one that hides bg. Every other step shows it.
                transform.Find("bg").gameObject.SetActive(false);
                messages = new string [] {
                "これからはレムが案内を担当させていただきます。{IDLE}",
                "エピソード1が空いていますので、エピソード1をタップしてください。{IDLE}"
                };
                break;
            case TutorialState.Levels:
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "まずはステージ1をプレイして、記憶の絵画を修復しましょう。{IDLE}"
                };                   
                break;
            case TutorialState.Puzzle:
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "空白の横ピースをタップすると空白にピースが動きます。",
                "ますは、このピースをタップしてください。{IDLE} "
                };
                break;
            case TutorialState.FirstTileClicked:
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "いいよ！そのとうりです！ もう一つだけのピースだけで完成です。分かりますか？{IDLE}"
                };
                break;
            case TutorialState.GameCollection:
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "ありがとうございます。記憶の絵画を修復しました！図鑑に保存されました。{IDLE}"
                };
                break;
            case TutorialState.End:
                transform.Find("bg").gameObject.SetActive(true);
                messages = new string [] {
                "ステージ2が解放されました！この調子で絵画を集めていきましょう。{IDLE}"
                };                    
                break;
        }            
    }
    public override void HandleClick()
    {
        base.HandleClick();
    }

    /// <summary>
    /// Replaces the base Update. Each tutorial's logic method calls base.Update only while text is
    /// still running or input is awaited.
    /// </summary>
    public override void Update()
    {       
        switch (TutorialController.Instance.SelectedTutorial)
        {
            case Tutorial.GamePlay:
                GamePlayTutorialLogic();
                break;
            case Tutorial.GachaSpin:
                GachaSpinTutorialLogic();
                break;
        }

    }

    void GachaSpinTutorialLogic()
    {
        if(!waitingInput && dialogueFinished)
        switch (TutorialController.Instance.SelectedTutorialState)
            {
                case TutorialState.GachaPurchaseMenu:
                    // After the purchase-menu lines, the indicator is flipped 180 degrees and
                    // appears 0.5 s later. The dialogue then closes and TutorialController waits
                    // for GameBtn.
                    TutorialController.Instance.EnablePositionIndicator(0.5f, new Vector3(-280f, -490f, 0), 180f);
                    gameObject.SetActive(false);
                    break;

                case TutorialState.Episodes:
                    gameObject.SetActive(false);
                    break;

                case TutorialState.GachaLevels:
                    gameObject.SetActive(false);
                    break;

                 }
        else
        {
            base.Update();
        }
    }

    void GamePlayTutorialLogic()
    {
       if(!waitingInput && dialogueFinished)
       switch (TutorialController.Instance.SelectedTutorialState)
            {
                case TutorialState.Episodes:
                    // Shows the world list before the indicator points into it. Without this,
                    // TutorialController would have no Episode 1 button to wait for.
                    GameController.Instance.MainMenuShowWorlds();
                    TutorialController.Instance.EnablePositionIndicator(0.5f, new Vector3(100f, 260f, 0), 0);
                    gameObject.SetActive(false);
                    break;

                case TutorialState.Levels:
                    gameObject.SetActive(false);
                    break;

                case TutorialState.Puzzle:
                    gameObject.SetActive(false);
                    break;

                case TutorialState.FirstTileClicked:
                    // FirstTileClicked is the only step this class advances by itself. After its
                    // line closes, TutorialController accepts Number_6 in the new state.
                    TutorialController.Instance.SelectedTutorialState = TutorialState.SecondTileClicked;
                    gameObject.SetActive(false);
                    break;

                case TutorialState.SecondTileClicked:
                    gameObject.SetActive(false);
                    break;

                case TutorialState.GameCollection:
                    gameObject.SetActive(false);
                    break;

                 case TutorialState.End:
                    gameObject.SetActive(false);                
                    // Closes the dialogue, then ends the tutorial, which unlocks the gameplay
                    // buttons.
                    TutorialController.Instance.TutorialFinished();
                    break;

                 }
        else
        {
            base.Update();
        }
    }

    public override void EmoteActions (string templateString, Emote emoteValue)
    {
        // Uses the same character-emote mapping as the opening scene, with a debug log for each.
        // HAPPY logs SMILE. There are no picture cases, so those emotes do nothing here.
        switch (emoteValue)
        {
            case Emote.ANGRY:
            _character.GetComponent<Animator>().Play(templateString);
                Debug.Log("ANGRY");
                break;
            case Emote.IDLE:
                _character.GetComponent<Animator>().Play(templateString);
                Debug.Log("IDLE");
                break;
            case Emote.HAPPY:
                _character.GetComponent<Animator>().Play(templateString);
                Debug.Log("SMILE");
                break;
            case Emote.CRY:
                _character.GetComponent<Animator>().Play(templateString);
                Debug.Log("CRY");
                break;
            case Emote.BOW:
                _character.GetComponent<Animator>().Play(templateString);
                Debug.Log("BOW");
                break;
            case Emote.TALK:
                _character.GetComponent<Animator>().Play(templateString);
                Debug.Log("TALK");
                break;
             }  
        }
}
