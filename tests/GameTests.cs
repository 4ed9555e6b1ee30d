// Drives the scripts of src/ as example/ joins them: its levels, its keys and the stand-in's frames.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Every test starts in level 1; LoadLevel drops the objects and pending invokes of any earlier
    /// level, but Time.time keeps counting across tests.
    /// </summary>
    public GameTests()
    {
        Application.levelBuilder = Program.BuildLevel;
        Application.LoadLevel(1);
    }

    static GameObject Find(string name) { return GameObject.Find(name); }

    static void Steps(params string[] keys)
    {
        foreach (string key in keys)
            Program.Step(key);
    }

    /// <summary>
    /// The key is held for every frame of the run, yet anyKeyDown is true only in the first of
    /// them, since NextFrame clears the flag that SetKey raised.
    /// </summary>
    static void HoldKey(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Program.Run(seconds);
        Input.SetKey(key, false);
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Positions count as equal within a distance of 0.01.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
    }

    static void AssertAt(string name, float x, float y, float z) { AssertNear(new Vector3(x, y, z), Find(name).transform.position); }

    /// <summary>
    /// The last element is the line that Program prints as the boot log.
    /// </summary>
    static string[] BootLog() { return Find("BootingText").GetComponent<TextMesh>().text.Split('\n'); }

    // Title screen

    [Fact]
    public void TitleScreenStaysUntilAnyKeyLoadsTheNextLevel()
    {
        // "wait" presses nothing, so the title stays; "enter" is not in the key table and presses
        // KeyCode.None, which still makes anyKeyDown true.
        Application.LoadLevel(0);
        Steps("wait");
        Assert.Equal(0, Application.loadedLevel);
        Steps("enter");
        Assert.Equal(1, Application.loadedLevel);
    }

    // Walk

    [Fact]
    public void StepGlidesOneTileWhileTheBoxRolls()
    {
        // One frame of the arrow, then 12 frames: at 0.6 of the way the box has turned 50 to 70
        // degrees, and after 18 more frames, 30 in all, the step is done.
        HoldKey(KeyCode.UpArrow, 1f / 30);
        Program.Run(0.4f);
        AssertAt("PlayerObject", 0.6f, 1, 0);
        Assert.InRange(Quaternion.Angle(Find("PlayerObjectBox").transform.rotation, Quaternion.identity), 50, 70);
        Program.Run(0.6f);
        AssertAt("PlayerObject", 1, 1, 0);
    }

    [Fact]
    public void StepIsRefusedByAWallAheadOrBehindAndByAnEdge()
    {
        // From x 0 facing +x, two steps reach x 2 and the third meets the wall at x 3; after two
        // turns to face -x, stepping back also meets the wall; after d the player faces +z, where
        // no tile lies.
        Steps("w", "w", "w");
        AssertAt("PlayerObject", 2, 1, 0);
        Steps("a", "a", "s");
        AssertAt("PlayerObject", 2, 1, 0);
        Steps("d", "w");
        AssertAt("PlayerObject", 2, 1, 0);
    }

    [Fact]
    public void HeldKeyActsOncePerPause()
    {
        // Two seconds, the key held through the first, leave the player two tiles on from x 0, far
        // fewer than one step per frame.
        HoldKey(KeyCode.W, 1);
        Program.Run(1);
        AssertAt("PlayerObject", 2, 1, 0);
    }

    // Turn

    [Fact]
    public void TurnsAQuarterAndTheNextStepGoesTheNewWay()
    {
        Steps("w", "w", "a");
        AssertNear(Vector3.forward, Find("PlayerObject").transform.rotation * Vector3.right);
        Steps("left", "w");
        AssertAt("PlayerObject", 1, 1, 0);
        Steps("d");
        AssertNear(Vector3.forward, Find("PlayerObject").transform.rotation * Vector3.right);
    }

    // Boot log

    [Fact]
    public void EachStepAddsALineOfThePool()
    {
        // Reflection reads the private pool so that each added line can be checked against it.
        FieldInfo pool = typeof(PlayerController).GetField("bootingTextLines", BindingFlags.NonPublic | BindingFlags.Instance);
        Steps("w", "s");
        string[] log = BootLog();
        // An opening line and one line for each of the two steps.
        Assert.Equal(3, log.Length);
        Assert.All(log.Skip(1), line => Assert.Contains(line, (string[])pool.GetValue(Find("PlayerObject").GetComponent<PlayerController>())));
    }

    [Fact]
    public void BootLogKeepsSevenSegmentsAndATurnEmptiesIt()
    {
        // Eight presses, most of them refused at the wall, still leave seven lines.
        Steps("w", "w", "w", "w", "w", "w", "w", "w");
        Assert.Equal(7, BootLog().Length);
        Steps("d");
        Assert.Equal(new[] { "" }, BootLog());
    }

    // NPC patrol

    [Fact]
    public void NpcStepsForwardOnceASecond()
    {
        // The NPC starts at x 5: one tile on before 0.9 s, two before 1.9 s.
        Program.Run(0.9f);
        AssertAt("NPC", 6, 1, 0);
        Program.Run(1);
        AssertAt("NPC", 7, 1, 0);
    }

    [Fact]
    public void NpcTurnsLeftWhereItIsBlockedAndWalksOn()
    {
        // At x 7 there is no tile at x 8, so it turns to +z and steps to (7, 1, 1) by 3.9 s.
        Program.Run(3.9f);
        AssertAt("NPC", 7, 1, 1);
    }

    // Elevator

    [Fact]
    public void ElevatorCarriesItsRiderUp()
    {
        // w reaches (1, 1, 0), a faces +z, and w steps onto the elevator at (1, 0.4, 1); the wait
        // ends with the player on the upper floor and the elevator at 1.3.
        Steps("w", "a", "w", "wait");
        AssertAt("PlayerObject", 1, 2, 1);
        AssertAt("Elevator", 1, 1.3f, 1);
    }

    [Fact]
    public void KeysPauseForOneSecondOnceARideStarts()
    {
        Steps("w", "a");
        // The first frame steps onto the elevator; the rest of the hold must not carry the player
        // on to z 2.
        HoldKey(KeyCode.W, 1.2f);
        Program.Run(1);
        AssertAt("PlayerObject", 1, 2, 1);
    }

    [Fact]
    public void ElevatorStaysWhileRiddenThenCarriesTheNextRiderDown()
    {
        Steps("w", "a", "w");
        Program.Run(7);
        AssertAt("PlayerObject", 1, 2, 1);
        AssertAt("Elevator", 1, 1.3f, 1);
        // Stepping off to z 2 leaves the elevator at 1.4; s steps back onto it, and it brings the
        // player down to the ground at (1, 1, 1).
        Steps("w", "wait");
        AssertAt("Elevator", 1, 1.4f, 1);
        Steps("s", "wait");
        AssertAt("PlayerObject", 1, 1, 1);
        AssertAt("Elevator", 1, 0.3f, 1);
    }

    // Goal

    [Fact]
    public void GoalShrinksThePanelsThenLoadsOneLevelFurther()
    {
        // Up the elevator and two steps along the upper floor reach the goal at z 3.
        Steps("w", "a", "w", "wait", "w", "w");
        Assert.InRange(Find("EgoWindowPlane").transform.localScale.x, 0.9f, 0.99f);
        Assert.Equal(Find("EgoWindowPlane").transform.localScale, Find("TopWindowPlane").transform.localScale);
        Assert.True(Find("SideWindowPlane").transform.position.y < -0.1f);
        Program.Run(4);
        Assert.Equal(1, Application.loadedLevel);
        Program.Run(10);
        // Index 2 is one past the current level, which BuildLevel leaves empty.
        Assert.Equal(2, Application.loadedLevel);
    }

    // Cube decoration

    [Fact]
    public void CubesTakeAQuarterTurnATextureQuarterAndAColourLightenedByPosition()
    {
        Program.Run(0.1f);
        foreach (cubeRotator cube in Object.FindObjectsOfType<cubeRotator>())
        {
            Transform t = cube.transform;
            Vector3 up = t.rotation * Vector3.up, right = t.rotation * Vector3.right;
            // Every axis component is a whole number, so each cube is turned in quarter turns
            // only.
            Assert.All(new[] { up.x, up.y, up.z, right.x, right.y, right.z }, c => Assert.Equal(System.Math.Round(c), c, 0.001));
            Material material = cube.GetComponent<MeshRenderer>().material;
            Vector2 offset = material.GetTextureOffset("_MainTex");
            Assert.Equal(offset.x, offset.y);
            Assert.Contains(offset.x, new[] { 0f, 0.25f, 0.5f, 0.75f });
            // For example, the ground cube at (7, 0, 1) gives 0.5 + 2 * 0.1 + 1 * 0.2 = 0.9, and
            // the upper cube at (1, 1, 3) gives 0.5 + 0.1 + 0.2 = 0.8.
            float lighter = 0.5f + t.position.x % 5 * 0.1f + t.position.z % 2 * 0.2f;
            Color color = material.GetColor("_Color");
            Assert.Equal(new[] { lighter, lighter, lighter, 1 }, new[] { color.r, color.g, color.b, color.a });
        }
    }
}
