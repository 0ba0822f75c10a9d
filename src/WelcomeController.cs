/*
 * Plays time-of-day voice greetings for two menu characters. While no tutorial is on,
 * WelcomeController.Update resets a character's greeting flag whenever the game is outside its
 * menu, works out morning, afternoon or evening from the local hour, and calls that greeting for
 * the character whose menu is showing. Each Character plays at most one greeting per visit: the
 * time-of-day clip if over 18 hours have passed since it last played, otherwise a welcome-back
 * clip if GreetingDelay has passed since the last one. Start fills both characters' clips from
 * Resources, so charData needs at least two entries.
 */
using System;
using UnityEngine;

[Serializable]
public class Character
{
    public Characters charType;
    public GameObject charObject;

    public AudioClip[] goodMorningClips;
    public AudioClip[] goodAfternoonClips;
    public AudioClip[] goodEveningClips;
    public AudioClip[] welcomeBackClips;

    /// <summary>
    /// These start at DateTime.MinValue, so the first greeting of each kind passes the 18-hour
    /// check.
    /// </summary>
    public DateTime goodMorningTime;
    public DateTime goodAfternoonTime;
    public DateTime goodEveningTime;

    /// <summary>
    /// Set after any greeting attempt, which blocks further attempts until WelcomeController.Update
    /// clears it when the game leaves this character's menu.
    /// </summary>
    public bool greetingBool;
    /// <summary>
    /// Starting a day back makes welcome-back eligible from the first check.
    /// </summary>
    public DateTime welcomeBackTime = DateTime.Now - TimeSpan.FromDays(1);
    public DateTime welcomeTime = DateTime.Now - TimeSpan.FromDays(1);

    /// <summary>
    /// Example: the morning clip played 10 hours ago, so it is skipped. If the last welcome-back
    /// was 40 minutes ago, that is over the 30-minute delay, so a welcome-back clip plays instead.
    /// </summary>
    public void PlayGoodMorning()
    {
        if (greetingBool == false)
        {
            //If exceeds 18 hr
            if (DateTime.Now - goodMorningTime > TimeSpan.FromHours(18) && goodMorningClips.Length > 0)
            {
                goodMorningTime = DateTime.Now;

                //Play sound
                SoundManager.instance.RandomizeSFX(goodMorningClips);
            }
            else if(DateTime.Now - welcomeBackTime > WelcomeController.Instance.GreetingDelay)
            {
                welcomeBackTime = DateTime.Now;
                PlayWelcomeBack();
            }


            // Set whether or not a clip played, so each visit makes only one attempt.
            greetingBool = true;

        }
    }

    //---------------------------------//
    public void PlayGoodAfternoon()
    {
        if (greetingBool == false)
        {
            //If exceeds 18 hr
            if (DateTime.Now - goodAfternoonTime > TimeSpan.FromHours(18) && goodAfternoonClips.Length > 0)
            {
                goodAfternoonTime = DateTime.Now;

                //Play sound
                SoundManager.instance.RandomizeSFX(goodAfternoonClips);

            }
            else if (DateTime.Now - welcomeBackTime > WelcomeController.Instance.GreetingDelay)
            {
                welcomeBackTime = DateTime.Now;
                PlayWelcomeBack();
            }


            greetingBool = true;

        }
    }

    //---------------------------------//

    public void PlayGoodEvening()
    {
        if (greetingBool == false)
        {
            //If exceeds 18 hr
            if (DateTime.Now - goodEveningTime > TimeSpan.FromHours(18) && goodEveningClips.Length > 0)
            {
                goodEveningTime = DateTime.Now;

                //Play sound
                SoundManager.instance.RandomizeSFX(goodEveningClips);

            }
            else if (DateTime.Now - welcomeBackTime > WelcomeController.Instance.GreetingDelay)
            {
                welcomeBackTime = DateTime.Now;
                PlayWelcomeBack();
            }


            greetingBool = true;

        }
    }

    /// <summary>
    /// An empty array plays nothing, which avoids RandomizeSFX indexing an empty array.
    /// </summary>
    public void PlayWelcomeBack()
    {
        if(welcomeBackClips.Length > 0)
        SoundManager.instance.RandomizeSFX(welcomeBackClips);
    }

    public void PlayAnimation(string anim)
    {
        // Requires an Animator on charObject; anim names the state to play.
        charObject.GetComponent<Animator>().Play(anim);
    }

}

public class WelcomeController : MonoBehaviour {
    public static WelcomeController Instance;
    public Character[] charData;
    private TimeOfDay timeOfDay;
    public TimeSpan GreetingDelay;
    /// <summary>
    /// The first instance persists. A duplicate is removed at once with DestroyImmediate, before
    /// its Start or Update can run.
    /// </summary>
    void Awake ()
    {
        //Check if instance already exists
        if (Instance)
            DestroyImmediate(gameObject);
        else
        {
            //if not, set instance to this
            Instance = this;

            //sets this to not be destroyed on scene change
            DontDestroyOnLoad(gameObject);
        }


    }
	
	// Update is called once per frame
	void Update () {
        // TutorialController.Instance is read without a null check, so it must exist before this
        // Update runs.
        if (!TutorialController.Instance.tutorialEnabled)
        {
            // Leaving a character's menu lets it greet again on the way back.
            if (GameState.State != State.MainMenuWorlds) charData[0].greetingBool = false;
            if (GameState.State != State.MainMenuNavGacha) charData[1].greetingBool = false;
            // The flags are reset before the greeting runs. In the current menu a flag stays true
            // from frame to frame, so each visit greets once.
            CheckTimeOfDay();
            Greetings();
        }
    }

    // Use this for initialization

    void Start()
    {

        // Thirty minutes is the minimum gap between two welcome-back clips of one character.
        GreetingDelay = new TimeSpan(0, 0, 30, 0);
        // Index 0 is Rem and index 1 is Emilia, and these arrays replace any set in the Inspector.
        // Resources.Load with "as" leaves null if an asset is missing or is not an AudioClip.
        charData[0].charType = Characters.Rem; // Assign The Character
        charData[0].goodMorningClips = new AudioClip[1];
        charData[0].goodMorningClips[0] = Resources.Load("Sounds/SFX/Rem/Rem_009") as AudioClip;
        charData[0].goodAfternoonClips = new AudioClip[1];
        charData[0].goodAfternoonClips[0] = Resources.Load("Sounds/SFX/Rem/Rem_011") as AudioClip;
        charData[0].goodEveningClips = new AudioClip[1];
        charData[0].goodEveningClips[0] = Resources.Load("Sounds/SFX/Rem/Rem_015") as AudioClip;
        charData[0].welcomeBackClips = new AudioClip[2];
        charData[0].welcomeBackClips[0] = Resources.Load("Sounds/SFX/Rem/Rem_012") as AudioClip;
        charData[0].welcomeBackClips[1] = Resources.Load("Sounds/SFX/Rem/Rem_014") as AudioClip;


        // Emilia's goodEveningClips is not set here and keeps its Inspector value. When it is
        // empty, the Length check sends her evening greetings straight to the welcome-back branch.
        charData[1].charType = Characters.Emilia;
        charData[1].goodMorningClips = new AudioClip[1];
        charData[1].goodMorningClips[0] = Resources.Load("Sounds/SFX/Emilia/Emilia_009") as AudioClip;
        charData[1].goodAfternoonClips = new AudioClip[1];
        charData[1].goodAfternoonClips[0] = Resources.Load("Sounds/SFX/Emilia/Emilia_011") as AudioClip;
        charData[1].welcomeBackClips = new AudioClip[3];
        charData[1].welcomeBackClips[0] = Resources.Load("Sounds/SFX/Emilia/Emilia_013") as AudioClip;
        charData[1].welcomeBackClips[1] = Resources.Load("Sounds/SFX/Emilia/Emilia_014") as AudioClip;
        charData[1].welcomeBackClips[2] = Resources.Load("Sounds/SFX/Emilia/Emilia_015") as AudioClip;
    }

    /// <summary>
    /// Hours 5 to 11 are morning, 12 to 18 afternoon, and 19 to 4 evening. At 04:30 the hour is 4,
    /// which falls in evening.
    /// </summary>
    public void CheckTimeOfDay()
    {
        if (DateTime.Now.Hour >= 5 && DateTime.Now.Hour <12)
        {
            timeOfDay = TimeOfDay.Morning;
        }
        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 19)
        {
            timeOfDay = TimeOfDay.Afternoon;
        }
        else if (DateTime.Now.Hour >= 19 || DateTime.Now.Hour < 5)
        {
            timeOfDay = TimeOfDay.Evening;
        }
    }
    /// <summary>
    /// Sends timeOfDay to its greeting method. The value comes from the CheckTimeOfDay call made
    /// just before in Update.
    /// </summary>
    public void Greetings()
    {
        switch(timeOfDay)
        {
            case TimeOfDay.Morning:
                MorningGreetings();
                break;
            case TimeOfDay.Afternoon:
                AfternoonGreetings();
                break;
            case TimeOfDay.Evening:
                EveningGreetings();
                break;
        }
    }
    /// <summary>
    /// Rem greets in MainMenuWorlds and Emilia in MainMenuNavGacha; other states do nothing. The
    /// animation plays only while the flag is false, and the Play call then sets the flag, so the
    /// animation also runs once per visit.
    /// </summary>
    public void EveningGreetings()
    {
        switch (GameState.State)
        {
            case State.MainMenuWorlds:
                if(charData[0].greetingBool == false) //checks whether or not character greeting was activated = no
                    charData[0].PlayAnimation("BOW");

                charData[0].PlayGoodEvening();
                break;

            case State.MainMenuNavGacha:
                if (charData[1].greetingBool == false) //checks whether or not character greeting was activated = no
                    charData[1].PlayAnimation("BOW");

                charData[1].PlayGoodEvening();
                break;

        }
    }
    /// <summary>
    /// Same flow as the evening greetings, except the animation is HAPPY rather than BOW.
    /// </summary>
    public void AfternoonGreetings()
    {
        switch (GameState.State)
        {
            case State.MainMenuWorlds:
                if (charData[0].greetingBool == false) //checks whether or not character greeting was activated = no
                    charData[0].PlayAnimation("HAPPY");

                charData[0].PlayGoodAfternoon();
                break;

            // Emilia greets in the gacha menu, MainMenuNavGacha.
            case State.MainMenuNavGacha:
                if (charData[1].greetingBool == false) //checks whether or not character greeting was activated = no
                    charData[1].PlayAnimation("HAPPY");

                charData[1].PlayGoodAfternoon();
                break;
        }
    }
    public void MorningGreetings()
    {
        switch (GameState.State)
        {
            case State.MainMenuWorlds:
                if (charData[0].greetingBool == false) //checks whether or not character greeting was activated = no
                    charData[0].PlayAnimation("BOW");

                charData[0].PlayGoodMorning();
                break;

            case State.MainMenuNavGacha:
                if (charData[1].greetingBool == false) //checks whether or not character greeting was activated = no
                    charData[1].PlayAnimation("BOW");

                charData[1].PlayGoodMorning();
                break;
        }
    }
}
