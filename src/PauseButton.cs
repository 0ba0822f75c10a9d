/*
 * Opens and closes the in-game pause panel, switching GameState between Pause and Play, and
 * forwards music and sound-effect mute toggles to the SoundManager.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

    public GameObject windowfadePanel;
    public Transform fadepanel;
    public GameObject BGMToggleIcon;
    public GameObject SEToggleIcon;

    [SerializeField]
    public GameObject pausePanel;

    public void PauseGame() {
        pausePanel.SetActive(true);
        // The SE icon image is shown only while the sound-effect AudioSource is not muted.
        if (!SoundManager.instance.SFX_Source.GetComponent<AudioSource>().mute) {
            SEToggleIcon.GetComponent<UnityEngine.UI.Image>().enabled = true;
        } else {
            SEToggleIcon.GetComponent<UnityEngine.UI.Image>().enabled = false;
        }
        GetComponent<Animator>().Play("OpenWindowFade");
        GameState.State = State.Pause;
    }

    public void QuitGame() {
        
    }

    public void ContinueGame() {
        Animator _anim = pausePanel.GetComponent<Animator>();
        // The hide animation is started and the panel is deactivated within the same frame.
        _anim.Play("HideWindowFade");
        Debug.Log("Started");
        pausePanel.SetActive(false);
        Debug.Log("Finished");
        GameState.State = State.Play;
      
    }

    public void ToggleSetBGMGame() {
        SoundManager.instance.Mute_BGM();
    }

    public void ToggleSetSEGame() {
        SoundManager.instance.Mute_SFX();
    }
}
