using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an episode's cutscene after its story, then returns to the episode list.
/// </summary>
public class CutsceneController : MonoBehaviour
{
    public static CutsceneController Instance;
    public GameObject[] cutscenes;
    public float cutsceneLength = 5f;

    private IEnumerator playCutscene;

    void Awake()
    {
        if (Instance)
            DestroyImmediate(gameObject);
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Called every frame once the story has ended; only the first call starts the cutscene.
    /// </summary>
    public void BeginCutscene(int world)
    {
        if (playCutscene != null)
            return;

        playCutscene = PlayCutscene(world);
        StartCoroutine(playCutscene);
    }

    IEnumerator PlayCutscene(int world)
    {
        GameController.Instance.storyPanel.gameObject.SetActive(false);
        GameObject cutscene = cutscenes[world - 1];
        cutscene.SetActive(true);

        yield return new WaitForSeconds(cutsceneLength);

        cutscene.SetActive(false);
        SoundManager.instance.ChangeBGM(GameController.Instance.Title_BGM);
        GameController.Instance.MainMenuShowWorlds();
        playCutscene = null;
    }
}
