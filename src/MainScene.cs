/*
 * Builds MainScene in code for Engine.Load. Load makes each root with Make, which leaves roots
 * inactive, and hangs children, panels and prefabs beneath them through the small helpers. It
 * fills every inspector field, and only at the end activates the roots in a fixed order, so that
 * each Awake runs once its fields are set. Panels are switched off one by one, so their scripts
 * wake only when the game shows them. The Prefabs holder is never activated, so its objects serve
 * only as templates for ObjectPool's copies. Sprites and Clip give named blank assets, and those
 * names are what the host prints.
 */
using UnityEngine;
using UnityEngine.UI;
using ProgressBar;

/// <summary>
/// The main scene as code, with Unity API only: every object, component and inspector value that
/// the scripts expect, with blank placeholder art and sound. Objects are made inactive, filled, then
/// activated, so that every Awake sees its fields; prefabs sit under an inactive holder and never run.
/// </summary>
public static class MainScene
{
    public static void Load()
    {
        // Made first, so that GameManager reads the input before the other scripts update.
        GameObject manager = Make("GameManager", null);
        GameObject main_camera = Make("Main Camera", null);
        main_camera.AddComponent<Camera>();

        // This holder is left out of the activation list at the end, so Box, the characters and
        // the pickups below it never Awake or update. Make leaves children active themselves, so
        // the copies that Instantiate makes of them are active and wake at once.
        GameObject prefabs = Make("Prefabs", null);
        GameObject box = Make("Box", prefabs);
        box.AddComponent<SpriteRenderer>();
        // Eleven sprites, Box0 to Box10, each 80 pixels wide at one pixel per unit, which is 80
        // world units, the same 80 as BoxMap's box_width below.
        box.AddComponent<Box>().msprit = Sprites("Box", 11, 80, 40);
        GameObject clock = Pickup("Clock", 0, 2, prefabs);
        // The Clock prefab carries both the Gem component that Pickup added (money 0, time 2) and
        // this Clock component.
        clock.AddComponent<Clock>().delete = Clip("clock");

        GameObject pool = Make("ObjectPool", null);
        ObjectPool objectpool = pool.AddComponent<ObjectPool>();
        // Parallel to amountToBuffer: prefab i is buffered amountToBuffer[i] times, so 50 boxes, 3
        // Penguins, 3 Cats, 5 Gems, 2 Clocks and 1 Trophy. Both arrays must change together.
        objectpool.prefabs = new GameObject[] { box, Character("Penguin", 0, prefabs), Character("Cat", 100, prefabs),
            Pickup("Gem", 1, 0, prefabs), clock, Pickup("Trophy", 0, 0, prefabs) };
        objectpool.amountToBuffer = new int[] { 50, 3, 3, 5, 2, 1 };

        GameObject lang = Make("Lang", null);
        lang.AddComponent<Lang>();

        GameObject sound = Make("SoundManager", null);
        sound.AddComponent<AudioSource>();
        SoundManager soundmanager = sound.AddComponent<SoundManager>();
        soundmanager.button = Clip("button");
        soundmanager.music = Clip("music");

        GameObject boxmap = Make("BoxMap", null);
        boxmap.AddComponent<BoxMap>().box_width = 80f;

        GameObject back = Make("Background", null);
        Background background = back.AddComponent<Background>();
        // Three full-screen 720 by 1280 pictures, matching the stub's Screen size at one unit per
        // pixel.
        background.backgrounds = new GameObject[] { Picture("Background0", back), Picture("Background1", back), Picture("Background2", back) };
        background.catObj = Picture("Cat", back);
        background.boxmap = boxmap;

        GameObject canvas = Make("Canvas", null);
        // The host lists the canvas's direct children as panels, so every panel must be a child of
        // the canvas to be printed.
        GameObject tutorialui = Panel("Tutorial", canvas);
        tutorialui.AddComponent<Tutorial>().tutorialui = tutorialui;

        GameObject gameui = Panel("Game", canvas);
        Game game = gameui.AddComponent<Game>();
        game.gameui = gameui;
        game.text_point = Label("point", gameui);
        game.panal_warning = Make("warning", gameui);
        game.audio_warning = Clip("warning");
        game.text_time = Label("time", gameui);
        game.label_second = Make("second", gameui);
        game.Button_abort = Make("abort", gameui).AddComponent<Button>();
        game.CompletionCircle = Make("CompletionCircle", gameui).AddComponent<ProgressRadialBehaviour>();

        GameObject pauseui = Panel("Pause", canvas);
        Pause pause = pauseui.AddComponent<Pause>();
        pause.pauseui = pauseui;
        pause.text_pause = Label("pause", pauseui);
        pause.text_start = Label("start", pauseui);
        pause.text_exit = Label("exit", pauseui);
        pause.ready_audio = Clip("ready");
        pause.go_audio = Clip("go");

        GameObject exitui = Panel("Exit", canvas);
        Exit exit = exitui.AddComponent<Exit>();
        exit.exitui = exitui;
        exit.gameui = gameui;
        exit.text_exit_title = Label("exit_title", exitui);
        exit.text_start = Label("start", exitui);
        exit.text_exit = Label("exit", exitui);
        // Exit reuses Pause's clips rather than making its own.
        exit.ready_audio = pause.ready_audio;
        exit.go_audio = pause.go_audio;

        GameObject loadingui = Panel("Loading", canvas);
        Loading loading = loadingui.AddComponent<Loading>();
        loading.loadingui = loadingui;
        loading.text_loading = Label("loading", loadingui);

        GameObject earnui = Panel("Earn", canvas);
        Earn earn = earnui.AddComponent<Earn>();
        earn.earnui = earnui;
        // Earn and Store each have a child named "character", which is not ambiguous because they
        // sit under different parents.
        earn.image_select_character = Make("character", earnui);
        earn.image_select_character.AddComponent<Image>();
        earn.text_earn_text = Label("earn", earnui);
        earn.text_end = Label("end", earnui);

        GameObject storeui = Panel("Store", canvas);
        Store store = storeui.AddComponent<Store>();
        store.storeui = storeui;
        store.image_select_character = Make("character", storeui);
        store.image_select_character.AddComponent<Image>();
        store.text_gem = Label("gem", storeui);
        store.button_start = Make("start", storeui);
        store.button_start.AddComponent<Button>();

        // The component is added late, while the manager is still inactive, so it does not Awake
        // here. Its update order comes from the manager object having been made first.
        GameManager gamemanager = manager.AddComponent<GameManager>();
        gamemanager.tutorialui = tutorialui;
        gamemanager.gameui = gameui;
        // The same helper builds two separate Rest panels, each with its own Rest component and
        // labels.
        gamemanager.restui = RestPanel("Rest", canvas);
        gamemanager.skillzRestui = RestPanel("SkillzRest", canvas);
        gamemanager.pauseui = pauseui;
        // Facebook and Continue are bare panels with no script.
        gamemanager.facebookui = Panel("Facebook", canvas);
        gamemanager.loadingui = loadingui;
        gamemanager.earnui = earnui;
        gamemanager.storeui = storeui;
        gamemanager.continueui = Panel("Continue", canvas);
        gamemanager.beep = Clip("beep");
        gamemanager.buysuccess = Clip("buysuccess");
        gamemanager.object_scale = 0.3f;
        gamemanager.CookingTime = 60;

        // Activation runs each root's Awakes, then those of its active children, in this order.
        // The manager comes last, so its Awake runs after all the others.
        foreach (GameObject root in new GameObject[] { main_camera, pool, lang, sound, boxmap, back, canvas, manager })
        {
            root.SetActive(true);
        }
    }

    // A root object is made inactive, to be filled and then activated.
    static GameObject Make(string name, GameObject parent)
    {
        // Only roots are switched off. A child stays active itself and is held back only by its
        // inactive root, so SetParent's Wake finds nothing to wake.
        GameObject go = new GameObject(name);
        if (parent == null)
            go.SetActive(false);
        else
            go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Panel(string name, GameObject canvas)
    {
        GameObject panel = Make(name, canvas);
        // Switched off explicitly, because Make leaves children active. This way the panel's
        // script does not Awake when the canvas is activated.
        panel.SetActive(false);
        return panel;
    }

    static Text Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static GameObject RestPanel(string name, GameObject canvas)
    {
        GameObject restui = Panel(name, canvas);
        Rest rest = restui.AddComponent<Rest>();
        rest.restui = restui;
        rest.text_point = Label("point", restui);
        rest.text_best = Label("best", restui);
        rest.text_gem = Label("gem", restui);
        return restui;
    }

    static GameObject Picture(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        // A single sprite, named after the object with a 0 appended, such as Background0.
        go.AddComponent<SpriteRenderer>().sprite = Sprites(name, 1, 720, 1280)[0];
        return go;
    }

    static GameObject Character(string name, int price, GameObject prefabs)
    {
        GameObject go = Make(name, prefabs);
        go.AddComponent<SpriteRenderer>();
        Character character = go.AddComponent<Character>();
        // Three sprites. Store shows msprit[2], so the host prints Penguin2 or Cat2 for the
        // selected character.
        character.msprit = Sprites(name, 3, 100, 150);
        character.walk = Clip("walk");
        character.character_sound = Clip(name);
        character.down = Clip("down");
        // The character's price: 0 for Penguin, 100 for Cat.
        character.gem = price;
        return go;
    }

    static GameObject Pickup(string name, int money, int time, GameObject prefabs)
    {
        GameObject go = Make(name, prefabs);
        go.AddComponent<SpriteRenderer>().sprite = Sprites(name, 1, 40, 40)[0];
        Gem gem = go.AddComponent<Gem>();
        gem.money = money;
        gem.time = time;
        gem.delete = Clip("delete");
        return go;
    }

    // Blank placeholder sprites.
    static Sprite[] Sprites(string name, int count, int width, int height)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 1f);
            // The index makes each name distinct. The host prints an Image's sprite by this name.
            sprites[i].name = name + i;
        }
        return sprites;
    }

    static AudioClip Clip(string name)
    {
        // A tenth of a second of mono sound, 4410 samples at 44100 Hz. The stub's AudioClip.Create
        // keeps only the name.
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }
}
