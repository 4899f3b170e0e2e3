/*
 * Pause dialog. enableUI sets the localized labels, sets GameManager.isPause and shows the panel.
 * button_Start clears the flag and hides the panel, and button_Exit ends the round early through
 * the rest screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour
{
    public Text text_pause;
    public Text text_start;
    public Text text_exit;
    public GameObject pauseui;
    public AudioClip ready_audio;
    public AudioClip go_audio;
    AudioSource audiosource;

    // Use this for initialization
    void Start()
    {
        audiosource = gameObject.AddComponent<AudioSource>();
        audiosource.loop = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void button_Start()
    {
        GameManager.current.isPause = false;
        pauseui.SetActive(false);
    }

    public void button_Exit()
    {
        GameManager.current.isPause = false;
        GameManager.current.isStart = false;
        // The flags are cleared first so input and timing stop. setRestScene reads SkillzGame
        // while it is still set, before setRestGameSkillz resets it to 0.
        GameManager.current.setRestScene();
        if (PlayerPrefs.GetInt("SkillzGame") == 1)
        {
            GameManager.current.setRestGameSkillz(true);
        }
        pauseui.SetActive(false);
    }

    public void enableUI()
    {
        text_pause.text = Lang.current.Strings["pause"];
        text_start.text = Lang.current.Strings["pausestart"];
        text_exit.text = Lang.current.Strings["pauseexit"];
        GameManager.current.isPause = true;
        pauseui.SetActive(true);
    }
}
