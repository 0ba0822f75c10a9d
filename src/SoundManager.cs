/*
 * Plays music and sound effects through two AudioSources from a scene-persistent singleton. Each
 * frame Update restarts the music if it has stopped, jumps known tracks back to a loop point just
 * before they end, and sets the checkmark icons of visible audio buttons from the playing and mute
 * state. Start applies the saved mute settings, and the Mute methods flip a source and save the
 * new setting through DataController.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour

{
    /// <summary>
    /// Window in seconds before a clip ends in which Update jumps the music back to its loop point.
    /// </summary>
    private float _loopDetectionTime = 0.05f;

    public AudioSource SFX_Source;
    public AudioSource BGM_Source;
    public GameObject[] BGMButtons;
    public GameObject[] SFXButtons;
    public static SoundManager instance = null;

    private Dictionary<string, float> _loopPoints;

    // The player's saved choices, loaded by DataController.Awake.
    private void Start()
    {
        BGM_Source.mute = !DataController.Instance.playerSettings.bgmEnabled;
        SFX_Source.mute = !DataController.Instance.playerSettings.sfxEnabled;
    }

    private void Update()
    {


        if (BGM_Source.isPlaying == false)
        {
            BGM_Source.Play();
        }

        // Example: once a clip named "BGMClear" is within 0.05 s of its length, its time is set to
        // 4.765, so only the part after that point repeats. Clips without an entry run to the end
        // and are restarted by the isPlaying check. A clip must be assigned, because clip.length
        // is read every frame.
        if(BGM_Source.clip.length - BGM_Source.time < _loopDetectionTime)
        {
            if (_loopPoints.ContainsKey(BGM_Source.clip.name))
            {
                BGM_Source.time = _loopPoints[BGM_Source.clip.name];
            }
        }

        // The lambda ignores r, so each active BGM button sets the same tagged icon. The icon
        // shows only while music is both playing and unmuted.
        BGMButtons.Where(r => r.gameObject.activeInHierarchy).ToList()
            .ForEach(r =>
            {
                if (BGM_Source.isPlaying && BGM_Source.mute == false)
                {
                    GameObject.FindGameObjectWithTag("BMGCheckMarkIcon").GetComponent<Image>().enabled = true;
                }
                else
                {
                    GameObject.FindGameObjectWithTag("BMGCheckMarkIcon").GetComponent<Image>().enabled = false;
                }

            });

        SFXButtons.Where(r => r.gameObject.activeInHierarchy).ToList()
            .ForEach(r =>
            {
                // The sound effects icon follows only the mute flag, because effects play as
                // one-shots.
                GameObject.FindGameObjectWithTag("SFXCheckMarkIcon").GetComponent<Image>().enabled = SFX_Source.mute == false;
            });
    }

    void Awake()
    {

        // The first instance becomes instance; a later duplicate destroys its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
        InitializeLoopPoints();
    }

    /// <summary>
    /// Maps clip names to loop start times in seconds. Add throws on a repeated key, so each name
    /// may appear once.
    /// </summary>
    private void InitializeLoopPoints()
    {
      _loopPoints = new Dictionary<string, float>();
        _loopPoints.Add("Bgm_Rezero_Title_Demo", 19.667f);
        _loopPoints.Add("Rezero_Puzzle03", 3.822f);
        _loopPoints.Add("Rezero_Puzzle02", 11.359f);
        _loopPoints.Add("BGMClear", 4.765f);
    }
    //Used to play single sound clips.
    public void PlaySingle(AudioClip clip)
    {
        // PlayOneShot at 0.95 volume lets effects overlap instead of cutting each other off.
        SFX_Source.PlayOneShot(clip, .95f);
    }


    //Choose a new clip for BGM

    public void ChangeBGM(AudioClip bgmclip)
    {
        BGM_Source.clip = bgmclip;
        BGM_Source.Play();
    }

    //RandomizeBGM chooses randomly between various audio clips.
    public void RandomizeBGM(params AudioClip[] clips)
    {
        // The integer Random.Range excludes its upper bound, giving 0 to Length-1. An empty array
        // gives index 0 and the lookup throws.
        int randomIndex = Random.Range(0, clips.Length);


        BGM_Source.clip = clips[randomIndex];
        BGM_Source.Play();
    }

    //RandomizeSfx chooses randomly between various audio clips.
    public void RandomizeSFX(params AudioClip[] clips)
    {
        int randomIndex = Random.Range(0, clips.Length);


        SFX_Source.PlayOneShot(clips[randomIndex], .95f);
    }

    public void Mute_BGM()
    {
        AudioSource asrc = BGM_Source.GetComponent<AudioSource>();
        asrc.mute = !asrc.mute;
        // Saves 1 when audio is audible and 0 when it is muted, matching the flipped flag.
        DataController.Instance.SaveBGMPlayerSettings(asrc.mute ? 0 : 1);
    }

    public void Mute_SFX()
    {
        AudioSource asrc = SFX_Source.GetComponent<AudioSource>();
        asrc.mute = !asrc.mute;
        DataController.Instance.SaveSFXPlayerSettings(asrc.mute ? 0 : 1);
    }

}
