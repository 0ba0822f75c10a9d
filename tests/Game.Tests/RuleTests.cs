/*
 * Checks the game's core rules: the score formula, star thresholds, weighted random picks,
 * localized string lookup and the single-tile slide. The tests that read a singleton first build a
 * Session, which gives a fresh data folder and loads the main scene. Only the last test plays
 * through menus to reach a live board.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ScoreFallsWithMovesOverShufflesAndCountsHintsAndTime()
    {
        // The session is not used again. Building it loads the scene, so DataController.Instance
        // exists before calc_Score is called.
        var session = new Session();
        DataController data = DataController.Instance;

        // Zero moves and zero time each give a score of zero.
        Assert.Equal(0, data.calc_Score(0, 10f, 10, false));
        Assert.Equal(0, data.calc_Score(10, 0f, 10, false));
        Assert.Equal(268775, data.calc_Score(10, 10f, 10, false));
        // The same inputs as the line above with the flag set to true give a lower score, 223979
        // against 268775.
        Assert.Equal(223979, data.calc_Score(10, 10f, 10, true));
        // Raising the time from 10 to 201 with everything else unchanged lowers the score from
        // 268775 to 241897.
        Assert.Equal(241897, data.calc_Score(10, 201f, 10, false));
        // The shuffle count is capped at 100.
        Assert.Equal(data.calc_Score(100, 10f, 100, false), data.calc_Score(100, 10f, 300, false));
    }

    [Fact]
    public void StarsFollowTheLevelsThresholdsAndTheFixedOnes()
    {
        var session = new Session();
        GameController game = Session.Game;
        var level = new LevelData();

        // A default LevelData has thresholds of 10000, 20000 and 30000, so 9999 earns no star.
        Assert.Equal(0, game.StarScore(9999, level));
        Assert.Equal(1, game.StarScore(10000, level));
        Assert.Equal(2, game.StarScore(20000, level));
        Assert.Equal(3, game.StarScore(30000, level));

        // The overload without a level uses fixed thresholds of 50000, 110000 and 200000.
        Assert.Equal(0, game.StarScore(49999));
        Assert.Equal(1, game.StarScore(50000));
        Assert.Equal(2, game.StarScore(110000));
        Assert.Equal(3, game.StarScore(200000));
    }

    [Fact]
    public void WeightedRandomizerNeverTakesAZeroWeightAndFollowsTheWeights()
    {
        var counts = new Dictionary<string, int> { ["none"] = 0, ["light"] = 0, ["heavy"] = 0 };
        // The entry with weight 0 is included to show it is never drawn.
        var randomizer = WeightedRandomizer.From(new Dictionary<string, int> { ["none"] = 0, ["light"] = 1, ["heavy"] = 3 });
        for (int i = 0; i < 4000; i++)
        {
            counts[randomizer.TakeOne()]++;
        }

        Assert.Equal(0, counts["none"]);
        // Weights of 3 to 1 should give a heavy-to-light ratio near 3. The range of 2.5 to 3.5
        // leaves room for chance over 4000 draws.
        Assert.InRange(counts["heavy"] / (float)counts["light"], 2.5f, 3.5f);
    }

    [Fact]
    public void LocalizableStringFallsBackToItsKeyAndFollowsTheLocale()
    {
        var session = new Session();
        LocalizationManager localization = LocalizationManager.Instance;

        // Under the starting locale, a "key:text" string yields the part after the colon. A string
        // with no entry passes through unchanged.
        Assert.Equal("その他", (string)(LocalizableString)"Menu:その他");
        Assert.Equal("ステージ 1", (string)(LocalizableString)"ステージ 1");

        localization.ReloadLocalizedData("localizedEntries_en.json", Locale.EN);
        // After the English entries are loaded, the same key yields different text. An unknown key
        // is still returned as it stands.
        Assert.Equal("Menu", (string)(LocalizableString)"Menu:その他");
        Assert.Equal("no such key", (string)(LocalizableString)"no such key");
    }

    [Fact]
    public void ATileSlidesOnlyIntoTheEmptyCellBesideIt()
    {
        var session = Session.Returning();
        session.ToEpisodes();
        session.OpenStage(1, 1);
        session.StartStage();
        GameController game = Session.Game;

        // A tile that does not touch the hole stays where it is and counts no move.
        Vector3 hole = Session.Hole();
        // Diagonal neighbours sit about 1.41 tile sizes from the hole, so the 1.5 limit excludes
        // them as well as the direct neighbours.
        GameObject far = game.pieces.First(r => r.activeSelf && Vector3.Distance(r.transform.localPosition, hole) > game.TileSize * 1.5f);
        Vector3 farPosition = far.transform.localPosition;
        session.Tap(far.name);
        session.Wait(0.5f);
        Assert.Equal(farPosition, far.transform.localPosition);
        Assert.Equal(0, game.currentMoves);

        GameObject near = EngineHost.Find(PlayJobTests.BesideHole());
        session.Tap(near.name);
        session.Wait(0.5f);
        // A distance under 1 unit counts as sitting in the cell. Session.Hole uses the same
        // tolerance.
        Assert.True(Vector3.Distance(hole, near.transform.localPosition) < 1f);
        Assert.Equal(1, game.currentMoves);
    }
}
