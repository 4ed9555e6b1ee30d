// Does the engine's part for the scripts in src/ on stubs/UnityEngine: builds the levels in code,
// fills the Inspector fields, feeds the keys given as arguments and runs the frames.
// Level 0 is the title screen, level 1 the one level, any other index an empty level.
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    const int FramesPerSecond = 30;

    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        { "w", KeyCode.W }, { "s", KeyCode.S }, { "a", KeyCode.A }, { "d", KeyCode.D },
        { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }
    };
    static cubeRotator cubesShown;

    public static void Main(string[] args)
    {
        Application.levelBuilder = BuildLevel;
        Application.LoadLevel(0);
        Print();
        foreach (string key in args)
        {
            Step(key);
            Print();
        }
    }

    // Holds the key for one frame, then runs on for one second; "wait" only runs the second.
    // A key name that is not in keys is still a key down.
    public static void Step(string key)
    {
        KeyCode code;
        keys.TryGetValue(key, out code);
        if (key != "wait")
        {
            Input.SetKey(code, true);
            PlayerLoop.Frame(1f / FramesPerSecond);
            Input.SetKey(code, false);
        }
        Run(1);
    }

    public static void Run(float seconds)
    {
        for (int frame = 0; frame < System.Math.Round(seconds * FramesPerSecond); frame++)
            PlayerLoop.Frame(1f / FramesPerSecond);
    }

    public static void BuildLevel(int index)
    {
        if (index == 0)
            new GameObject("Opening").AddComponent<OpeningScene>();
        if (index != 1)
            return;

        // The ground floor, seen from above with x to the right and z up: the player's row of
        // four tiles from (0, 0) with a wall on the last and an edge on either side, and apart
        // from it a ring of eight tiles from (5, 0) to (7, 2) round which the NPC patrols.
        for (int x = 0; x < 8; x++)
            for (int z = 0; z < 3; z++)
                if (x < 4 && z == 0 || x > 4 && (x != 6 || z != 1))
                    Floor(x, 0, z);
        Make("Wall", 3, 1, 0).AddComponent<BoxCollider>();

        // A thin elevator at (1, 1) up to a second floor of two tiles, the far one the goal.
        GameObject elevator = Make("Elevator", 1, 0.4f, 1);
        elevator.transform.localScale = new Vector3(1, 0.1f, 1);
        elevator.AddComponent<BoxCollider>();
        elevator.AddComponent<ElevatorBehavior>().numberOfLevels = 1;
        Floor(1, 1, 2);
        Floor(1, 1, 3);
        Make("Goal", 1, 2, 3).AddComponent<GoalNode>();

        Entity("PlayerObject", 0).AddComponent<PlayerController>();
        Entity("NPC", 5).AddComponent<NPC_Controller>();
        new GameObject("BootingText").AddComponent<TextMesh>();
        new GameObject("EgoWindowPlane");
        new GameObject("TopWindowPlane");
        new GameObject("SideWindowPlane");
    }

    static GameObject Make(string name, float x, float y, float z)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    static void Floor(float x, float y, float z)
    {
        GameObject cube = Make("Cube", x, y, z);
        cube.AddComponent<BoxCollider>();
        cube.AddComponent<MeshRenderer>().material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1));
        cube.AddComponent<cubeRotator>();
    }

    // An entity on the ground row z = 0, facing +x, with its collider and its box.
    static GameObject Entity(string name, float x)
    {
        GameObject entity = Make(name, x, 1, 0);
        entity.AddComponent<BoxCollider>();
        GameObject box = Make(name + "Box", x, 1, 0);
        box.transform.parent = entity.transform;
        entity.AddComponent<EntityController>().entityBox = box;
        return entity;
    }

    // One line as the screen would show it, and once a level has started a line for each cube.
    static void Print()
    {
        string line = "level " + Application.loadedLevel;
        GameObject player = GameObject.Find("PlayerObject");
        if (player != null)
            line += " | player " + player.transform.position + " facing " + player.transform.rotation * Vector3.right;
        GameObject npc = GameObject.Find("NPC");
        if (npc != null)
            line += " | NPC " + npc.transform.position;
        GameObject elevator = GameObject.Find("Elevator");
        if (elevator != null)
            line += " | elevator at height " + elevator.transform.position.y.ToString("F2");
        foreach (string name in new[] { "EgoWindowPlane", "TopWindowPlane", "SideWindowPlane" })
        {
            GameObject panel = GameObject.Find(name);
            if (panel != null)
                line += " | " + name + " scale " + panel.transform.localScale.x.ToString("F2") + " height " + panel.transform.position.y.ToString("F2");
        }
        GameObject bootingText = GameObject.Find("BootingText");
        if (bootingText != null)
        {
            string text = bootingText.GetComponent<TextMesh>().text;
            line += " | boot log \"" + text.Substring(text.LastIndexOf('\n') + 1) + "\"";
        }
        System.Console.WriteLine(line);

        cubeRotator[] cubes = Object.FindObjectsOfType<cubeRotator>();
        if (cubes.Length == 0 || cubes[0] == cubesShown)
            return;
        cubesShown = cubes[0];
        foreach (cubeRotator cube in cubes)
        {
            Transform t = cube.transform;
            Material material = cube.GetComponent<MeshRenderer>().material;
            System.Console.WriteLine("  cube " + t.position + " up " + t.rotation * Vector3.up + " right " + t.rotation * Vector3.right
                + " texture offset " + material.GetTextureOffset("_MainTex") + " colour " + material.GetColor("_Color"));
        }
    }
}
