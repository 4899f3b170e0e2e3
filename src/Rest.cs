using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rest screen after a run: the run's score, the best score and the gem total.
/// </summary>
public class Rest : MonoBehaviour {

    public GameObject restui;
    public Text text_point;
    public Text text_best;
    public Text text_gem;

    public void enableUI()
    {
        text_point.text = GameManager.current.GamePoint.ToString();
        text_best.text = GameManager.current.BestPoint.ToString();
        calcMoney();
        restui.SetActive(true);
    }

    public void disableUI()
    {
        restui.SetActive(false);
    }

    public void calcMoney()
    {
        text_gem.text = GameManager.current.GemCount.ToString();
    }
}
