/*
 * Localized text table. Awake registers the shared instance and fills Strings from the "lang" XML
 * resource for the device language, falling back to English. Other UI scripts index Strings by key
 * when their panels open.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Lang : MonoBehaviour
{
	Dictionary<string, string> strings;
	public static Lang current;
	public Dictionary<string, string> Strings{ get {return strings;} set {strings = value;} }
	// Use this for initialization
	void Awake()
	{
		if (current == null)
		{
			current = this;
		}
		else
		{
			Destroy(gameObject);
		}
		/*언어 생성 */
		strings = new Dictionary<string, string>();
		// The SystemLanguage enum name, for example "Korean", is used as the XML element name to
		// look up.
		string langs = Application.systemLanguage.ToString();
		setup("lang.xml", langs);
	}
	void Start () {

	}

	public void setup(string path, string language) {
        setLanguage(path, language);
	}

	public void setLanguage(string path, string language) {

        XmlDocument doc = new XmlDocument();
        // A null resolver stops XmlDocument from fetching external DTDs or entities.
        doc.XmlResolver = null;
        TextAsset lang = Resources.Load("lang") as TextAsset;
        // Without the resource the dictionary stays empty, so every later Strings lookup throws
        // KeyNotFoundException.
        if (lang == null)
            return;


        doc.LoadXml(lang.ToString());

        strings = new Dictionary<string, string>();


        XmlNode node = doc.DocumentElement.SelectSingleNode(language);
        /* 검색된 언어가 없을 경우 영어로 기본으로 변경. */
        if (node == null)
            node = doc.DocumentElement.SelectSingleNode("English");
        if (node != null)
        {
            foreach (XmlElement each in node)
            {
                // Each child element's name attribute becomes a key and its inner text the value.
                // A repeated name makes Add throw.
                strings.Add(each.GetAttribute("name"), each.InnerText);
            }
        }
        else
        {
            Debug.LogError("The specified language does not exist: " + language);
        }

    }

	
	// Update is called once per frame
	void Update () {
	
	}
}
