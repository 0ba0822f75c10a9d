/*
 * Drives the game through Session taps and timed waits, then checks what the player would see or
 * hear. Visible objects are found with EngineHost.Find and sound names are read from
 * EngineHost.SoundsPlayed. The tests also check the host log, PlayerPrefs and GameState.State.
 * They cover options, queued marketing dialogs, greetings by time of day, push notifications,
 * music, frame rate, character emotes, purchase restore and layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 15-23: options, marketing dialogs, greetings, push notifications, sound, touch and idle,
/// character emotes, restore purchases and the layout helpers.
/// </summary>
public class SystemJobTests
{
    /// <summary>
    /// Path prefix for the dialog objects under the marketing canvas.
    /// </summary>
    const string Dialogs = "Canvas/Marketing/Ads_Dialog/";

    /// <summary>
    /// SoundsPlayed keeps growing for the whole session unless it is cleared. Any earlier play
    /// counts.
    /// </summary>
    static bool Played(string sound) => EngineHost.SoundsPlayed.Contains(sound);

    static string HourPart()
    {
        int hour = DateTime.Now.Hour;
        // Local hours 5 to 11 give morning, 12 to 18 afternoon and all other hours evening. For
        // example, hour 4 gives evening and hour 12 gives afternoon.
        return hour >= 5 && hour < 12 ? "morning" : hour >= 12 && hour < 19 ? "afternoon" : "evening";
    }

    [Fact]
    public void OptionsToggleSoundsSwitchLanguageOpenPagesAndClearTheSavedData()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        session.Tap("OptionsBtn");
        session.Wait(1f);
        Assert.Equal("その他", Session.Text("Canvas/MainMenu/TitleBar/TitleText"));
        session.Tap("WebButton");
        session.Tap("HowToPlayButton");
        // Each page button shows up as an OpenURL line in the host log.
        Assert.Contains("OpenURL: http://tiles.example/", EngineHost.Log);
        Assert.Contains("OpenURL: http://tiles.example/howtoplay", EngineHost.Log);

        session.Tap("SettingsButton");
        session.Wait(0.5f);
        Image bgmMark = EngineHost.Find("SettingsPanel/BGMButton/CheckMark").GetComponent<Image>();
        Image seMark = EngineHost.Find("SettingsPanel/SEButton/CheckMark").GetComponent<Image>();
        // On a fresh profile both check marks start enabled.
        Assert.True(bgmMark.enabled && seMark.enabled);
        session.Tap("BGMButton");
        session.Tap("SEButton");
        session.Wait(0.1f);
        Assert.False(bgmMark.enabled || seMark.enabled);
        // One tap on each button clears both marks and mutes both audio sources.
        Assert.True(SoundManager.instance.BGM_Source.mute && SoundManager.instance.SFX_Source.mute);
        session.Tap("BGMButton");
        session.Wait(0.1f);
        // A second music tap turns music back on, leaving only sound effects muted.
        Assert.True(bgmMark.enabled);

        // The choices are kept: the next launch starts with the sounds muted and their check mark off.
        session.Load();
        // Load reloads PlayerPrefs in the same data folder, so the choices survive the restart:
        // effects muted, music playing.
        Assert.True(SoundManager.instance.SFX_Source.mute);
        Assert.False(SoundManager.instance.BGM_Source.mute);
        session.ToEpisodes();
        session.Tap("OptionsBtn");
        session.Wait(1f);
        session.Tap("SettingsButton");
        session.Wait(0.5f);
        Assert.False(EngineHost.Find("SettingsPanel/SEButton/CheckMark").GetComponent<Image>().enabled);

        // English: back to the title, and the menus speak English.
        session.Tap("LanguageButton");
        session.Wait(0.5f);
        // Switching language sends the player back to the title screen. After that the title bar
        // text differs from the Japanese text checked earlier.
        Assert.True(Session.Shows("Canvas/SplashScreen/TapToStart"));
        session.ToEpisodes();
        Assert.Equal("Gallery", Session.Text("Canvas/MainMenu/TitleBar/TitleText"));
        session.Tap("OptionsBtn");
        session.Wait(1f);
        session.Tap("TitleButton");
        session.Wait(0.5f);
        Assert.True(Session.Shows("Canvas/SplashScreen/TapToStart"));

        session.ToEpisodes();
        session.Tap("OptionsBtn");
        session.Wait(1f);
        session.Tap("SettingsButton");
        session.Tap("ClearDataButton");
        session.Load();
        session.Tap("TapToStart");
        session.Wait(1f);
        // After the data is cleared and the game restarted, TapToStart leads into the opening
        // scene as for a new player, not to the episode list.
        Assert.True(Session.Shows("Canvas/OpeningScenePanel/OpeningScene"));
    }

    [Fact]
    public void AQueuedDialogShowsWithItsCharacterAndItsButtonActs()
    {
        // A stored free-draw timer that has run out gives a draw and queues Dialog2 for the episode list.
        var session = Session.Returning(() => PlayerPrefs.SetString("free_spin_timer", DateTime.Now.AddDays(-2).ToString("o")));
        session.ToEpisodes();
        session.Wait(0.5f);
        Assert.True(Session.Shows(Dialogs + "Dialog2"));
        Assert.Equal("無料ガチャが引けるようになりました", Session.Text(Dialogs + "Dialog2/Message"));
        Assert.True(Session.Shows("Canvas/Marketing/CharacterSprites/Rem"));

        session.Tap(Dialogs + "Dialog2/ActionButton");
        session.Wait(1f);
        // The action button closes the dialog panel and its character sprite, switches the state
        // to the gacha menu and shows that panel.
        Assert.False(Session.Shows("Canvas/Marketing/Ads_Dialog"));
        Assert.False(Session.Shows("Canvas/Marketing/CharacterSprites/Rem"));
        Assert.Equal(State.MainMenuNavGacha, GameState.State);
        Assert.True(Session.Shows("Canvas/MainMenu/GachaPanel"));
    }

    [Fact]
    public void QueuedDialogsWaitForTheirStateShowOneAtATimeAndNotDuringATutorial()
    {
        var session = Session.Returning();
        MarketingController marketing = MarketingController.Instance;
        // Each message waits for its state. Dialog3 is queued before Dialog2 for the same state.
        marketing.AddMessage("Dialog1", State.MainMenuLevels);
        marketing.AddMessage("Dialog3", State.MainMenuWorlds);
        marketing.AddMessage("Dialog2", State.MainMenuWorlds);
        session.Wait(0.5f);
        // Still on the title, no queued state matches, so nothing shows.
        Assert.False(Session.Shows("Canvas/Marketing/Ads_Dialog"));

        session.ToEpisodes();
        Assert.True(Session.Shows(Dialogs + "Dialog3"));
        // Only the first message queued for the episode list appears; the other waits.
        Assert.False(Session.Shows(Dialogs + "Dialog2") || Session.Shows(Dialogs + "Dialog1"));
        session.Tap(Dialogs + "Dialog3/CloseButton");
        session.Wait(1f);
        Assert.True(Session.Shows(Dialogs + "Dialog2"));
        Assert.False(Session.Shows(Dialogs + "Dialog3") || Session.Shows(Dialogs + "Dialog1"));
        session.Tap(Dialogs + "Dialog2/CloseButton");
        session.Wait(1f);
        Assert.False(Session.Shows("Canvas/Marketing/Ads_Dialog"));

        // Dialog1 waits for the level list, which opening an episode brings up.
        session.Tap("Episode 1_button");
        session.Wait(1f);
        Assert.True(Session.Shows(Dialogs + "Dialog1"));

        // A first launch: the opening and the tutorial run undisturbed.
        var first = new Session();
        MarketingController.Instance.AddMessage("Dialog1", State.OpeningScene);
        first.Tap("TapToStart");
        first.Wait(2f);
        Assert.Equal(State.OpeningScene, GameState.State);
        Assert.False(Session.Shows("Canvas/Marketing/Ads_Dialog"));
    }

    [Fact]
    public void RemAndEmiliaGreetForTheHourOfTheDay()
    {
        // The part of day is taken before the game starts, so it matches the hour the greeting
        // uses.
        string part = HourPart();
        var session = Session.Returning();
        session.Tap("TapToStart");
        session.Wait(0.2f);
        Animator rem = EngineHost.Find("WorldPanel/Rem").GetComponent<Animator>();
        Assert.True(Played(part == "morning" ? "Rem_009" : part == "afternoon" ? "Rem_011" : "Rem_015"));
        // The afternoon greeting plays HAPPY and the other parts of the day play BOW.
        Assert.True(rem.GetCurrentAnimatorStateInfo(0).IsName(part == "afternoon" ? "HAPPY" : "BOW"));

        session.Tap("GachaBtn");
        session.Wait(1f);
        // Emilia has no evening voice: in the evening she welcomes the player back.
        string[] emilia = part == "morning" ? new[] { "Emilia_009" } : part == "afternoon" ? new[] { "Emilia_011" }
            : new[] { "Emilia_013", "Emilia_014", "Emilia_015" };
        Assert.True(emilia.Any(Played), "Emilia greets in the gacha menu in the " + part);
    }

    [Fact]
    public void BackOnTheEpisodeListRemWelcomesBackAfter30MinutesAndGreetsForTheHourAfter18Hours()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        // The first entry of the welcome data; the loop below rewrites its greeting times.
        Character rem = WelcomeController.Instance.charData[0];
        string hourClip = HourPart() == "morning" ? "Rem_009" : HourPart() == "afternoon" ? "Rem_011" : "Rem_015";
        Assert.True(Played(hourClip));

        // The player leaves the episode list and comes back; the greeting times say how long ago.
        foreach ((double hours, double minutes) in new[] { (0.0, 29.0), (0.0, 31.0), (19.0, 5.0) })
        {
            session.Tap("OptionsBtn");
            session.Wait(0.5f);
            // All three greeting times get the same age, so whichever part of day it is, the same
            // age applies.
            rem.goodMorningTime = rem.goodAfternoonTime = rem.goodEveningTime = DateTime.Now.AddHours(-hours);
            rem.welcomeBackTime = DateTime.Now.AddMinutes(-minutes);
            // Clearing here means only sounds from the return to the list are counted.
            EngineHost.SoundsPlayed.Clear();
            session.Tap("GameBtn");
            session.Wait(0.5f);
            Assert.Equal(hours > 18, Played(hourClip));
            Assert.Equal(hours < 18 && minutes > 30, Played("Rem_012") || Played("Rem_014"));
        }
    }

    [Fact]
    public void AnOpenedFreeSpinNotificationAddsASpinAndOpensTheGachaMenu()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        // An opened notification without the freespin key grants nothing.
        OneSignal.DeliverOpened("News", new Dictionary<string, object>());
        // A notification that only arrives grants nothing until it is opened.
        OneSignal.DeliverReceived("A free draw", new Dictionary<string, object> { ["freespin"] = "true" });
        session.Wait(0.5f);
        Assert.Equal(State.MainMenuWorlds, GameState.State);
        // A notification that only arrives leaves the counter at 0 and the state on the episode
        // list.
        Assert.Equal(0, PlayerPrefs.GetInt("free_spin"));

        OneSignal.DeliverOpened("A free draw", new Dictionary<string, object> { ["freespin"] = "true" });
        session.Wait(1f);
        // Opening it raises the counter to 1 and moves to the gacha menu, where the free draw
        // button and its price text appear.
        Assert.Equal(1, PlayerPrefs.GetInt("free_spin"));
        Assert.Equal(State.MainMenuNavGacha, GameState.State);
        Assert.True(Session.Shows("Canvas/MainMenu/GachaPanel/GachaPurchaseButton/FreeSpinButton"));
        Assert.Equal("無料", Session.Text("Canvas/MainMenu/GachaPanel/GachaPurchaseButton/Price/Text"));

        // Any value grants the spin, a number too.
        OneSignal.DeliverOpened("A free draw", new Dictionary<string, object> { ["freespin"] = "1" });
        session.Wait(1f);
        // Grants add up, so the counter reaches 2.
        Assert.Equal(2, PlayerPrefs.GetInt("free_spin"));
    }

    [Fact]
    public void MusicFollowsTheScreenTapsSoundAndMutedMusicKeepsRunning()
    {
        var session = Session.Returning();
        AudioSource music = SoundManager.instance.BGM_Source;
        Assert.Equal("Bgm_Rezero_Title_Demo", music.clip.name);
        session.ToEpisodes();
        Assert.True(Played("StartMenu_Sound"));
        session.OpenStage(1, 1);
        session.StartStage();
        // Stage music is one of two tracks.
        Assert.Contains(music.clip.name, new[] { "Rezero_Puzzle02", "Rezero_Puzzle03" });
        Assert.True(Played("StageStart_Sound"));

        session.Tap("PauseButton");
        session.Tap("BGMToggle");
        float time = music.time;
        session.Wait(1f);
        Assert.True(music.mute && music.isPlaying);
        // Muting from the pause menu silences the track without stopping it. Its time still moves
        // about 1 s, within 0.1 s either way.
        Assert.InRange(music.time, time + 0.9f, time + 1.1f);
    }

    [Fact]
    public void MusicWithALoopPointJumpsBackNearItsEndAndOtherMusicStartsAgainFromZero()
    {
        var session = Session.Returning();
        AudioSource music = SoundManager.instance.BGM_Source;
        // The title music (60 s) loops from 19.667 s, also at the idle frame rate.
        session.Wait(61f);
        Assert.Equal("Bgm_Rezero_Title_Demo", music.clip.name);
        Assert.InRange(music.time, 19.667f, 21f);

        session.ToEpisodes();
        session.OpenStage(1, 1);
        session.StartStage();
        session.Tap("PauseButton");
        session.Tap("QuitButton");
        Assert.Equal("GameOver_BGM", music.clip.name);
        session.Wait(31f);
        Assert.True(music.isPlaying);
        // The game-over music keeps playing after 31 s. Its time lying within the first 1.1 s
        // shows it restarted from zero rather than from a loop point.
        Assert.InRange(music.time, 0f, 1.1f);
    }

    [Fact]
    public void ATapShowsItsEffectForHalfASecondAndTheFrameRateDrops10SecondsAfterTheLastTap()
    {
        var session = Session.Returning();
        // The game idles at 15 frames per second from launch.
        Assert.Equal(15, Application.targetFrameRate);
        Transform taps = EngineHost.Find("Canvas/ScreenTaps").transform;
        session.Tap("TapToStart");
        session.Wait(0.3f);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal("TapEffect(Clone)", taps.GetChild(0).name);
        session.Wait(0.3f);
        // The tap raises the rate to 60 and adds an effect under ScreenTaps. The effect is gone
        // 0.6 s later.
        Assert.Equal(0, taps.childCount);

        session.Wait(5f);
        session.Tap("TitleText");
        session.Wait(6f);
        // Traced: the second tap comes 5.6 s after the first. At this check 11.6 s have passed
        // since the first tap but only 6 s since the second, so the rate is still 60. This shows
        // the second tap restarted the 10 s count.
        Assert.Equal(60, Application.targetFrameRate);
        session.Wait(5f);
        // 11 s after the last tap, the rate is back to 15.
        Assert.Equal(15, Application.targetFrameRate);
    }

    [Fact]
    public void ATappedIdleCharacterPlaysAnEmoteAndABusyOneCarriesOn()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        session.Wait(1.5f);
        Animator rem = EngineHost.Find("WorldPanel/Rem").GetComponent<Animator>();
        // After 1.5 s on the episode list the character is idle.
        Assert.True(rem.GetCurrentAnimatorStateInfo(0).IsName("IDLE"));

        session.Tap("Rem");
        // The chosen emote is saved to compare against after the second tap.
        AnimatorStateInfo emote = rem.GetCurrentAnimatorStateInfo(0);
        Assert.True(emote.IsName("HAPPY") || emote.IsName("BOW"));
        session.Wait(0.5f);
        session.Tap("Rem");
        Assert.Equal(emote.shortNameHash, rem.GetCurrentAnimatorStateInfo(0).shortNameHash);
        // A tap 0.5 s into the emote neither restarts it nor changes it. The state is the same and
        // more than 40 % played.
        Assert.True(rem.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.4f);
        session.Wait(1f);
        // When the emote ends the character returns to idle.
        Assert.True(rem.GetCurrentAnimatorStateInfo(0).IsName("IDLE"));
    }

    [Fact]
    public void RestoreShowsTheFadeThenTheFinishMessageWhichCloses()
    {
        var session = Session.Returning();
        session.Tap("RestoreButton");
        Assert.True(Session.Shows("Canvas/FadePanel"));
        // Restore brings up the fade and the finish dialog together.
        Assert.True(Session.Shows("Canvas/FadePanelDialog"));
        Assert.Equal("購入の復元が終わりました。", Session.Text("Canvas/FadePanelDialog/Message"));

        session.Tap("FadePanelDialog/CloseButton");
        Assert.False(Session.Shows("Canvas/FadePanelDialog") || Session.Shows("Canvas/FadePanel"));
        // Closing the dialog hides both panels and no errors are logged.
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheCutscenePanelTakesTheCanvasTurnedAndTheCutsceneTypesItsLines()
    {
        var session = Session.Returning();
        var panel = (RectTransform)EngineHost.Find("Canvas/CutscenePanel").transform;
        var canvas = (RectTransform)EngineHost.Find("Canvas").transform;
        // With the default canvas the panel measures 1920 by 1080.
        Assert.Equal(new Vector2(1920f, 1080f), panel.sizeDelta);
        canvas.sizeDelta = new Vector2(1200f, 1600f);
        session.Wait(0.1f);
        // On a portrait canvas of 1200 by 1600 the panel takes the canvas size with width and
        // height swapped.
        Assert.Equal(new Vector2(1600f, 1200f), panel.sizeDelta);

        session.ToEpisodes();
        CutsceneController.Instance.BeginCutscene(1);
        var shown = new List<string>();
        // The frames are stepped one at a time for 240 frames. Each change of the story text is
        // recorded once.
        for (int frame = 0; frame < 240; frame++)
        {
            EngineHost.Step();
            string text = Session.Text("Canvas/CutscenePanel/Cutscene1/StoryText");
            if (shown.LastOrDefault() != text)
                shown.Add(text);
        }
        // Starting from the first one-character text, the next three recorded texts grow by one
        // character each.
        Assert.Equal(new[] { "エ", "エピ", "エピソ" }, shown.SkipWhile(t => t != "エ").Take(3));
        Assert.Contains("エピソード1 完", shown);
        // A later line also starts again from a single character.
        Assert.Contains("記", shown);
        Assert.Contains("記憶の絵画がひとつ戻った", shown);
        // The typing sound plays exactly twice in these 240 frames.
        Assert.Equal(2, EngineHost.SoundsPlayed.Count(s => s == "TypeSound1"));
    }

    [Fact]
    public void ACollectionButtonShowsItsPictureOnlyWhileInView()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        session.Tap("CollectionBtn");
        session.Wait(1f);
        GameObject button = EngineHost.Find("Collection_1");
        GameObject thumbnail = button.transform.Find("view/Thumbnail").gameObject;
        Assert.True(thumbnail.activeInHierarchy);

        // Dragged up out of the view, and back.
        EngineHost.Drag(0f, 2500f);
        session.Wait(0.1f);
        // Dragged 2500 units up, the button leaves the view and its thumbnail is switched off.
        Assert.False(thumbnail.activeSelf);
        EngineHost.Drag(0f, -2500f);
        session.Wait(0.1f);
        // Dragging back switches the thumbnail on again.
        Assert.True(thumbnail.activeSelf);
    }
}
