/*
 * Plays stages through the same Session and EngineHost harness as the menu tests, covering
 * sliding, counting, hints, pause, restart and quit, then the results with scores and stars, the
 * story and cutscene after a last stage, the post-tutorial dialog, and the picture collection with
 * its zooming viewer. Taps chains taps with a fixed wait after each one, ToResults carries a
 * solved board through the clear and the picture to the results modal, and BesideHole finds a tile
 * that can legally move. Scores are checked against DataController.calc_Score and
 * GameController.StarScore fed with the live game's own values, and saved bests are read back from
 * PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 7-10 and the rules their branches rest on.</summary>
public class PlayJobTests
{
    /// <summary>
    /// Prefix for the results modal's children, joined with names such as "NewBest" or "Moves".
    /// </summary>
    internal const string Results = "GamePanel/ResultsPanel/GameResultsModal/";

    [Fact]
    public void PuzzlePlaySlidesCountsHintsPausesRestartsQuitsAndShowsTheSolvedPicture()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        session.OpenStage(1, 2);
        session.StartStage();
        GameController game = Session.Game;

        // Eight pieces of the picture and a hole, shuffled.
        Assert.Equal(8, game.pieces.Count(r => r.activeSelf && r.GetComponent<Image>().sprite != null));
        // A shuffled board's position differs from the solved one it is compared against.
        Assert.NotEqual(game.comparePosition, game.currentPosition);
        // Moving one tile beside the hole counts one move and starts the clock.
        Taps(session, 1f, BesideHole());
        Assert.Equal("1", Session.Text("GamePanel/moves_bg/Moves"));
        Assert.NotEqual("00:00", Session.Text("GamePanel/time_bg/Time"));

        session.Tap("HintButton");
        Assert.DoesNotContain(game.pieces, r => r.activeSelf && r.GetComponentInChildren<Text>().enabled);
        Assert.Empty(EngineHost.Errors);

        session.Tap("PauseButton");
        // The time read at pause must not grow over the two-second wait, and must grow again after
        // Continue.
        float paused = game.currentTime;
        session.Wait(2f);
        Assert.True(Session.Shows("GamePanel/PausePanel"));
        Assert.Equal(paused, game.currentTime);
        Taps(session, 0.5f, "ContinueButton");
        Assert.False(Session.Shows("GamePanel/PausePanel"));
        Assert.True(game.currentTime > paused);

        // Restart puts the move counter back to 0.
        Taps(session, 0.5f, "PauseButton", "RestartButton");
        Assert.Equal("0", Session.Text("GamePanel/moves_bg/Moves"));

        // Quit shows the game over panel, and Back from it leaves the game panel.
        Taps(session, 0.5f, "PauseButton", "QuitButton");
        Assert.True(Session.Shows("GamePanel/GameOverPanel"));
        Taps(session, 1f, "BackButton");
        Assert.False(Session.Shows("GamePanel"));

        // The Episodes button leaves the game over too: the title music, and none over the next board.
        Taps(session, 1f, "ステージ 2_button", "StartBtn", "PauseButton", "QuitButton", "EpisodesButton");
        Assert.False(Session.Shows("GamePanel"));
        Assert.Equal("Bgm_Rezero_Title_Demo", SoundManager.instance.BGM_Source.clip.name);
        // A fresh board started after that quit does not carry the old game over panel.
        Taps(session, 1f, "Episode 1_button", "ステージ 2_button", "StartBtn");
        Assert.False(Session.Shows("GamePanel/GameOverPanel"));
        session.SolvePuzzle();
        Assert.True(Session.Shows("GamePanel/GameClearAnimation"));
        // Six seconds covers the clear animation, after which the viewer shows stage 2's picture
        // description.
        session.Wait(6f);
        Assert.Equal("少し難しいパズルです。", Session.Text("CollectionViewer/Description"));
    }

    [Fact]
    public void ResultsShowTheScoreStarsAndNewBestShareAndCloseToTheStages()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        session.OpenStage(1, 2);
        session.StartStage();
        session.SolvePuzzle();
        GameController game = Session.Game;
        // Score and stars are computed from the game's own moves, time, shuffle count and hint
        // flag before the results, so the assertions below match whatever the solve took.
        int score = DataController.Instance.calc_Score(game.currentMoves, game.currentTime, game.shuffleNumber, game.showhints);
        int stars = game.StarScore(score, game.selectedLevel);
        ToResults(session);

        Assert.True(Session.Shows(Results + "NewBest"));
        Assert.Equal(game.currentMoves.ToString(), Session.Text(Results + "Moves"));
        Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => Session.Shows(Results + "stars/Star_Anim/Star" + i)));
        // A first clear saves its score as the stage's highest score.
        Assert.Equal(score, PlayerPrefs.GetInt("normal_1_2_highest_score"));

        session.Tap("ShareBtn");
        // Sharing is observed through the logged OpenURL call to the share intent URL.
        Assert.Contains(EngineHost.Log, r => r.StartsWith("OpenURL: http://twitter.com/intent/tweet?lang=ja&text="));

        Taps(session, 1f, "NextBtn");
        // After NextBtn the stage list shows the earned star count on stage 2 and has unlocked
        // stage 3.
        Assert.Equal("Star_01_on", EngineHost.Find("ステージ 2_button/content/Star" + stars).GetComponent<Image>().sprite.name);
        Assert.True(EngineHost.Find("ステージ 3_button").GetComponent<Button>().interactable);
    }

    [Fact]
    public void OnlyAHigherScoreIsANewBestAndTheBestIsShownAgainAfterARestart()
    {
        // The stored best equals any clear in 3 moves with hints: calc_Score(3, t, 3, true), t up to 60 s.
        var session = Session.Returning(() =>
        {
            PlayerPrefs.SetInt("normal_1_2_unlocked", 1);
            PlayerPrefs.SetInt("normal_1_2_completed", 1);
            PlayerPrefs.SetInt("normal_1_2_highest_score", 223979);
            PlayerPrefs.SetInt("normal_1_2_moves_taken", 7);
        });
        session.ToEpisodes();
        session.OpenStage(1, 2);
        session.StartStage();
        session.SolvePuzzle();
        ToResults(session);
        // A score equal to the stored best is not a new best, and the record moves still show the
        // stored 7.
        Assert.False(Session.Shows(Results + "NewBest"));
        Assert.Equal("7", Session.Text(Results + "RecordMoves"));

        // Without hints the same clear scores 1.2 times as much: a new best, saved.
        Taps(session, 1f, "NextBtn", "ステージ 2_button", "HintToggle", "StartBtn");
        session.SolvePuzzle();
        // The clear time is kept to compare with the record shown after reload.
        string bestTime = Session.Game.currentTime.ToTimeString();
        ToResults(session);
        Assert.True(Session.Shows(Results + "NewBest"));
        // 223979 × 1.2 = 268774.8, stored as 268775.
        Assert.Equal(268775, PlayerPrefs.GetInt("normal_1_2_highest_score"));

        // Hints turned on during a replay make it hinted: lower, not saved.
        Taps(session, 1f, "ReplayBtn", "HintButton");
        session.SolvePuzzle();
        ToResults(session);
        Assert.False(Session.Shows(Results + "NewBest"));
        Assert.Equal(268775, PlayerPrefs.GetInt("normal_1_2_highest_score"));

        // Reloading with no extra seeds reads the saved record, so the start modal shows the best
        // run's 3 moves and its time.
        session.Load();
        session.ToEpisodes();
        session.OpenStage(1, 2);
        Assert.Equal("3", Session.Text("GameStartModal/RecordMoves"));
        Assert.Equal(bestTime, Session.Text("GameStartModal/RecordTime"));
    }

    [Fact]
    public void OnlyTheFirstClearOfStageOneOfEpisodeOneQueuesDialog1()
    {
        // A new player goes through the title, the opening and the whole tutorial before the
        // dialog can appear.
        var session = new Session();
        session.Tap("TapToStart");
        for (int i = 0; i < 11; i++)
        {
            // Ten seconds here is more than the eight the menu tests use for each opening line.
            session.Wait(10f);
            session.Tap("OpeningScene");
        }
        session.Wait(8f);
        // Rem's tutorial; each line is typed in full before a tap moves on.
        Taps(session, 8f, "TutorialDialogue", "TutorialDialogue", "Episode 1_button", "TutorialDialogue", "ステージ 1_button", "StartBtn",
            "TutorialDialogue", "TutorialDialogue", "Number_5", "TutorialDialogue", "Number_6", "Close", "TutorialDialogue", "NextButton", "NextBtn", "TutorialDialogue");
        // The first clear of episode 1 stage 1, made inside the tutorial, queues Dialog1 on the
        // way back to the menu.
        Assert.True(Session.Shows("Marketing/Ads_Dialog/Dialog1"));

        // A second clear of the same stage returns to the stage list with no ads dialog.
        Taps(session, 1f, "Dialog1/CloseButton", "ステージ 1_button", "StartBtn");
        session.SolvePuzzle();
        ToResults(session);
        Taps(session, 2f, "NextBtn");
        Assert.Equal(State.MainMenuLevels, GameState.State);
        Assert.False(Session.Shows("Marketing/Ads_Dialog"));
    }

    [Fact]
    public void ClosingTheResultsOfTheLastStageShowsTheStoryThenTheCutsceneThenTheEpisodes()
    {
        var session = Session.Returning(() =>
        {
            // Seeds stages 2 and 3 as completed so that stage 4, the last of episode 1, can be
            // opened.
            for (int stage = 2; stage <= 3; stage++)
            {
                PlayerPrefs.SetInt("normal_1_" + stage + "_completed", 1);
                PlayerPrefs.SetInt("normal_1_" + stage + "_unlocked", 1);
                PlayerPrefs.SetInt("normal_1_" + stage + "_highest_score", 250000);
            }
        });
        session.ToEpisodes();
        session.OpenStage(1, 4);
        session.StartStage();
        session.SolvePuzzle();
        ToResults(session);
        // The first clear of stage 4 of episode 1 also starts the daily free-draw timer (job 12).
        Assert.True(PlayerPrefs.HasKey("free_spin_timer"));

        // Closing the results of the last stage leaves the game panel for the story panel, one tap
        // per line.
        Taps(session, 5f, "NextBtn");
        Assert.False(Session.Shows("GamePanel"));
        Assert.Equal("レム", Session.Text("StoryPanel/Name"));
        Assert.Equal("おかえりなさい、お客様。", Session.Text("StoryPanel/Text"));
        Taps(session, 5f, "StoryPanel");
        Assert.Equal("パズルを解いてくれて、レムはとても嬉しいです。", Session.Text("StoryPanel/Text"));
        // A tap past the last story line closes the panel and starts the first cutscene.
        Taps(session, 1f, "StoryPanel");
        Assert.False(Session.Shows("StoryPanel"));
        Assert.True(Session.Shows("CutscenePanel/Cutscene1"));

        // The cutscene is gone within five seconds and the episode list is shown with episode 2 in
        // it.
        session.Wait(5f);
        Assert.False(Session.Shows("CutscenePanel/Cutscene1"));
        Assert.Equal(State.MainMenuWorlds, GameState.State);
        Assert.True(Session.Shows("WorldCollectionView/Viewport/Content/Episode 2_button"));
    }

    [Fact]
    public void CollectionListsEveryPictureAndOpensObtainedOnesInAViewerThatZoomsPansAndCloses()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        Taps(session, 2f, "CollectionBtn");
        CollectionButton[] buttons = EngineHost.Find("MainMenu/CollectionPanel/Viewport/Content").GetComponentsInChildren<CollectionButton>();
        // The collection lists 18 numbered buttons in order.
        Assert.Equal(Enumerable.Range(1, 18).Select(i => i.ToString()), buttons.Select(r => r.numberText.text));
        // Entries 1 and 2 use episode 1's stage art, while entries 13 and 18 use the g-series
        // thumbnails.
        Assert.Equal(new[] { "ep1_1", "ep1_2", "g1", "g6" }, new[] { 0, 1, 12, 17 }.Select(i => buttons[i].thumbnail.sprite.name));
        // In the returning data only stage 1 is cleared, so tapping entry 2 opens no viewer.
        session.Tap("Collection_2");
        Assert.False(Session.Shows("CollectionViewer"));

        session.Tap("Collection_1");
        Assert.Equal("st1_1", EngineHost.Find("CollectionViewer/Image").GetComponent<Image>().sprite.name);
        Assert.Equal("最初のパズルです。", Session.Text("CollectionViewer/Description"));
        Camera camera = EngineHost.Find("CollectionViewer/CollectionCamera").GetComponent<Camera>();
        // The zoom step keeps its sign at every size, so one pinch takes the size from 5 below 2.
        EngineHost.Pinch(10f);
        Assert.True(camera.orthographicSize < 2f);
        // A rightward drag moves the camera to negative x.
        EngineHost.Drag(40f, 0f);
        Assert.True(camera.transform.position.x < 0f);
        // Dragged past the box on both axes, each axis eases back toward it.
        EngineHost.Drag(40f, -40f);
        Vector3 past = camera.transform.position;
        session.Wait(1f);
        // A second later x has risen and y has fallen, each back toward the box.
        Assert.True(camera.transform.position.x > past.x && camera.transform.position.y < past.y);
        // A downward swipe closes the viewer, and so does its Close button.
        EngineHost.Swipe("down");
        Assert.False(Session.Shows("CollectionViewer"));

        Taps(session, 0f, "Collection_1", "CollectionViewer/Close");
        Assert.False(Session.Shows("CollectionViewer"));
    }

    /// <summary>
    /// Each tap is followed by the same wait, so a chain of taps reads like a script; a wait of 0
    /// only taps.
    /// </summary>
    internal static void Taps(Session session, float wait, params string[] taps)
    {
        foreach (string tap in taps)
        {
            session.Tap(tap);
            session.Wait(wait);
        }
    }

    /// <summary>
    /// From a solved board to the results: the clear, the picture (closed if it opened), Next.
    /// </summary>
    internal static void ToResults(Session session)
    {
        // The clear animation takes up to six seconds; the viewer is closed only if it opened, so
        // this serves clears with and without the picture.
        session.Wait(6f);
        if (Session.Shows("CollectionViewer"))
            session.Tap("CollectionViewer/Close");
        Taps(session, 2f, "GamePanel/NextButton");
    }

    /// <summary>
    /// Picks the first active piece whose distance to the hole is within 1 unit of TileSize, which
    /// keeps side neighbours and drops diagonal ones: with TileSize 100 a side tile is 100 away and
    /// passes, a diagonal is about 141 away and fails. First throws if no piece matches, and the
    /// name is returned for Session.Tap.
    /// </summary>
    internal static string BesideHole()
    {
        Vector3 hole = Session.Hole();
        return Session.Game.pieces.First(r => r.activeSelf && Mathf.Abs(Vector3.Distance(r.transform.localPosition, hole) - Session.Game.TileSize) < 1f).name;
    }
}
