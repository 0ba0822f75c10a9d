/*
 * Runs the opening dialogue on top of DialogueController. GotoLocation picks the screen that
 * follows it, and EmoteActions turns emote tokens into animations. The character emotes go to the
 * speaker's Animator, and the picture and Puck cues go to this object's Animator.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class OpeningSceneController : DialogueController {
    /// <summary>
    /// Set in the constructor, so quick finish is already off before any Unity callback reads
    /// enableQuickFinish.
    /// </summary>
    public OpeningSceneController()
        {
            enableQuickFinish = false;
        }
    public override void GotoLocation()
    {
        // With the tutorial flag on, the game state becomes Tutorial before the tutorial panels
        // open, and then the opening scene object is hidden. With the flag off, the tutorial is
        // skipped and the world list is shown.
        if(TutorialController.Instance.tutorialEnabled)
        {
           GameState.State = State.Tutorial;
           TutorialController.Instance.EnableTutorial();
           GameController.Instance.openingScene.SetActive(false);
        }
        else
        {
           GameController.Instance.MainMenuShowWorlds();
        }
    }
    public override void EmoteActions (string templateString, Emote emoteValue)
    {
        // All six character emotes replay the same template string on the character's Animator.
        // The picture cues play fixed state names on this object's Animator. Only OPEN_PICTURE and
        // FADE_PICTURE also turn _action on. Emote values with no case here do nothing.
        switch (emoteValue)
        {
            case Emote.ANGRY:
                _character.GetComponent<Animator>().Play(templateString);
                break;
            case Emote.IDLE:
                _character.GetComponent<Animator>().Play(templateString);
                break;
            case Emote.HAPPY:
                _character.GetComponent<Animator>().Play(templateString);
                break;
            case Emote.CRY:
                _character.GetComponent<Animator>().Play(templateString);
                break;
            case Emote.BOW:
                _character.GetComponent<Animator>().Play(templateString);
                break;
            case Emote.TALK:
                _character.GetComponent<Animator>().Play(templateString);
                break;
            case Emote.OPEN_PICTURE:
                _action.SetActive(true);
                anim = GetComponent<Animator>();
                anim.Play("OpeningFadeInFrame");
                anim.Play("OpeningPuckDown");
                break;
            case Emote.FADE_PICTURE:
                _action.SetActive(true);
                anim = GetComponent<Animator>();
                anim.Play("OpeningFadeInPicture");
                break;
            case Emote.CLOSE_PICTURE:
                anim = GetComponent<Animator>();
                anim.Play("OpeningFadeOutPicture");
                break;
            case Emote.CLOSE_PUCK:
                anim = GetComponent<Animator>();
                anim.Play("OpeningPuckUp");
                break;
        }
    }

}
