// The start: does the engine host's part. Engine scenes are not written, so the levels are built here
// in code; commands typed on stdin are fed to the game, one frame each, and the GUI's lines printed.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// LoadLevel only marks level 0 as pending, and the first frame builds it at its very end; the
    /// second frame starts the new behaviours and runs their OnGUI, so the first Print already
    /// shows the start menu.
    /// </summary>
    public static void Main()
    {
        AddLevels();
        Application.LoadLevel(0);
        Engine.Frame();
        Engine.Frame();
        Print();
        string line;
        // Reading stops once the game has quit or when stdin ends and ReadLine gives null.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line.Trim());
            Print();
        }
    }

    public static void AddLevels()
    {
        Application.AddLevel("StartMenu", StartMenuLevel);
        Application.AddLevel("Level1", Level1);
    }

    /// <summary>press NAME, axis NAME VALUE, click TEXT, slide LABEL VALUE, wait SECONDS.</summary>
    static void Command(string line)
    {
        // The verb is everything before the first space and the number is the last word of the
        // rest: "slide Speed 0.5" gives rest "Speed 0.5", name "Speed" and value 0.5.
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        int last = rest.LastIndexOf(' ');
        string name = last < 0 ? rest : rest.Substring(0, last);
        float value;
        // With no space in rest, last is -1, so the whole of rest is parsed; for "press Jump" that
        // fails and number is false, which press and click ignore because they take all of rest.
        // The invariant culture makes the decimal separator a dot whatever the machine's culture.
        bool number = float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        if (verb == "press") Input.Press(rest);
        else if (verb == "click") GUI.Click(rest);
        else if (verb == "axis" && number) Input.SetAxis(name, value);
        else if (verb == "slide" && number) GUI.Slide(name, value);
        else if (verb == "wait" && number)
        {
            // wait runs its own frames through Engine.Run, so it returns before the single frame
            // below.
            Engine.Run(value);
            return;
        }
        else
        {
            // An unknown verb, or a missing or unreadable number, runs no frame, and the Print
            // that follows repeats the last GUI lines.
            Console.WriteLine("commands: press NAME, axis NAME VALUE, click TEXT, slide LABEL VALUE, wait SECONDS");
            return;
        }
        // One frame lets the game see the command: Input.Clear at the end of the frame drops the
        // pressed button again, and a GUI click or slide is used up in that frame's OnGUI pass.
        Engine.Frame();
    }

    static void Print()
    {
        // GUI.drawn holds only the lines of the latest OnGUI pass; the blank line separates one
        // printout from the next.
        foreach (string drawn in GUI.drawn) Console.WriteLine(drawn);
        Console.WriteLine();
    }

    static Texture2D Blank(string name)
    {
        // A 1x1 texture is enough because the GUI prints only its name when it is drawn as a
        // label.
        return new Texture2D(1, 1) { name = name };
    }

    static Transform Child(string name, Transform parent, Vector3 localPosition)
    {
        // The parent is set before localPosition because setting parent keeps the world pose; in
        // this order the given offset ends up in the parent's space.
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        child.localPosition = localPosition;
        return child;
    }

    static void StartMenuLevel()
    {
        StartMenu menu = new GameObject("Start Menu").AddComponent<StartMenu>();
        menu.splashText = new[] { "Now with more cubes!", "Mind the lasers.", "Push, pull, throw." };
        menu.firstLevel = "Level1";
        menu.spikesTitle = Blank("title");
    }

    /// <summary>The player rig and every part the level scripts look up, a floor and one cube.</summary>
    static void Level1()
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<Collider>().size = new Vector3(1, 2, 1);
        player.AddComponent<CharacterMotor>();
        player.AddComponent<PlayerControl>();
        // Two MouseLooks split the view: this one keeps the default MouseX and turns the whole
        // body, while the one on the eye pitches only the camera.
        MouseLook mouseX = player.AddComponent<MouseLook>();

        // The player's centre is at y 1, so the camera ends up at world height 1.4.
        Transform eye = Child("Main Camera", player.transform, new Vector3(0, 0.4f, 0));
        eye.tag = "MainCamera";
        eye.gameObject.AddComponent<Camera>();
        MouseLook mouseY = eye.gameObject.AddComponent<MouseLook>();
        mouseY.axes = MouseLook.RotationAxes.MouseY;
        ForceGun gun = eye.gameObject.AddComponent<ForceGun>();
        gun.firePos = Child("Fire Point", eye, new Vector3(0, 0, 2));
        // -1 has every bit of the mask set.
        gun.mask = -1;

        Level level = new GameObject("Level").AddComponent<Level>();
        level.levelName = "Level 1";
        level.player = player.transform;
        level.mouseX = mouseX;
        level.mouseY = mouseY;
        level.secCam = Child("Second Camera", eye, Vector3.zero).gameObject.AddComponent<Camera>();
        level.effectQuad = Child("Effect Quad", eye, new Vector3(0, 0, 0.5f)).gameObject.AddComponent<Renderer>();
        level.crosshairs = Blank("crosshair");
        level.controlImage = Blank("controls");

        GameOptions options = new GameObject("Options").AddComponent<GameOptions>();
        options.mainLight = new GameObject("Main Light").AddComponent<Light>();

        GameObject floor = new GameObject("Floor");
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.transform.localScale = new Vector3(40, 1, 40);
        floor.AddComponent<Collider>();

        GameObject cube = new GameObject("Cube") { layer = 10 };
        cube.transform.position = new Vector3(0, 0.75f, 3);
        cube.transform.localScale = Vector3.one * 1.5f;
        cube.AddComponent<Collider>();
        cube.AddComponent<Renderer>();
        cube.AddComponent<Rigidbody>();
        PhysicsObject physics = cube.AddComponent<PhysicsObject>();
        physics.damagedVersion = new Material { name = "damaged" };
        physics.ruinedVersion = new Material { name = "ruined" };
    }
}
