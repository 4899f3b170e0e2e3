using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character store: the selected character's picture, the gem total, and the start button, shown
/// only when the selected character is owned.
/// </summary>
public class Store : MonoBehaviour {

    public GameObject storeui;
    public GameObject image_select_character;
    public Text text_gem;
    public GameObject button_start;

    public void enableUI()
    {
        refrashCharacter();
        checkCharacter();
        storeui.SetActive(true);
    }

    public void disableUI()
    {
        storeui.SetActive(false);
    }

    public void refrashCharacter()
    {
        GameObject t_character = ObjectPool.current.dictionary_objects[GameManager.current.SelectCharacter];
        image_select_character.GetComponent<Image>().sprite = t_character.GetComponent<Character>().msprit[2];
        text_gem.text = GameManager.current.GemCount.ToString();
    }

    public void checkCharacter()
    {
        button_start.SetActive(GameManager.current.UserCharacterList.Contains(GameManager.current.SelectCharacter));
    }
}
