/*
 * Drives the menu flow end to end through a Session that taps named scene objects and advances
 * game time, then checks each screen through EngineHost lookups, GameState.State and saved
 * progress. A test starts either with new Session(), which has to go through the title, the
 * opening and the tutorial, or with Session.Returning, which can take a callback that writes
 * PlayerPrefs entries for the progress under test. The assertions read shared singletons such as
 * DataController.Instance, SoundManager.instance and TutorialController.Instance, so each test
 * depends on the session it creates having set them up. Several tests end by requiring
 * EngineHost.Errors to be empty, so any logged error fails the flow.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1-6: title, opening story, gameplay tutorial, episode list, stage list, stage start; and the
/// lock rules those menus rest on.
/// </summary>
public class MenuJobTests
{
    /// <summary>
    /// Reads the Button's interactable flag, so a button that is visible but locked reads false;
    /// whether something is on screen is checked separately with Session.Shows.
    /// </summary>
    static bool On(string path) => EngineHost.Find(path).GetComponent<Button>().interactable;

    /// <summary>
    /// Compares the assigned sprite by its asset name, so star and badge checks read as names like
    /// "Star_01_on" rather than as object references.
    /// </summary>
    static string Sprite(string path) => EngineHost.Find(path).GetComponent<Image>().sprite.name;

    // Title tap, then each of Puck's eleven lines is waited for and tapped away.
    static void PlayOpening(Session session)
    {
        session.Tap("TapToStart");
        for (int line = 0; line < 11; line++)
        {
            // Eight seconds is enough for a line to be typed in full, as the opening test checks,
            // so each tap lands on a finished line.
            session.Wait(8f);
            session.Tap("OpeningScene");
        }
    }

    /// <summary>
    /// Uses the same pattern as the opening: wait out the typing of one tutorial line, then tap the
    /// dialogue once to move to the next.
    /// </summary>
    static void NextTutorialLine(Session session)
    {
        session.Wait(8f);
        session.Tap("TutorialDialogue");
    }

    [Fact]
    public void TitleLoadsDataAndProgressPlaysTheTitleMusicAndATapStarts()
    {
        // A returning session already has episode 1 stage 1 completed, which the next assertions
        // confirm, so the first tap goes to the episode list and not to the opening.
        var session = Session.Returning();

        Assert.Equal(3, DataController.Instance.worldData.Length);
        Assert.True(DataController.Instance.worldData[0].levels[0].playerData.completed);
        Assert.True(Session.Shows("SplashScreen/TapToStart"));
        Assert.False(Session.Shows("MainMenu"));
        // The title track has to be playing already on the splash screen, before any tap.
        AudioSource music = SoundManager.instance.BGM_Source;
        Assert.True(music.isPlaying);
        Assert.Equal("Bgm_Rezero_Title_Demo", music.clip.name);

        // ToEpisodes goes past the title, so the splash is gone, the state is MainMenuWorlds and
        // the start sound is recorded.
        session.ToEpisodes();
        Assert.False(Session.Shows("SplashScreen"));
        Assert.True(Session.Shows("Episode 1_button"));
        Assert.Equal(State.MainMenuWorlds, GameState.State);
        Assert.Contains("StartMenu_Sound", EngineHost.SoundsPlayed);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OpeningTypesPucksLinesWithThePictureAndHandsOverToTheTutorial()
    {
        // A session with no saved progress, so the first title tap leads into the opening scene
        // rather than to the episodes.
        var session = new Session();
        session.Tap("TapToStart");
        session.Wait(0.3f);
        Assert.Equal(State.OpeningScene, GameState.State);
        Assert.True(Session.Shows("OpeningScenePanel/OpeningScene"));
        Assert.Equal("パック", Session.Text("OpeningScene/Name"));
        // After only 0.3 s the line is still being typed.
        string typed = Session.Text("OpeningScene/Text");
        Assert.NotEmpty(typed);
        // xUnit takes the expected start first, so this checks that the typed text is a prefix of
        // the full first line, and the next assertion checks it is not the whole line yet.
        Assert.StartsWith(typed, "や、初めまして。見習いくん");
        Assert.NotEqual("や、初めまして。見習いくん", typed);

        session.Wait(8f);
        Assert.Equal("や、初めまして。見習いくん", Session.Text("OpeningScene/Text"));
        Assert.True(Session.Shows("OpeningScene/NextIcon"));
        session.Tap("OpeningScene");
        session.Wait(8f);
        Assert.Equal("ボクの名前はパック。\u3000\u3000\u3000よろしくー♪", Session.Text("OpeningScene/Text"));
        // Each pass checks that the picture is still hidden on the line now shown and then
        // advances one line, so after four passes, starting from the second line, the sixth line
        // is on screen.
        for (int line = 2; line < 6; line++)
        {
            Assert.False(Session.Shows("OpeningScene/Picture"));
            session.Tap("OpeningScene");
            session.Wait(8f);
        }
        // Line 6 carries {OPEN_PICTURE}.
        Assert.True(Session.Shows("OpeningScene/Picture"));
        // Five more taps take the sixth line to the eleventh and last, whose text the next
        // assertion checks.
        for (int line = 6; line < 11; line++)
        {
            session.Tap("OpeningScene");
            session.Wait(8f);
        }
        Assert.StartsWith("詳しい方法は", Session.Text("OpeningScene/Text"));
        // A tap on the last line ends the opening, and the tutorial dialogue takes its place with
        // its own speaker and first line.
        session.Tap("OpeningScene");
        session.Wait(8f);

        Assert.False(Session.Shows("OpeningScenePanel/OpeningScene"));
        Assert.Equal(State.Tutorial, GameState.State);
        Assert.True(Session.Shows("TutorialPanel/TutorialDialogue"));
        Assert.Equal("レム", Session.Text("TutorialDialogue/Name"));
        Assert.Equal("これからはレムが案内を担当させていただきます。", Session.Text("TutorialDialogue/Text"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TutorialGuidesThroughStageOneWithOtherButtonsOffAndEndsWithTheLocksAsTheyWere()
    {
        var session = new Session();
        // After the opening, two tutorial lines are advanced and the menu gets two seconds to
        // settle before the locks are checked.
        PlayOpening(session);
        NextTutorialLine(session);
        NextTutorialLine(session);
        session.Wait(2f);
        // While the tutorial guides toward Episode 1, the other menu buttons stay
        // non-interactable.
        Assert.False(On("GameBtn"));
        Assert.False(On("EpisodeButton"));
        Assert.False(On("Episode 2_button"));
        // Nor does the episode list scroll.
        Vector3 list = Session.Game.worldParentPanel.localPosition;
        // A 500-unit vertical drag must leave the list's local position unchanged.
        EngineHost.Drag(0f, 500f);
        Assert.Equal(list, Session.Game.worldParentPanel.localPosition);
        session.Tap("Episode 1_button");
        NextTutorialLine(session);
        session.Wait(2f);
        // The guided stage is stage 1, so stage 2 stays off during the tutorial.
        Assert.False(On("ステージ 2_button"));
        session.Tap("ステージ 1_button");
        session.Wait(2f);
        session.Tap("StartBtn");
        session.Wait(3f);
        // During guided play the pause, hint and help buttons are all off.
        Assert.False(On("PauseButton") || On("HintButton") || On("HelpButton"));
        NextTutorialLine(session);
        NextTutorialLine(session);

        // Only tile 5 moves at first, although 4 also touches the hole.
        Vector3 four = EngineHost.Find("Number_4").transform.localPosition;
        // A tap on tile 4 neither moves it nor counts as a move, so the move counter stays at 0.
        session.Tap("Number_4");
        session.Wait(1f);
        Assert.Equal(four, EngineHost.Find("Number_4").transform.localPosition);
        Assert.Equal(0, Session.Game.currentMoves);
        session.Tap("Number_5");
        NextTutorialLine(session);
        session.Wait(2f);
        session.Tap("Number_6");
        // After tile 6 the board is solved; ten seconds covers the clear animation and the opening
        // of the picture viewer.
        session.Wait(10f);
        Assert.True(Session.Shows("CollectionViewer/Image"));
        // Closing the viewer, then NextButton and NextBtn, takes the tutorial from the picture
        // through the results back to the stage list, with one dialogue line at each guided step.
        session.Tap("Close");
        NextTutorialLine(session);
        session.Wait(2f);
        session.Tap("NextButton");
        session.Wait(2f);
        session.Tap("NextBtn");
        NextTutorialLine(session);
        session.Wait(2f);

        // When the tutorial ends its flag is cleared and every gameplay button it disabled becomes
        // interactable again.
        Assert.False(TutorialController.Instance.tutorialEnabled);
        Assert.False(Session.Shows("TutorialPanel/TutorialDialogue"));
        Assert.True(DataController.Instance.worldData[0].levels[0].playerData.completed);
        Assert.True(On("GameBtn"));
        Assert.All(TutorialController.Instance.GamePlayButtons, r => Assert.True(r.interactable));
        Assert.True(On("ステージ 2_button"));
        // Stage 3 is still locked: a tap on it lands on its lock.
        Assert.True(Session.Shows("ステージ 3_button/content/LockPanelButton"));
        // Tapping a locked stage opens the locked panel and not the stage start modal.
        session.Tap("ステージ 3_button");
        session.Wait(1f);
        Assert.True(Session.Shows("LockedEpPanel"));
        Assert.False(Session.Shows("GameStartPanel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EpisodeListShowsNamesLocksAndAGreetingAndAnEpisodeOpensItsStages()
    {
        // Returning progress: only episode 1 stage 1 is completed at this point.
        var session = Session.Returning();
        session.ToEpisodes();

        Assert.Equal("Episode 1", Session.Text("Episode 1_button/content/Name"));
        Assert.Equal("Episode 3", Session.Text("Episode 3_button/content/Name"));
        // Episode 2 is open with no purchase overlay, while episode 3 is off and carries the
        // purchase lock.
        Assert.True(On("Episode 2_button"));
        Assert.False(Session.Shows("Episode 2_button/content/LockPanelPurchaseButton"));
        Assert.False(On("Episode 3_button"));
        Assert.True(Session.Shows("Episode 3_button/content/LockPanelPurchaseButton"));
        // Any of three voice clips is accepted, so the test does not depend on which greeting is
        // played.
        Assert.Contains(EngineHost.SoundsPlayed, s => s == "Rem_009" || s == "Rem_011" || s == "Rem_015");

        session.Tap("Episode 2_button");
        session.Wait(1f);
        Assert.Equal(State.MainMenuLevels, GameState.State);
        // currentWorld counts from 1: the second episode button sets it to 2.
        Assert.Equal(2, Session.Game.currentWorld);
        Assert.False(Session.Shows("WorldCollectionView"));
        // Each episode lists four stage buttons under the level panel's content.
        Assert.Equal(4, Enumerable.Range(1, 4).Count(i => Session.Shows("LevelPanel/Viewport/Content/ステージ " + i + "_button")));
        // Stage thumbnails are named by episode and stage, here episode 2 stage 1.
        Assert.Equal("ep2_1", Sprite("ステージ 1_button/content/Image"));
        Assert.Contains("Episode_Sound", EngineHost.SoundsPlayed);
    }

    [Fact]
    public void StageListShowsStarsBadgesAndLocks()
    {
        var session = Session.Returning(() =>
        {
            // Seeds stage 2 as unlocked and completed with a score of 15000, which shows below as
            // one star on and the second off.
            PlayerPrefs.SetInt("normal_1_2_highest_score", 15000);
            PlayerPrefs.SetInt("normal_1_2_unlocked", 1);
            PlayerPrefs.SetInt("normal_1_2_completed", 1);
        });
        session.ToEpisodes();
        session.Tap("Episode 1_button");
        session.Wait(1f);

        Assert.Equal("ステージ 1", Session.Text("ステージ 1_button/content/Name"));
        // Stage 1 from the returning data has its third star on and carries EpComplete, while
        // stage 2 with one star carries EpClear instead.
        Assert.Equal("Star_01_on", Sprite("ステージ 1_button/content/Star3"));
        Assert.True(Session.Shows("ステージ 1_button/content/EpComplete"));
        Assert.Equal("Star_01_on", Sprite("ステージ 2_button/content/Star1"));
        Assert.Equal("Star_01_off", Sprite("ステージ 2_button/content/Star2"));
        Assert.True(Session.Shows("ステージ 2_button/content/EpClear"));
        Assert.False(Session.Shows("ステージ 2_button/content/EpComplete"));
        // Completing stage 2 unlocks stage 3, which is interactable, marked new and has no lock
        // overlay.
        Assert.True(On("ステージ 3_button"));
        Assert.True(Session.Shows("ステージ 3_button/content/EpNew"));
        Assert.False(Session.Shows("ステージ 3_button/content/LockPanelButton"));
        // Stage 4 stays locked because stage 3 is not completed, and a locked stage does not show
        // the new badge.
        Assert.False(On("ステージ 4_button"));
        Assert.True(Session.Shows("ステージ 4_button/content/LockPanelButton"));
        Assert.False(Session.Shows("ステージ 4_button/content/EpNew"));
    }

    [Fact]
    public void StageStartShowsTheRecordTogglesHintsAndClosesOrStarts()
    {
        var session = Session.Returning(() =>
        {
            // Seeds the stage 1 record: 12 moves, 75.5 s and played with hints.
            PlayerPrefs.SetInt("normal_1_1_moves_taken", 12);
            PlayerPrefs.SetFloat("normal_1_1_time_taken", 75.5f);
            PlayerPrefs.SetInt("normal_1_1_showhints", 1);
        });
        session.ToEpisodes();
        session.OpenStage(1, 1);

        Assert.True(Session.Shows("GameStartPanel/GameStartModal"));
        Assert.Equal("Episode 1", Session.Text("GameStartModal/EpisodeName"));
        Assert.Equal("ステージ 1", Session.Text("GameStartModal/LevelName"));
        Assert.Equal("12", Session.Text("GameStartModal/RecordMoves"));
        // 75.5 s shows as 01:15, that is 1 minute and 15 whole seconds with the fraction dropped.
        Assert.Equal("01:15", Session.Text("GameStartModal/RecordTime"));
        // The record was played with hints: the icon the results also use for hints on.
        Assert.Same(Session.Game.btnHintIconOffSprite, EngineHost.Find("GameStartModal/HintsIcon").GetComponent<Image>().sprite);
        // The returning data's stage 1 record shows all three stars in the modal.
        Assert.Equal(new[] { "Star_01_on", "Star_01_on", "Star_01_on" }, new[] { 1, 2, 3 }.Select(i => Sprite("GameStartModal/Star" + i)));

        Assert.Equal("CheckMark_on", Sprite("HintToggle/CheckMark"));
        // One toggle tap turns hints off both in the live settings and in the saved
        // playersettings_showhints key, and swaps the check mark sprite; a second tap restores it.
        session.Tap("HintToggle");
        session.Wait(0.1f);
        Assert.False(DataController.Instance.playerSettings.showhints);
        Assert.Equal(0, PlayerPrefs.GetInt("playersettings_showhints"));
        Assert.Equal("CheckMark_off", Sprite("HintToggle/CheckMark"));
        session.Tap("HintToggle");
        session.Wait(0.1f);
        Assert.True(DataController.Instance.playerSettings.showhints);
        Assert.Equal("CheckMark_on", Sprite("HintToggle/CheckMark"));

        // Closing the modal returns to the stage list with the stage still selectable.
        session.Tap("GameStartModal/CloseButton");
        session.Wait(1f);
        Assert.False(Session.Shows("GameStartPanel"));
        Assert.True(On("ステージ 1_button"));

        session.Tap("ステージ 1_button");
        session.Wait(1f);
        // StartStage leaves the menus for the game panel in Play state.
        session.StartStage();
        Assert.True(Session.Shows("GamePanel"));
        Assert.False(Session.Shows("MainMenu"));
        Assert.False(Session.Shows("GameStartPanel"));
        Assert.Equal(State.Play, GameState.State);
        // Eight active pieces: a nine-cell board less the hole.
        Assert.Equal(8, Session.Game.pieces.Count(p => p.activeSelf));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StagesUnlockInOrderStageOneWaitsForTheEpisodeBeforeAndALockOpensTheLockedEpisodePanel()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        // Opens episode 2's stage list and taps its stage 1, which is locked in the returning
        // data.
        session.OpenStage(2, 1);
        // Episode 1 stage 4 is not completed: episode 2 stage 1 is locked, and tapping it opens nothing.
        Assert.False(On("ステージ 1_button"));
        Assert.False(Session.Shows("GameStartPanel"));
        // The tap goes to the lock overlay, which opens the locked episode modal and hides the
        // guide figure until the modal is closed.
        session.Tap("ステージ 1_button/content/LockPanelButton");
        session.Wait(1f);
        Assert.True(Session.Shows("LockedEpPanel/LockedEpModal"));
        Assert.False(Session.Shows("WorldPanel/Rem"));
        session.Tap("LockedEpModal/CloseButton");
        session.Wait(1f);
        Assert.False(Session.Shows("LockedEpPanel"));
        Assert.True(Session.Shows("WorldPanel/Rem"));

        // Stage 3 completed opens stage 4; episode 1 stage 4 completed opens episode 2 stage 1
        // (whichever list is shown first), but not its stage 2.
        session.Load(() =>
        {
            foreach (int stage in new[] { 2, 3 })
            {
                PlayerPrefs.SetInt("normal_1_" + stage + "_highest_score", 250000);
                PlayerPrefs.SetInt("normal_1_" + stage + "_unlocked", 1);
                PlayerPrefs.SetInt("normal_1_" + stage + "_completed", 1);
            }
        });
        session.ToEpisodes();
        session.OpenStage(1, 4);
        Assert.True(Session.Shows("GameStartPanel/GameStartModal"));

        session.Load(() =>
        {
            PlayerPrefs.SetInt("normal_1_4_highest_score", 250000);
            PlayerPrefs.SetInt("normal_1_4_unlocked", 1);
            PlayerPrefs.SetInt("normal_1_4_completed", 1);
        });
        session.ToEpisodes();
        session.Tap("Episode 2_button");
        session.Wait(1f);
        Assert.True(On("ステージ 1_button"));
        Assert.False(Session.Shows("ステージ 1_button/content/LockPanelButton"));
        Assert.False(On("ステージ 2_button"));
    }

    [Fact]
    public void ALockedEpisodeLeadsThroughTheSalesAndBuyPanelsToTheStoreWhichAnswersUnpaid()
    {
        var session = Session.Returning();
        session.ToEpisodes();

        // A tap on the locked episode's body does nothing and the list stays in MainMenuWorlds;
        // only its purchase overlay leads on.
        session.Tap("Episode 3_button");
        session.Wait(0.5f);
        Assert.Equal(State.MainMenuWorlds, GameState.State);
        session.Tap("Episode 3_button/content/LockPanelPurchaseButton");
        session.Wait(0.5f);
        Assert.True(Session.Shows("SalesPanel"));
        Assert.False(Session.Shows("WorldPanel/Rem"));
        // The sales panel's purchase button swaps the sales panel for the buy modal.
        session.Tap("SalesPanel/PurchaseButton");
        session.Wait(0.5f);
        Assert.False(Session.Shows("SalesPanel"));
        Assert.True(Session.Shows("BuyEpPanel/BuyEpModal"));
        session.Tap("BuyEpModal/BuyButton");
        session.Wait(0.5f);

        // The store in the test host declines the purchase, as the log line shows, and the flow
        // must back out cleanly: both modals and the fade closed, the guide figure shown again,
        // episode 3 still locked and the rest of the list usable.
        Assert.Contains(EngineHost.Log, line => line.Contains("bundle declined"));
        Assert.False(Session.Shows("BuyEpPanel"));
        Assert.False(Session.Shows("FadePanel"));
        Assert.True(Session.Shows("WorldPanel/Rem"));
        Assert.False(DataController.Instance.worldData[2].unlocked);
        Assert.False(On("Episode 3_button"));
        Assert.True(Session.Shows("Episode 3_button/content/LockPanelPurchaseButton"));
        Assert.True(On("Episode 1_button"));
        Assert.Empty(EngineHost.Errors);
    }
}
