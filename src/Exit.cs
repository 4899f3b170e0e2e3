/*
 * Runs the quit dialog. enableUI writes the localized labels, pauses the game through GameManager
 * and shows the panel. button_Start resumes and hides it, button_Exit quits the application, and
 * Escape hides an open dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class Exit : MonoBehaviour {

    public Text text_exit_title;
    public Text text_start;
    public Text text_exit;
    public GameObject exitui;
    public GameObject gameui;
    public AudioClip ready_audio;
    public AudioClip go_audio;
    AudioSource audiosource;

    // Use this for initialization
    void Start () {
	
	}

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)){
            // Escape only hides the panel, so GameManager.isPause stays set until button_Start
            // clears it.
            if (exitui.activeSelf)
            {
                Debug.Log("exit close");
                exitui.SetActive(false);
            }
        }
        
	}

    public void button_Start()
    {
        GameManager.current.isPause = false;
        if (exitui != null)
        {
            exitui.SetActive(false);
        }
    }

    public void button_Exit()
    {
        Application.Quit();
    }

    public void enableUI()
    {
        // Each label is optional and a missing text field is skipped, but exitui itself must be
        // assigned.
        if (text_exit_title != null)
        {
            text_exit_title.text = Lang.current.Strings["exit"];
        }
        if (text_start != null)
        {
            text_start.text = Lang.current.Strings["exitstart"];
        }
        if (text_exit != null)
        {
            text_exit.text = Lang.current.Strings["exitexit"];
        }
        GameManager.current.isPause = true;
        exitui.SetActive(true);
    }
}
