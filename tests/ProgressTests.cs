/*
 * Checks what a run leaves behind: gems and the trophy on the board, sound toggles, the saved
 * character list, random backgrounds, Scale easing and the object pool. Saved progress lives in a
 * PlayerPrefs file. A test can seed that file with key, tab, value lines, and calling Play.Start
 * again on the same path stands for a relaunch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// A wrong step ends the run and the wait covers the fall. If the earn offer shows instead of
    /// the rest panel, it is dismissed, so both endings reach the same saved state.
    /// </summary>
    static GameManager EndRun(GameManager gm)
    {
        Play.Key(Play.Wrong);
        Play.Wait(1f);
        if (gm.earnui.activeSelf)
            gm.setRestScene();
        return gm;
    }

    [Fact]
    public void GemOnStepAddsToBoardCountThenToTotalAtRunEnd()
    {
        Play.Start();
        GameManager gm = GameManager.current;
        gm.ReadyToStart();
        GameObject gem = null;
        // Takes up to 100 right steps until the board counts a gem. The gem is read from the next
        // tile before each step, so after the loop it is the one just picked up.
        for (int i = 0; i < 100 && BoxMap.current.GemCount == 0; i++)
        {
            gem = Play.Lead.Node.Next.Value.GetComponent<Box>().Gem;
            Play.Key(Play.Right);
        }
        Assert.Equal(1, BoxMap.current.GemCount);
        Assert.Equal("Gem", gem.name);
        // 2.1 seconds are 105 frames, after which the picked gem is expected to be inactive.
        Play.Wait(2.1f);
        Assert.False(gem.activeSelf);

        EndRun(gm);
        // At run end the board's count moves to the total and is saved as gemcount.
        Assert.Equal(1, gm.GemCount);
        Assert.Equal(1, PlayerPrefs.GetInt("gemcount"));
    }

    [Fact]
    public void TrophyStandsOnStepOfBestScore()
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllLines(prefs, new[] { "bestpoint\t3" });
        Play.Start("Single", 1, prefs);
        GameObject[] trophies = Play.Tiles.Where(t => t.GetComponent<Box>().Gem?.name == "Trophy").ToArray();
        // The lead starts on tile 6, so with a best of 3 the trophy stands three steps ahead, on
        // tile 9.
        Assert.Equal(new[] { Play.Tiles.ElementAt(6 + 3) }, trophies);

        GameManager.current.ReadyToStart();
        for (int i = 0; i < 3; i++)
            Play.Key(Play.Right);
        Assert.Same(trophies[0], Play.Lead.Node.Value);
        Assert.Equal(0, BoxMap.current.GemCount);
    }

    [Fact]
    public void SoundAndMusicSettingsToggleAndPersist()
    {
        string prefs = Path.GetTempFileName();
        Play.Start("Single", 1, prefs);
        SoundManager sound = SoundManager.current;
        AudioSource click = sound.GetComponent<AudioSource>();
        AudioSource music = (AudioSource)Play.Field(sound, "BGM");
        Assert.True(music.isPlaying);

        // setSound toggles: the first call silences button_sound, and the second brings back the
        // click, whose clip is sound.button.
        sound.setSound();
        sound.button_sound();
        Assert.False(click.isPlaying);
        sound.setSound();
        sound.button_sound();
        Assert.True(click.isPlaying);
        Assert.Same(sound.button, click.clip);

        sound.setSound();
        sound.setMusic();
        Assert.False(music.isPlaying);
        // The relaunch on the same file restores both switches as off. After setMusic the music
        // plays, while ismusic is still expected to read 0.
        Play.Start("Single", 1, prefs);
        Assert.False(SoundManager.current.isSound);
        Assert.False(SoundManager.current.isMusic);
        SoundManager.current.setMusic();
        Assert.True(((AudioSource)Play.Field(SoundManager.current, "BGM")).isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("ismusic"));
    }

    [Fact]
    public void ProgressIsKeptAcrossLaunches()
    {
        string prefs = Path.GetTempFileName();
        Play.Start("Single", 1, prefs);
        GameManager gm = GameManager.current;
        gm.buyCharacterComplete("Cat");
        gm.ReadyToStart();
        Play.Key(Play.Right);
        Play.Key(Play.Right);
        BoxMap.current.GemCount = 4;
        EndRun(gm);

        Play.Start("Single", 1, prefs);
        gm = GameManager.current;
        // Empty entries are dropped before comparing, since the saved list ends with a comma.
        Assert.Equal(new[] { "Penguin", "Cat" }, gm.UserCharacterList.Cast<string>().Where(c => c != string.Empty));
        Assert.Equal("Cat", gm.SelectCharacter);
        Assert.Equal(2, gm.BestPoint);
        Assert.Equal(4, gm.GemCount);
        Assert.Equal(2, Play.Field(gm, "gamecount"));
        Assert.Equal("Cat", Play.Lead.gameObject.name);
    }

    [Fact]
    public void OneOfTheBackgroundsIsShownAtRandom()
    {
        HashSet<string> shown = new HashSet<string>();
        for (int seed = 1; seed <= 8; seed++)
        {
            Play.Start("Single", seed);
            Background background = (Background)Object.FindObjectOfType(typeof(Background), false);
            // Exactly one background is active per start, and over eight seeds more than one
            // distinct background must appear.
            shown.Add(Assert.Single(background.backgrounds, b => b.activeSelf).name);
        }
        Assert.True(shown.Count > 1);
    }

    [Fact]
    public void ScaleEasesTowardDestEachPhysicsStepAndForcedSetsAtOnce()
    {
        Engine.Clear();
        Scale scale = new GameObject("logo").AddComponent<Scale>();
        scale.Dest = new Vector3(2, 2, 1);
        Engine.Frames(1);
        // Each step closes 20% of the gap from scale 1 to 2: 1 + 0.2 × 1 = 1.2, then 1.2 + 0.2 ×
        // 0.8 = 1.36.
        Assert.Equal(1.2f, scale.transform.localScale.x, 4);
        Engine.Frames(1);
        Assert.Equal(1.36f, scale.transform.localScale.y, 4);
        Engine.Frames(100);
        Assert.Equal(2f, scale.transform.localScale.x, 3);

        scale.Forced(new Vector3(0.5f, 0.5f, 1));
        Assert.Equal(0.5f, scale.transform.localScale.x);
        // Forced sets the scale at once, and it stays at 0.5 through five more frames.
        Engine.Frames(5);
        Assert.Equal(0.5f, scale.transform.localScale.y);
    }

    [Fact]
    public void SavedCharacterListRoundTripsWithoutGrowing()
    {
        Play.Start();
        GameManager gm = GameManager.current;
        gm.UserCharacterList.Add("Cat");
        gm.Save();
        // Save joins the names with a trailing comma. Loading and saving again must give the same
        // string, so Load adds no duplicates.
        Assert.Equal("Penguin,Cat,", PlayerPrefs.GetString("user_characterlist"));
        gm.Load();
        Assert.Contains("Cat", gm.UserCharacterList.Cast<string>());
        gm.Save();
        Assert.Equal("Penguin,Cat,", PlayerPrefs.GetString("user_characterlist"));
    }

    [Fact]
    public void PoolGivesBackOldestAndGrowsWhenEmpty()
    {
        Play.Start();
        ObjectPool pool = ObjectPool.current;
        GameObject prefab = pool.dictionary_objects["Gem"];
        List<GameObject> pooled = pool.pooledObjects[System.Array.IndexOf(pool.prefabs, prefab)];
        GameObject oldest = pooled[0];
        // GetObject hands out the entry at index 0 and detaches it from its parent.
        Assert.Same(oldest, pool.GetObject(prefab));
        Assert.Null(oldest.transform.parent);
        while (pooled.Count > 0)
            pool.GetObject(prefab);

        // With the list drained, GetObject makes a new object named like the prefab and the list
        // stays empty.
        GameObject grown = pool.GetObject(prefab);
        Assert.Equal("Gem", grown.name);
        Assert.Empty(pooled);
        pool.PoolObject(grown);
        Assert.Same(grown, Assert.Single(pooled));
        Assert.False(grown.activeSelf);
        // Giving the object back puts it in the list, inactive, at x of -400.
        Assert.Equal(-360 - 40, grown.transform.localPosition.x);
    }
}
