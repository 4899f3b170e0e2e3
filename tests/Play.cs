using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts MainScene as the host does, on a PlayerPrefs file of its own, and plays it.
/// </summary>
static class Play
{
    public static void Start(string mode = "Single", int seed = 1, string prefs = null)
    {
        PlayerPrefs.path = prefs ?? Path.GetTempFileName();
        PlayerPrefs.SetString("GameMode", mode);
        if (mode == "Skillz")
            PlayerPrefs.SetInt("SkillzGame", 1);
        UnityEngine.Random.InitState(seed);
        Engine.scenes["MainScene"] = MainScene.Load;
        Engine.Load("MainScene");
        Engine.Frames(1);
    }

    public static void Key(KeyCode key)
    {
        Engine.Press(key);
        Engine.Frames(1);
    }

    public static void Wait(float seconds) => Engine.Frames((int)Math.Round(seconds / 0.02f));

    public static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    public static ArrayList Characters => (ArrayList)Field(BoxMap.current, "characterlist");
    public static LinkedList<GameObject> Tiles => (LinkedList<GameObject>)Field(BoxMap.current, "boxlist");
    public static Character Lead => ((GameObject)Characters[0]).GetComponent<Character>();
    public static int Type(LinkedListNode<GameObject> tile) => tile.Value.GetComponent<Box>().Type;

    // Forward when the next step has the lead's step's type, else turn.
    public static KeyCode Right => Type(Lead.Node) == Type(Lead.Node.Next) ? KeyCode.RightArrow : KeyCode.LeftArrow;
    public static KeyCode Wrong => Right == KeyCode.RightArrow ? KeyCode.LeftArrow : KeyCode.RightArrow;
}
