using UnityEngine;

public class Background : MonoBehaviour
{
    public GameObject[] backgrounds;
    public GameObject catObj;
    public GameObject boxmap;

    // Use this for initialization
    void Start()
    {
        foreach (GameObject background in backgrounds)
        {
            background.SetActive(false);
        }

        // The upper bound is exclusive for ints, so any element can be picked; an empty array
        // would make the index invalid.
        int index = Random.Range(0, backgrounds.Length);
        backgrounds[index].SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
