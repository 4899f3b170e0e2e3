/*
 * Drives MainScene through Play with keys, frames and button calls to check the dialog panels: the
 * earn offer after a lost run, the pause panel, the quit dialog and the loading dots. Each test
 * loads a fresh scene on a new prefs file, and Play.Wait(1f) advances 50 frames of 0.02 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Loads the scene with the given seed, then ReadyToStart begins the run so that later key
    /// presses score.
    /// </summary>
    static GameManager Run(int seed = 1)
    {
        Play.Start("Single", seed);
        GameManager.current.ReadyToStart();
        return GameManager.current;
    }

    /// <summary>
    /// The quit and loading panels sit beside the tutorial panel under one parent, so they are
    /// found there by object name and then by component type.
    /// </summary>
    static T Panel<T>(string name) where T : Component => GameManager.current.tutorialui.transform.parent.Find(name).GetComponent<T>();

    [Fact]
    public void EarnDialogShowsSelectedCharacterAndItsStringsAndLeavingShowsRest()
    {
        GameManager gm = Run(2);
        // A wrong step loses the only character, and the one-second wait lets the fall finish
        // before the end-of-run dialog is checked.
        Play.Key(Play.Wrong);
        Play.Wait(1f);
        Earn earn = gm.earnui.GetComponent<Earn>();
        Assert.True(gm.earnui.activeSelf);
        Assert.False(gm.restui.activeSelf);
        Assert.Equal("Penguin2", earn.image_select_character.GetComponent<Image>().sprite.name);
        Assert.Equal("Watch an ad to earn gems?", earn.text_earn_text.text);
        Assert.Equal("No thanks", earn.text_end.text);

        gm.setRestScene();
        Assert.False(gm.earnui.activeSelf);
        Assert.True(gm.restui.activeSelf);
    }

    [Fact]
    public void EscPausesClockAndKeysThenResumesAndExitEndsRunToRest()
    {
        GameManager gm = Run();
        Play.Key(KeyCode.RightArrow);
        Play.Key(KeyCode.Escape);
        Pause pause = gm.pauseui.GetComponent<Pause>();
        Assert.True(gm.pauseui.activeSelf);
        Assert.Equal(new[] { "Pause", "Resume", "Exit" }, new[] { pause.text_pause.text, pause.text_start.text, pause.text_exit.text });
        // While paused, a second of frames and an arrow key change neither the clock nor the score
        // of 1.
        float time = gm.GameTime;
        Play.Wait(1f);
        Play.Key(KeyCode.RightArrow);
        Assert.Equal(time, gm.GameTime);
        Assert.Equal(1, gm.GamePoint);

        Play.Key(KeyCode.Escape);
        Assert.False(gm.pauseui.activeSelf);
        Play.Key(KeyCode.RightArrow);
        Assert.Equal(2, gm.GamePoint);
        // Once resumed, the same key scores again and GameTime is expected to be below its paused
        // value.
        Assert.True(gm.GameTime < time);

        Play.Key(KeyCode.Escape);
        pause.button_Start();
        Play.Key(KeyCode.RightArrow);
        Assert.Equal(3, gm.GamePoint);

        Play.Key(KeyCode.Escape);
        pause.button_Exit();
        // One frame after Exit, the run is over and its three points are saved as the best score.
        Engine.Frames(1);
        Assert.False(gm.isStart);
        Assert.False(gm.pauseui.activeSelf);
        Assert.True(gm.restui.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("bestpoint"));
    }

    [Fact]
    public void QuitDialogPausesClosesOnEscOrStartAndExitQuits()
    {
        GameManager gm = Run();
        Exit exit = Panel<Exit>("Exit");
        exit.enableUI();
        Engine.Frames(1);
        Assert.True(exit.exitui.activeSelf);
        Assert.Equal(new[] { "Quit the game?", "Cancel", "Quit" }, new[] { exit.text_exit_title.text, exit.text_start.text, exit.text_exit.text });
        // While the quit dialog is open, keys are ignored and the score stays at 0.
        Play.Key(KeyCode.RightArrow);
        Assert.Equal(0, gm.GamePoint);

        Play.Key(KeyCode.Escape);
        Assert.False(exit.exitui.activeSelf);
        Assert.False(gm.isPause);

        exit.enableUI();
        exit.button_Start();
        Assert.False(exit.exitui.activeSelf);
        Play.Key(KeyCode.RightArrow);
        Assert.Equal(1, gm.GamePoint);

        exit.enableUI();
        exit.button_Exit();
        // Engine.Frames returns false once the engine has stopped, and stopped names the quit
        // call.
        Assert.False(Engine.Frames(1));
        Assert.Equal("Application.Quit", Engine.stopped);
    }

    [Fact]
    public void LoadingDotsCycleEachSecondWhileShown()
    {
        Play.Start();
        GameManager.current.enableLoading();
        Engine.Frames(1);
        Text text = Panel<Loading>("Loading").text_loading;
        // Each second adds a dot up to three, then wraps to one: "..", "...", ".", "..".
        Assert.Equal("..", text.text);
        Play.Wait(1f);
        Assert.Equal("...", text.text);
        Play.Wait(1f);
        Assert.Equal(".", text.text);
        Play.Wait(1f);
        Assert.Equal("..", text.text);

        GameManager.current.disableLoading();
        // After disableLoading the panel is hidden and the dots stay at "..".
        Play.Wait(1f);
        Assert.False(GameManager.current.loadingui.activeSelf);
        Assert.Equal("..", text.text);
    }
}
