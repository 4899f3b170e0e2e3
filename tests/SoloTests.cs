/*
 * Plays single-mode runs: the tutorial before the first tap, scoring right steps made by keys and
 * by touches, losing by a wrong step or a falling tile, the board following the lead, and saving
 * at run end before a retry or a return. Play.Right goes forward when the next tile shares the
 * type of the lead's tile, and turns otherwise.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoloTests
{
    static GameManager Run(int seed = 1, string prefs = null)
    {
        Play.Start("Single", seed, prefs);
        GameManager.current.ReadyToStart();
        return GameManager.current;
    }

    [Fact]
    public void StartShowsTutorialOnFreshBoardAndTapStartsRun()
    {
        Play.Start();
        GameManager gm = GameManager.current;
        Assert.True(gm.tutorialui.activeSelf);
        Assert.False(gm.gameui.activeSelf);
        // A fresh board holds 40 to 65 tiles, the first 15 of type 1, with the lead on tile 6.
        Assert.InRange(Play.Tiles.Count, 40, 65);
        Assert.All(Play.Tiles.Take(15), t => Assert.Equal(1, t.GetComponent<Box>().Type));
        Assert.Same(Play.Tiles.ElementAt(6), Play.Lead.Node.Value);

        // Before ReadyToStart the tutorial is up and keys do not score.
        Play.Key(KeyCode.RightArrow);
        Assert.Equal(0, gm.GamePoint);

        gm.ReadyToStart();
        // The panels swap one frame after ReadyToStart.
        Engine.Frames(1);
        Assert.False(gm.tutorialui.activeSelf);
        Assert.True(gm.gameui.activeSelf);
        Play.Key(KeyCode.RightArrow);
        Assert.Equal("1", gm.gameui.GetComponent<Game>().text_point.text);
    }

    [Fact]
    public void RightChoicesByKeysAndTouchesScoreGrowTrackAndMoveLead()
    {
        GameManager gm = Run();
        // Counts left-arrow choices: index 0 for key steps on even turns, index 1 for touch steps
        // on odd ones.
        int[] turns = new int[2];
        for (int i = 0; i < 30; i++)
        {
            GameObject last = Play.Tiles.Last.Value;
            GameObject next = Play.Lead.Node.Next.Value;
            KeyCode key = Play.Right;
            turns[i % 2] += key == KeyCode.LeftArrow ? 1 : 0;
            if (i % 2 == 0)
                Play.Key(key);
            else
            {
                // A touch at x 600 goes forward, and a touch at x 100 turns.
                Engine.Touch(key == KeyCode.RightArrow ? 600 : 100, 640);
                Engine.Frames(1);
            }
            // Each right choice scores one point, moves the lead onto the next tile and appends a
            // fresh tile at the end.
            Assert.Equal(i + 1, gm.GamePoint);
            Assert.Same(next, Play.Lead.Node.Value);
            Assert.NotSame(last, Play.Tiles.Last.Value);
        }
        // Turns by keys and by touches on the left half, and steps forward among them.
        Assert.True(turns[0] > 0 && turns[1] > 0 && turns[0] + turns[1] < 30);
    }

    [Fact]
    public void WrongChoiceStepsOffFallsAndEndsRun()
    {
        GameManager gm = Run();
        Character lead = Play.Lead;
        // A wrong step removes the lead from the list, clears its node and stops the run at once.
        Play.Key(Play.Wrong);
        Assert.Empty(Play.Characters);
        Assert.Null(lead.Node);
        Assert.False(gm.isStart);

        Play.Wait(0.5f);
        float y = lead.transform.localPosition.y;
        Play.Wait(0.5f);
        // Between half a second and one second the lead's height drops, so it is falling.
        Assert.True(lead.transform.localPosition.y < y);
        Assert.True(gm.restui.activeSelf || gm.earnui.activeSelf);
        Play.Wait(1.5f);
        // After 2.5 seconds in all, the lead is switched off.
        Assert.False(lead.gameObject.activeSelf);
    }

    [Fact]
    public void OldestStepFallsEveryThreeSecondsThenEverySecondPastTenPoints()
    {
        GameManager gm = Run();
        GameObject first = Play.Tiles.First.Value;
        // The oldest tile lasts past 2.9 seconds, is gone by 3.1 and then fades.
        Play.Wait(2.9f);
        Assert.Same(first, Play.Tiles.First.Value);
        Play.Wait(0.2f);
        Assert.NotSame(first, Play.Tiles.First.Value);
        Play.Wait(0.5f);
        Assert.True(first.GetComponent<SpriteRenderer>().color.a < 1);

        // Eleven points pass ten, after which the oldest tile is gone within 1.1 seconds.
        for (int i = 0; i < 11; i++)
            Play.Key(Play.Right);
        first = Play.Tiles.First.Value;
        Play.Wait(1.1f);
        Assert.NotSame(first, Play.Tiles.First.Value);
    }

    [Fact]
    public void LeadFallsWithItsStepAndRunEnds()
    {
        GameManager gm = Run();
        Character lead = Play.Lead;
        // Tiles fall at 3, 6, … 18 seconds, so after 18.5 seconds tiles 0 to 5 are gone and the
        // idle lead's tile is first. The fall at 21 seconds takes the lead with it.
        Play.Wait(18.5f);
        Assert.Same(lead, Play.Lead);
        Assert.Same(Play.Tiles.First, lead.Node);
        Play.Wait(3.1f);
        Assert.Empty(Play.Characters);
        Assert.False(gm.isStart);
        Play.Wait(0.5f);
        Assert.True(lead.GetComponent<SpriteRenderer>().color.a < 1);
    }

    [Fact]
    public void BoardEasesTowardStepFourAheadOfLead()
    {
        Run();
        for (int i = 0; i < 3; i++)
        {
            Play.Key(Play.Right);
            // The board aims at minus the position of the tile four ahead, shifted 4 down on y.
            // Each frame removes 2% of the remaining gap, leaving 0.98 of it.
            Vector3 target = -Play.Lead.Node.Next.Next.Next.Next.Value.transform.localPosition;
            Vector3 before = BoxMap.current.transform.localPosition;
            Engine.Frames(1);
            Vector3 after = BoxMap.current.transform.localPosition;
            Assert.Equal(0.98f * (target.x - before.x), target.x - after.x, 3);
            Assert.Equal(0.98f * (target.y - 4 - before.y), target.y - 4 - after.y, 3);
        }
        Play.Wait(10f);
        Vector3 settled = -Play.Lead.Node.Next.Next.Next.Next.Value.transform.localPosition - BoxMap.current.transform.localPosition;
        // After ten more seconds, the y gap between that tile and the board has settled near 4.
        Assert.InRange(settled.y, 3.5f, 4.5f);
    }

    [Fact]
    public void RunEndSavesBestGemsAndGameCountAndShowsRestScreen()
    {
        string prefs = System.IO.Path.GetTempFileName();
        // Starting from best 2, gems 5 and count 3, a run of 3 points and 2 board gems should show
        // 3, best 3 and gems 7, save a count of 4 and reset the board's count.
        System.IO.File.WriteAllLines(prefs, new[] { "bestpoint\t2", "gemcount\t5", "gamecount\t3" });
        GameManager gm = Run(1, prefs);
        for (int i = 0; i < 3; i++)
            Play.Key(Play.Right);
        BoxMap.current.GemCount = 2;
        Play.Key(Play.Wrong);
        Play.Wait(1f);
        if (gm.earnui.activeSelf)
            gm.setRestScene();
        Rest rest = gm.restui.GetComponent<Rest>();
        Assert.True(gm.restui.activeSelf);
        Assert.False(gm.gameui.activeSelf);
        Assert.Equal(new[] { "3", "3", "7" }, new[] { rest.text_point.text, rest.text_best.text, rest.text_gem.text });
        Assert.Equal(3, PlayerPrefs.GetInt("bestpoint"));
        Assert.Equal(7, PlayerPrefs.GetInt("gemcount"));
        Assert.Equal(4, PlayerPrefs.GetInt("gamecount"));
        Assert.Equal(0, BoxMap.current.GemCount);
    }

    [Fact]
    public void RetryFromRestStartsNewRunAndBackAsksForStartScene()
    {
        GameManager gm = Run();
        Play.Key(KeyCode.RightArrow);
        Play.Key(Play.Wrong);
        Play.Wait(1f);
        gm.setRestScene();
        // gameStart from the rest panel begins a new run at the tutorial, with the lead back on
        // tile 6.
        gm.gameStart();
        Engine.Frames(1);
        Assert.True(gm.tutorialui.activeSelf);
        Assert.False(gm.restui.activeSelf);
        Assert.Equal(0, gm.GamePoint);
        Assert.Equal(2, Play.Field(gm, "gamecount"));
        Assert.Same(Play.Tiles.ElementAt(6), Play.Lead.Node.Value);

        // Escape during the tutorial does nothing, while Escape after a lost run asks for
        // StartScene.
        Play.Key(KeyCode.Escape);
        Assert.Null(Engine.stopped);
        gm.ReadyToStart();
        Play.Key(Play.Wrong);
        Play.Wait(1f);
        Play.Key(KeyCode.Escape);
        Assert.Contains("StartScene", Engine.stopped);

        Play.Start();
        GameManager.current.gameBack();
        Engine.Frames(1);
        Assert.Contains("StartScene", Engine.stopped);
    }
}
