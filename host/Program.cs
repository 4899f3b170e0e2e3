// The start: plays the Unity player's part. It writes the game mode as the start menu would, loads
// MainScene, runs its frames and takes one command a line from standard input, printing what the
// screen shows after each: every open panel with its texts, and the types of the lead's step and
// the next five (the same type: go forward; another: turn), each with the pickup that lies on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ProgressBar;
using UnityEngine;
using UnityEngine.UI;

string mode = args.Length > 0 ? args[0] : "Single";
PlayerPrefs.SetString("GameMode", mode);
if (mode == "Skillz")
    PlayerPrefs.SetInt("SkillzGame", 1); // as the tournament service does when it launches a match
Engine.scenes["MainScene"] = MainScene.Load;
Engine.Load("MainScene");
Engine.Frames(1);
Show();
string line;
while (Engine.stopped == null && (line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (w.FirstOrDefault())
        {
            case "right": Engine.Press(KeyCode.RightArrow); break;
            case "left": Engine.Press(KeyCode.LeftArrow); break;
            case "esc": Engine.Press(KeyCode.Escape); break;
            case "touch": Engine.Touch(Number(w[1]), Number(w[2])); break;
            case "wait": Engine.Frames((int)Math.Round(Number(w[1]) / 0.02f) - 1); break;
            case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
            default: Console.WriteLine("commands: right, left, esc, touch X Y, wait S, click Type.method [arg]"); continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine((e.InnerException ?? e).Message);
        continue;
    }
    GameManager before = GameManager.current;
    // A scene loaded at the end of the frame shows after its first frame.
    if (Engine.Frames(1) && (GameManager.current == before || Engine.Frames(1)))
        Show();
}
if (Engine.stopped != null)
    Console.WriteLine("stopped: " + Engine.stopped);

static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

// What a UI button wired to that public method does.
static void Click(string target, string arg)
{
    string[] name = target.Split('.');
    Type type = typeof(GameManager).Assembly.GetType(name[0]) ?? throw new ArgumentException("no script " + name[0]);
    MethodInfo m = type.GetMethods().Where(x => x.Name == name[1]).OrderBy(x => x.GetParameters().Length != (arg == null ? 0 : 1)).First();
    ParameterInfo[] p = m.GetParameters();
    m.Invoke(UnityEngine.Object.FindObjectOfType(type, true), p.Length == 0 ? null : new[] { Convert.ChangeType(arg ?? string.Empty, p[0].ParameterType, CultureInfo.InvariantCulture) });
}

static void Show()
{
    foreach (Transform panel in GameManager.current.tutorialui.transform.parent)
        if (panel.gameObject.activeSelf)
            Console.WriteLine(panel.gameObject.name + ":" + Describe(panel));
    Console.WriteLine("tiles:" + Tiles());
}

static string Describe(Transform t) =>
    string.Concat(t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => Item(c.gameObject) + Describe(c)));

static string Item(GameObject g)
{
    if (g.GetComponent<Text>() is Text text)
        return " " + g.name + "=" + text.text;
    if (g.GetComponent<Image>() is Image image)
        return " " + g.name + "=" + image.sprite;
    if (g.GetComponent<ProgressRadialBehaviour>() is ProgressRadialBehaviour circle)
        return " " + g.name + "=" + circle.Value.ToString("0", CultureInfo.InvariantCulture);
    return g.GetComponent<Button>() == null ? string.Empty : " [" + g.name + "]";
}

static string Tiles()
{
    ArrayList characters = (ArrayList)typeof(BoxMap).GetField("characterlist", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BoxMap.current);
    LinkedListNode<GameObject> node = characters.Count > 0 ? ((GameObject)characters[0]).GetComponent<Character>().Node : null;
    string tiles = string.Empty;
    for (int i = 0; i < 6 && node != null; i++, node = node.Next)
    {
        GameObject pickup = node.Value.GetComponent<Box>().Gem;
        tiles += " " + node.Value.GetComponent<Box>().Type + (pickup == null ? string.Empty : "+" + pickup.name);
    }
    return tiles;
}
