/*
 * Drives the game through a Session from the episodes screen and checks the gacha features by what
 * is shown, by the engine's sound and purchase logs, and by the PlayerPrefs keys left afterwards.
 * Each test seeds PlayerPrefs in the callback it gives Session.Returning or Session.Load, so keys
 * such as free_spin, free_spin_timer and gacha_<id>_unlocked, _completed and _highest_score decide
 * which branch the game takes. Taps, ToResults and Results come from PlayJobTests through the
 * static using. The helpers at the end write a cleared Easy record, reach the Normal results
 * without solving a 4x4 board, and list the names of a transform's children.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayJobTests;

/// <summary>Jobs 11-14 and the rules their branches rest on.</summary>
public class GachaJobTests
{
    /// <summary>
    /// The three taps of one draw, in order: start the free spin, skip the animation, then leave
    /// it. Tests pass this array to Taps with a four-second wait.
    /// </summary>
    static readonly string[] Draw = { "FreeSpinButton", "SkipButton", "GachaAnimation/NextButton" };

    [Fact]
    public void GachaMenuShowsTheCarouselTheListAndEmiliaAndComesBackFromTheUnpaidStore()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        // Counting the sounds first lets the check below look only at sounds played after the
        // gacha menu opened, not at an Emilia_ sound heard earlier.
        int heard = EngineHost.SoundsPlayed.Count;
        Taps(session, 1f, "GachaBtn");
        // The carousel names are sorted before comparing, so only which previews appear is checked
        // here, not their order.
        Assert.Equal(new[] { "g5_preview", "g6_preview" }, Children("GachaPanel/Carousel/Viewport/Content").OrderBy(r => r));
        Assert.Contains(EngineHost.SoundsPlayed.Skip(heard), r => r.StartsWith("Emilia_"));

        Taps(session, 1f, "ListButton");
        // These names are compared unsorted, so this check also fixes the order in which the list
        // shows the pictures: 5 and 6 first, then 4 down to 1.
        Assert.Equal(new[] { "絵画 5_list", "絵画 6_list", "絵画 4_list", "絵画 3_list", "絵画 2_list", "絵画 1_list" }, Children("GachaListModal/Content"));
        // Enumerable.Range(1, 5) yields 1 to 5, so this counts how many of Star1 to Star5 under
        // picture 4's entry are shown, and expects 4 of them.
        Assert.Equal(4, Enumerable.Range(1, 5).Count(i => Session.Shows("絵画 4_list/Star" + i)));
        Taps(session, 1f, "GachaListModal/CloseButton");
        Assert.False(Session.Shows("GachaListPanel"));

        // With no free spin the purchase button goes to the store. The store declines, and the
        // game must come back to the gacha panel with no fade left up and no picture unlocked.
        Taps(session, 1f, "GachaPurchaseButton");
        Assert.Contains(EngineHost.Log, r => r.StartsWith("Purchase of g_") && r.Contains("declined"));
        Assert.False(Session.Shows("FadePanel"));
        Assert.True(Session.Shows("GachaPanel/Emilia"));
        Assert.DoesNotContain(DataController.Instance.gotchaData, r => r.playerData.unlocked);
    }

    [Fact]
    public void OnceEveryPictureIsDrawnTheDrawShowsNoMoreGachaDialog()
    {
        var session = Session.Returning(() =>
        {
            // All six pictures are marked as drawn, so nothing is left to draw.
            for (int id = 1; id <= 6; id++)
                PlayerPrefs.SetInt("gacha_" + id + "_unlocked", 1);
        });
        session.ToEpisodes();
        Taps(session, 1f, "GachaBtn", "GachaPurchaseButton");
        Assert.True(Session.Shows("Marketing/Ads_Dialog/NoMoreGachaDialog"));
        // With nothing left to draw, the dialog is shown in place of any purchase attempt.
        Assert.DoesNotContain(EngineHost.Log, r => r.StartsWith("Purchase of"));
        Taps(session, 1f, "NoMoreGachaDialog/CloseButton");
        Assert.False(Session.Shows("Marketing/Ads_Dialog"));
    }

    [Fact]
    public void FreeSpinDrawsAPictureWithTheGachaAnimationUnlocksItAndQueuesDialog5()
    {
        var session = Session.Returning(() => PlayerPrefs.SetInt("free_spin", 1));
        session.ToEpisodes();
        Taps(session, 1f, "GachaBtn");
        Assert.Equal("無料", Session.Text("GachaPurchaseButton/Price/Text"));

        Taps(session, 1.5f, "FreeSpinButton");
        // The drawn level is kept here so that the checks on its id and its stars use the same
        // draw.
        LevelData drawn = Session.Game.currentGachaLevel;
        Assert.Equal("Gacha_BGM", SoundManager.instance.BGM_Source.clip.name);
        Assert.Equal(0, PlayerPrefs.GetInt("free_spin"));
        Assert.Equal(1, PlayerPrefs.GetInt("gacha_" + drawn.level_id + "_unlocked"));

        Taps(session, 3.5f, "SkipButton");
        // The number of active star objects must equal the drawn level's weighted value.
        Assert.Equal(drawn.weighted, Session.Game.GachaStars.Count(r => r.activeInHierarchy));
        Taps(session, 1f, "GachaAnimation/NextButton");
        Assert.False(Session.Shows("GachaAnimation"));
        Assert.False(Session.Shows("GachaPurchaseButton/FreeSpinButton"));
        Assert.True(Session.Shows("Marketing/Ads_Dialog/Dialog5"));
    }

    [Fact]
    public void TheDailyTimerGivesOneRareSpinOnlyOncePastAndQueuesDialog2AndNoSecondPictureQueuesDialog5()
    {
        // The timestamp is stored in round-trip format. A timer that has only just started must
        // give no spin and must stay exactly as it was stored.
        string now = DateTime.Now.ToString("O");
        var session = Session.Returning(() =>
        {
            PlayerPrefs.SetString("free_spin_timer", now);
            PlayerPrefs.SetInt("gacha_1_unlocked", 1);
        });
        session.ToEpisodes();
        session.Wait(1f);
        Assert.Equal(0, PlayerPrefs.GetInt("free_spin"));
        Assert.Equal(now, PlayerPrefs.GetString("free_spin_timer"));
        Assert.False(Session.Shows("Marketing/Ads_Dialog"));

        // Load starts the game again with a timer two days back, which does give a spin and queues
        // Dialog2.
        session.Load(() => PlayerPrefs.SetString("free_spin_timer", DateTime.Now.AddDays(-2).ToString("O")));
        session.ToEpisodes();
        session.Wait(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("free_spin"));
        Assert.True(Session.Shows("Marketing/Ads_Dialog/Dialog2"));

        Taps(session, 1f, "Dialog2/ActionButton");
        Taps(session, 4f, Draw);
        // Picture 1 was already unlocked, so this draw is not the first picture, and no dialog may
        // follow it.
        Assert.Equal(5, Session.Game.currentGachaLevel.weighted);
        Assert.False(Session.Shows("Marketing/Ads_Dialog"));
    }

    [Fact]
    public void GachaTutorialLeadsFromDialog5ThroughTheEpisodesAndSpecialTabsToTheDrawnPicture()
    {
        var session = Session.Returning(() => PlayerPrefs.SetInt("free_spin", 1));
        session.ToEpisodes();
        Taps(session, 1f, "GachaBtn");
        Taps(session, 4f, Draw);
        int id = Session.Game.currentGachaLevel.level_id;
        // The button for a drawn picture in the special stages is named after its level id.
        string picture = id + "_button";

        // Each line of Rem's is typed in full before a tap moves on.
        Taps(session, 8f, "Dialog5/ActionButton", "TutorialDialogue", "TutorialDialogue");
        // While the tutorial runs, the collection button is locked; it is unlocked again once the
        // tutorial ends, as checked below.
        Assert.False(EngineHost.Find("CollectionBtn").GetComponent<Button>().interactable);
        Taps(session, 8f, "GameBtn");
        Taps(session, 8f, "TutorialDialogue", "TutorialDialogue", "WestButton");
        Assert.True(Session.Shows("GachaCollectionView/Viewport/Content/" + picture));
        Taps(session, 8f, "TutorialDialogue", picture);

        Assert.False(TutorialController.Instance.tutorialEnabled);
        Assert.True(EngineHost.Find("CollectionBtn").GetComponent<Button>().interactable);
        Assert.Equal("Lv " + id, Session.Text("GameStartModal/LevelName"));
    }

    [Fact]
    public void SpecialStagesListTheDrawnPicturesAndPlayEasyOnAShuffledThreeByThreeBoard()
    {
        var session = Session.Returning(() => PlayerPrefs.SetInt("gacha_4_unlocked", 1));
        session.ToEpisodes();
        Taps(session, 1f, "WestButton");
        // Only picture 4 is unlocked, so it is the only entry, and it is marked new because it has
        // not been played yet.
        Assert.Equal(new[] { "4_button" }, Children("GachaCollectionView/Viewport/Content"));
        Assert.True(Session.Shows("4_button/content/EpNew"));

        Taps(session, 1f, "4_button");
        Assert.Equal("Lv 4", Session.Text("GameStartModal/LevelName"));
        Assert.True(Session.Shows("GameStartModal/DifficultyPanel"));
        session.StartStage();
        // A special stage always starts on Easy, and these two values are the board size and
        // shuffle count that Easy uses.
        Assert.Equal(3, Session.Game.puzzleSize);
        Assert.Equal(300, Session.Game.shuffleNumber);

        session.SolvePuzzle();
        ToResults(session);
        Assert.Equal("ガチャ", Session.Text(Results + "EpisodeName"));
        Assert.Equal("難度: 3 x 3", Session.Text(Results + "PuzzleSize"));
        Taps(session, 1f, "NextBtn");
        Assert.True(Session.Shows("4_button/content/EpClear"));
        // After the Easy clear, picture 4's third star shows the lit sprite.
        Assert.Equal("Star_01_on", EngineHost.Find("4_button/content/Star3").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void NormalOpensOnlyOnceEasyIsCompletedAndPlaysAFourByFourBoard()
    {
        var session = Session.Returning(() =>
        {
            PlayerPrefs.SetInt("gacha_4_unlocked", 1);
            // Picture 5 has a cleared Easy stage, while picture 4 is only unlocked. This is the
            // case that decides whether Normal opens.
            EasyCleared(5);
        });
        session.ToEpisodes();
        GameStartButton start = Session.Game.gameStartPanel.GetComponent<GameStartButton>();
        Taps(session, 1f, "WestButton", "4_button", "NormalButton");
        // For picture 4 the Normal button stays locked, so tapping it leaves Easy selected.
        Assert.False(start.normalButton.interactable);
        Assert.Equal(Difficulty.Easy, start.SelectedDifficulty);

        Taps(session, 1f, "GameStartModal/CloseButton", "5_button", "NormalButton");
        Assert.True(start.normalButton.interactable);
        session.StartStage();
        Assert.Equal(4, Session.Game.puzzleSize);
    }

    [Fact]
    public void NormalRecordsAreKeptPerPictureAndOnlyAStrictlyHigherScoreReplacesThem()
    {
        var session = Session.Returning(() =>
        {
            EasyCleared(4);
            EasyCleared(5);
            PlayerPrefs.SetInt("g4_normal_score", 100000);
            PlayerPrefs.SetInt("g4_normal_moves", 9);
        });
        session.ToEpisodes();
        Taps(session, 1f, "WestButton", "5_button", "NormalButton");
        session.StartStage();
        TwoMovesToResults(session);
        int first = PlayerPrefs.GetInt("g5_normal_score");
        // The first Normal run of two moves with hints must score exactly what the game's
        // calc_Score gives for these arguments. Its first argument matches the two moves.
        Assert.Equal(DataController.Instance.calc_Score(2, 1f, 300, true), first);
        Assert.True(Session.Shows(Results + "NewBest"));
        Assert.Equal("難度: 4 x 4", Session.Text(Results + "PuzzleSize"));
        float firstTime = PlayerPrefs.GetFloat("g5_normal_time");

        // The same moves with hints score the same: the first record stays, its time too.
        Taps(session, 3f, "ReplayBtn");
        TwoMovesToResults(session);
        Assert.False(Session.Shows(Results + "NewBest"));
        Assert.Equal(first, PlayerPrefs.GetInt("g5_normal_score"));
        Assert.Equal(firstTime, PlayerPrefs.GetFloat("g5_normal_time"));
        // The results show that Normal record, not the Easy one.
        Assert.Equal("2", Session.Text(Results + "RecordMoves"));
        Assert.Equal(firstTime.ToTimeString(), Session.Text(Results + "RecordTime"));

        // Without hints the score is 1.2 times higher and replaces the record.
        Taps(session, 1f, "NextBtn", "5_button", "NormalButton");
        // The start modal shows picture 5's new Normal record, two moves.
        Assert.Equal("2", Session.Text("GameStartModal/RecordMoves"));
        session.Tap("HintToggle");
        session.StartStage();
        TwoMovesToResults(session);
        Assert.True(Session.Shows(Results + "NewBest"));
        Assert.True(PlayerPrefs.GetInt("g5_normal_score") > first);

        Taps(session, 1f, "NextBtn");
        Assert.True(Session.Shows("5_button/content/EpComplete"));
        Taps(session, 1f, "4_button", "NormalButton");
        // Picture 4 still shows its seeded record of 9 moves, so Normal records are kept per
        // picture.
        Assert.Equal("9", Session.Text("GameStartModal/RecordMoves"));
    }

    static void EasyCleared(int id)
    {
        PlayerPrefs.SetInt("gacha_" + id + "_unlocked", 1);
        PlayerPrefs.SetInt("gacha_" + id + "_completed", 1);
        PlayerPrefs.SetInt("gacha_" + id + "_highest_score", 250000);
    }

    /// <summary>
    /// A 4x4 board is beyond Session.SolvePuzzle (3x3 only), so, with no other user path to the
    /// Normal results, a run makes two real moves on the started Normal board and then calls
    /// ShowGameResults itself, as the game's Next button does after a solve.
    /// </summary>
    static void TwoMovesToResults(Session session)
    {
        // BesideHole is called again before the second tap, so each tap is chosen on the board as
        // the previous move left it.
        Taps(session, 0.3f, BesideHole());
        Taps(session, 0.3f, BesideHole());
        Session.Game.ShowGameResults();
        // The wait gives the results screen time to appear before the callers read it.
        session.Wait(1f);
    }

    static string[] Children(string path)
    {
        // Only direct children are listed, in the order the transform enumerates them. Cast is
        // needed because a Transform enumerates as a non-generic IEnumerable.
        return EngineHost.Find(path).transform.Cast<Transform>().Select(r => r.name).ToArray();
    }
}
