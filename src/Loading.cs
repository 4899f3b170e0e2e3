/*
 * Loading overlay whose label cycles ".", "..", "..." once a second from Start for as long as the
 * component runs. enableUI and disableUI only toggle the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {

    public Text text_loading;
    public GameObject loadingui;

    // Use this for initialization
    void Start () {
        text_loading.text = ".";
        StartCoroutine(loading_Text());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator loading_Text()
    {
        /*로딩 타임*/
        while (true)
        {
            // Any text other than the first two steps, including the third, restarts the cycle at
            // one dot.
            if (text_loading.text == ".")
            {
                text_loading.text = "..";
            }
            else if (text_loading.text == "..")
            {
                text_loading.text = "...";
            }
            else
            {
                text_loading.text = ".";
            }
            yield return new WaitForSeconds(1f);

        }


    }

    public void disableUI()
    {
        loadingui.SetActive(false);
    }

    public void enableUI()
    {
        loadingui.SetActive(true);
    }

}
