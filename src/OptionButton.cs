/*
 * Drives the settings window: opening and closing it with animations, toggling music and sound
 * effects, opening a configured URL, and switching the language between Japanese and English.
 * Closing the window and changing the language run as coroutines on this component, so it must
 * stay active until they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Localization;

public class OptionButton : MonoBehaviour {

    public GameObject windowfadePanel;
    public GameObject settingsPanel;
    public Transform fadepanel;
    public string url;



    public void HandleClickOpen() {
        SoundManager.instance.PlaySingle(GameController.Instance.Window_Sound);
        settingsPanel.gameObject.SetActive(true);
        settingsPanel.GetComponent<Animation>().Play("OpenModal");
        windowfadePanel.GetComponent<Animation>().Play("WindowFadeShow");
    }

    public void HandleClickClose() {
        StartCoroutine(PlayCloseAni());
        SoundManager.instance.PlaySingle(GameController.Instance.Window_Sound);
    }

    public void ToggleSetBGM() {
        SoundManager.instance.PlaySingle(GameController.Instance.Start_Sound);
        SoundManager.instance.Mute_BGM();
    }

    public void ToggleSetSEGame() {
        SoundManager.instance.PlaySingle(GameController.Instance.Start_Sound);
        SoundManager.instance.Mute_SFX();
    }

    public void OpenURLButton() {
        SoundManager.instance.PlaySingle(GameController.Instance.Start_Sound);
        Application.OpenURL(url);
    }

    /// <summary>
    /// Waits one frame at a time while CloseModal plays and only then deactivates the panel;
    /// deactivating it at once would cut the animation off.
    /// </summary>
    IEnumerator PlayCloseAni() {
        Animation anim = settingsPanel.GetComponent<Animation>();
        anim.Play("CloseModal");
        windowfadePanel.GetComponent<Animation>().Play("WindowFadeHide");
        while (anim.isPlaying) {
            yield return null;
        };
        settingsPanel.gameObject.SetActive(false);
    }

    public void ToggleLanguage() {
        // Any locale other than JP, including EN, switches to JP.
        if (LocalizationManager.Instance.CurrentLocale == Locale.JP) {
            StartCoroutine(ChangeLanguageCoroutine(Locale.EN));
        } else {
            StartCoroutine(ChangeLanguageCoroutine(Locale.JP));
        }
    }

    public IEnumerator ChangeLanguageCoroutine(Locale locale) {
        // The JP file is the starting value, so a locale not covered by the switch loads the
        // Japanese entries.
        string localeFile = "localizedEntries_jp.json";

        switch (locale) {
            case Locale.JP:
                localeFile = "localizedEntries_jp.json";
                break;
            case Locale.EN:
                localeFile = "localizedEntries_en.json";
                break;
            default:
                break;
        }

        LocalizationManager.Instance.ReloadLocalizedData(localeFile, locale);
        // Polls IsLoaded once per frame; only after loading finishes does the state move to the
        // splash menu and the start sound play.
        while (!LocalizationManager.Instance.IsLoaded) {
            yield return null;
        }

        GameState.State = State.SplashScreenMenu;
        SoundManager.instance.PlaySingle(GameController.Instance.Start_Sound);
    }

}
