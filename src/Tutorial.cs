using UnityEngine;

/// <summary>
/// How-to-play panel shown before each run; its tap (GameManager.ReadyToStart) starts the run.
/// </summary>
public class Tutorial : MonoBehaviour {

    public GameObject tutorialui;

    public void enableUI()
    {
        tutorialui.SetActive(true);
    }

    public void disableUI()
    {
        tutorialui.SetActive(false);
    }
}
