/*
 * Shows the reward screen that can appear after a round. enableUI fills in the selected
 * character's image and the localized texts before making the panel visible, and disableUI hides
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Earn : MonoBehaviour {

    public GameObject earnui;
    public GameObject image_select_character;
    public Text text_earn_text;
    public Text text_end;

    // Use this for initialization
    void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void enableUI()
    {
        Debug.Log("enableUI");
        // Looks up the prefab by the selected character's name, so SelectCharacter must be a key
        // that ObjectPool registered. The image uses that prefab's third sprite.
        GameObject t_character = ObjectPool.current.dictionary_objects[GameManager.current.SelectCharacter];
        image_select_character.GetComponent<Image>().sprite = t_character.GetComponent<Character>().msprit[2];
        text_earn_text.text = Lang.current.Strings["earngem"];
        text_end.text = Lang.current.Strings["earnexit"];
        earnui.SetActive(true);

    }

    public void disableUI()
    {
        earnui.SetActive(false);
    }
}
