/*
 * Drives the in-round HUD from GameManager state. Each frame it mirrors the score onto the label
 * and, in Skillz mode, the remaining-time percentage onto the radial bar. enableUI and disableUI
 * reset the bar and show or hide the panel. warning, decreasetime and showMessage display
 * short-lived feedback that a coroutine clears after a fixed delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ProgressBar;

public class Game : MonoBehaviour
{
    public Text text_point;

    public GameObject gameui;
    /*경고 판낼 이미지*/
    public GameObject panal_warning;

    public AudioClip audio_warning;

    /*시간 표시 하기 */
    public Text text_time;


    /*초를 표시해줘야 할 변수*/
    public GameObject label_second;

    /*중도 포기 버튼 */
    public Button Button_abort;
    /*원형 시각 표시*/
    [SerializeField]
    public ProgressRadialBehaviour CompletionCircle;


    [SerializeField]
    public System.Collections.ArrayList restcharacter;

    // Use this for initialization
    void Start()
    {
        // Replaces any inspector value with the component on the child named "CompletionCircle".
        // That child must exist, or Start throws.
        CompletionCircle = transform.Find("CompletionCircle").GetComponent<ProgressRadialBehaviour>();
        restcharacter = new System.Collections.ArrayList();
    }

    // Update is called once per frame

    void Update()
    {
        // The HUD refreshes while a round runs or while it is paused, and stays frozen when
        // neither flag is set.
        if (!GameManager.current.isStart && !GameManager.current.isPause)
            return;

        // The text is written only when the score has changed, which avoids rebuilding the UI text
        // every frame.
        if (text_point.text != GameManager.current.GamePoint.ToString())
        {
            text_point.text = GameManager.current.GamePoint.ToString();
        }
        if (GameManager.current.isSkillz)
        {
            // GameTime falls from 100 toward 0 as the Skillz countdown elapses, so the bar empties
            // toward the deadline.
            CompletionCircle.Value = GameManager.current.GameTime;
        }
        else
        {
            CompletionCircle.Value = 0;
        }
    }
    public void enableUI()
    {
        CompletionCircle.Value = 0;
        text_time.text = string.Empty;
        panal_warning.SetActive(false);
        gameui.SetActive(true);
        if (GameManager.current.isSkillz)
        {
            label_second.SetActive(true);
        }
        else
        {
            label_second.SetActive(false);
        }
    }

    public void disableUI()
    {
        CompletionCircle.Value = 0;
        gameui.SetActive(false);
    }

    public void warning()
    {
        panal_warning.SetActive(true);
        SoundManager.current.playmusic(audio_warning);
        StartCoroutine(warningEnd());
    }

    IEnumerator warningEnd()
    {
        yield return new WaitForSeconds(0.2f);
        panal_warning.SetActive(false);
    }

    public void decreasetime(float seconds)
    {
        text_time.text = seconds.ToString() + Lang.current.Strings["second"];
        // For example, decreasetime(2) shows "2" followed by the localized "second" word for half
        // a second.
        StartCoroutine(decreasetimeEnd(0.5f));

    }

    public void showMessage(string message)
    {
        text_time.text = message;
        StartCoroutine(decreasetimeEnd(1f));
    }
    IEnumerator decreasetimeEnd(float time)
    {
        yield return new WaitForSeconds(time);
        text_time.text = string.Empty;
    }
}
