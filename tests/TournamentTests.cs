/*
 * Plays tournament runs, started with GameMode Skillz and the SkillzGame flag. The store comes
 * first, gameStart places characters by SkillzDifficulty, and a timer bounds the run. Losses,
 * penalties, the clock bonus and the final report are checked against the HUD and the private
 * curr_Time, which counts elapsed seconds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TournamentTests
{
    static GameManager Run(int difficulty = 5)
    {
        Play.Start("Skillz");
        GameManager gm = GameManager.current;
        // Difficulty must be set before gameStart, because the character count is chosen there.
        gm.SkillzDifficulty = difficulty;
        gm.gameStart();
        gm.ReadyToStart();
        Engine.Frames(1);
        return gm;
    }

    static Game Hud => GameManager.current.gameui.GetComponent<Game>();

    [Fact]
    public void StoreFirstThenThreeCharactersAgainstTimerUntilTimeUpAndReport()
    {
        Play.Start("Skillz");
        GameManager gm = GameManager.current;
        Assert.True(gm.storeui.activeSelf);
        Assert.False(gm.tutorialui.activeSelf);
        gm.gameStart();
        Assert.False(gm.storeui.activeSelf);
        Assert.Equal(3, Play.Characters.Count);
        gm.ReadyToStart();
        Engine.Frames(1);

        Play.Key(Play.Right);
        Play.Key(Play.Right);
        Play.Key(Play.Wrong);
        Play.Wait(15f);
        // The circle reads about 75 after roughly 15 seconds, and time is up 45 seconds later,
        // which fits a 60-second run counted down.
        Assert.InRange(Hud.CompletionCircle.Value, 74f, 76f);
        Play.Wait(45f);
        Assert.True(gm.isTimeisUP());
        Assert.False(gm.isStart);
        Play.Wait(1f);
        Assert.True(gm.skillzRestui.activeSelf);
        Assert.False(gm.restui.activeSelf);
        // The report shows the 2 points. Within the next 4 seconds the SkillzGame flag clears and
        // the panel closes.
        Assert.Equal("2", gm.skillzRestui.GetComponent<Rest>().text_point.text);
        Assert.Equal(1, PlayerPrefs.GetInt("SkillzGame"));
        Play.Wait(4f);
        Assert.Equal(0, PlayerPrefs.GetInt("SkillzGame"));
        Assert.False(gm.skillzRestui.activeSelf);
    }

    [Fact]
    public void LeadLostHandsOverToNextAfterWaitThenGo()
    {
        GameManager gm = Run();
        object second = Play.Characters[1];
        // Losing the lead hands over to the next character. It waits one second under "Wait", and
        // steps score only after "Go!".
        Play.Key(Play.Wrong);
        Assert.Same(second, Play.Characters[0]);
        Assert.Equal("Wait", Hud.text_time.text);
        Play.Key(Play.Right);
        Assert.Equal(0, gm.GamePoint);
        Play.Wait(1f);
        Assert.Equal("Go!", Hud.text_time.text);
        Play.Key(Play.Right);
        Assert.Equal(1, gm.GamePoint);

        // Difficulty 5 gives three characters, so the run goes on after the second loss and ends
        // at the third.
        Play.Key(Play.Wrong);
        Play.Wait(1f);
        Assert.True(gm.isStart);
        Play.Key(Play.Wrong);
        Assert.Empty(Play.Characters);
        Assert.False(gm.isStart);
    }

    [Fact]
    public void ClockOnTwoHundredthStepGivesTwoSecondsBack()
    {
        GameManager gm = Run();
        while (Play.Lead.Node.Next.Value.GetComponent<Box>().Gem?.name != "Clock")
            Play.Key(Play.Right);
        Assert.Equal(192, gm.GamePoint);
        float elapsed = (float)Play.Field(gm, "curr_Time");
        Play.Key(Play.Right);
        // Stepping on the clock adds one frame of 0.02 and gives back 2 seconds of elapsed time.
        Assert.Equal(elapsed + 0.02f - 2f, (float)Play.Field(gm, "curr_Time"), 3);
        Assert.Equal("2s", Hud.text_time.text);
    }

    [Fact]
    public void PauseExitEndsTournamentAndReportsAtOnce()
    {
        GameManager gm = Run();
        Play.Key(Play.Right);
        Play.Key(KeyCode.Escape);
        gm.pauseui.GetComponent<Pause>().button_Exit();
        // Exiting from pause clears the flag at once and shows no report.
        Assert.Equal(0, PlayerPrefs.GetInt("SkillzGame"));
        Assert.False(gm.isStart);
        Assert.False(gm.skillzRestui.activeSelf);
    }

    [Fact]
    public void DifficultySetsCharacterCountOnlyInTournament()
    {
        // Each tuple is the mode, the difficulty and the expected number of characters, and single
        // mode ignores difficulty.
        foreach ((string mode, int difficulty, int count) in new[] { ("Skillz", 7, 2), ("Skillz", 2, 1), ("Single", 6, 1) })
        {
            Play.Start(mode);
            GameManager.current.SkillzDifficulty = difficulty;
            GameManager.current.gameStart();
            Assert.Equal(count, Play.Characters.Count);
        }
    }

    [Fact]
    public void EasyDifficultyWrongChoiceWarnsAndCostsTwoSecondsButKeepsCharacter()
    {
        GameManager gm = Run(3);
        Play.Wait(5f);
        float elapsed = (float)Play.Field(gm, "curr_Time");
        // At difficulty 3 a wrong step keeps the one character and shows the warning. It also adds
        // 2 seconds to the elapsed time on top of the 0.02 frame.
        Play.Key(Play.Wrong);
        Assert.Single(Play.Characters);
        Assert.True(gm.isStart);
        Assert.True(Hud.panal_warning.activeSelf);
        Assert.Equal(elapsed + 2.02f, (float)Play.Field(gm, "curr_Time"), 3);
        Assert.Equal("-2s", Hud.text_time.text);
    }

    [Fact]
    public void TimeBonusPastElapsedTimeClearsItAndIsIgnoredBeforeStart()
    {
        Play.Start("Skillz");
        GameManager gm = GameManager.current;
        gm.gameStart();
        // A change before ReadyToStart is ignored. After 1.5 seconds, a bonus of 2 would go below
        // zero, so elapsed time becomes 0.
        gm.AddCurrTime(-5);
        Assert.Equal(0f, (float)Play.Field(gm, "curr_Time"));
        gm.ReadyToStart();
        Play.Wait(1.5f);
        gm.AddCurrTime(2);
        Assert.Equal(0f, (float)Play.Field(gm, "curr_Time"));
    }

    [Fact]
    public void StoreShowsSelectionAndGemsAndBuyingAddsSelectsSavesAndRefreshes()
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllLines(prefs, new[] { "gemcount\t120" });
        Play.Start("Single", 1, prefs);
        // The store opens from a single-mode launch two frames later and shows the 120 saved gems.
        GameManager.current.startSkillz_Scene();
        Engine.Frames(2);
        GameManager gm = GameManager.current;
        Store store = gm.storeui.GetComponent<Store>();
        Assert.True(gm.storeui.activeSelf);
        Assert.Equal("Penguin2", store.image_select_character.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("120", store.text_gem.text);
        gm.SelectCharacter = "Cat";
        // Selecting an unowned character hides the start button.
        store.checkCharacter();
        Assert.False(store.button_start.activeSelf);

        gm.enableLoading();
        // An empty purchase result closes the loading panel and adds nothing.
        gm.buyCharacterComplete(string.Empty);
        Assert.False(gm.loadingui.activeSelf);
        Assert.DoesNotContain("Cat", gm.UserCharacterList.Cast<string>());

        // A real purchase adds Cat, saves the list and the selection, and shows the Cat image and
        // the start button. The next run then uses Cat for every character.
        gm.buyCharacterComplete("Cat");
        Assert.Contains("Cat", gm.UserCharacterList.Cast<string>());
        Assert.Equal("Penguin,Cat,", PlayerPrefs.GetString("user_characterlist"));
        Assert.Equal("Cat", PlayerPrefs.GetString("selectcharacter"));
        Assert.Equal("Cat2", store.image_select_character.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(store.button_start.activeSelf);

        gm.gameStart();
        Assert.All(Play.Characters.Cast<GameObject>(), c => Assert.Equal("Cat", c.name));
    }
}
