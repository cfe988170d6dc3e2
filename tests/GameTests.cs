/*
 * Plays the game end to end. Each test feeds Program.Run lines of held names and clicks, then
 * checks the returned change log and the objects the run leaves in PlayerLoop.objects. Every Play
 * rebuilds the menu from scratch, and saves are reset before each test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, played through the example's scenes and the engine stand-in's frame loop.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The empty line runs frame 1. The click in frame 2 then builds stage 1 at the end of that
    /// frame.
    /// </summary>
    const string Start = "\nclick=Start\n";
    /// <summary>
    /// Frame 3 is the level's first frame, and frame 4 holds Pitch once. The first test shows that
    /// Pitch is what frees the plane.
    /// </summary>
    const string Level1 = Start + "\nPitch\n";
    /// <summary>
    /// 480 frames at 0.02 s is 9.6 s of game time. The tests expect the plane to reach the finish
    /// within it, with the timer at 00:09.
    /// </summary>
    const string ToFinish = "480 Space\n";

    public GameTests() => GameManager.ResetSaves();

    static Airplane Plane => Object.FindObjectOfType<Airplane>();
    static Transform Camera => Object.FindObjectOfType<CameraFollow>().transform;

    static string Play(string input)
    {
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(input), output);
        return output.ToString();
    }

    static GameObject Find(string name) => PlayerLoop.objects.First(g => g.name == name);

    /// <summary>
    /// Labels are built before the pickups, so within one frame the Fuel line precedes "FuelN
    /// hidden". Next therefore returns the following change to the fuel reading.
    /// </summary>
    static string Next(string output, string after, string what)
    {
        return output.Split('\n').SkipWhile(line => !line.EndsWith(after)).Skip(1).First(line => line.Contains(what));
    }

    [Fact]
    public void FirstPitchStartsTheFlightAndSpaceThrusts()
    {
        Play(Start + "\n20 Space\n");
        // With no Pitch, the plane stays kinematic at its start even while Space is held.
        Assert.True(Plane.rb.isKinematic);
        Assert.Equal(new Vector3(0, 20, 0), Plane.transform.position);

        string output = Play(Level1 + "20 Pitch\n60 Space\n");
        Assert.False(Plane.rb.isKinematic);
        Assert.True(Plane.transform.forward.y > 0.1f);
        Assert.True(Plane.transform.position.y > 18);
        Assert.True(Plane.thrust.GetActive() && Plane.wind.GetActive());
        Assert.False(Plane.wings[0].GetActive() || Plane.wings[1].GetActive());
        Assert.Contains(" Timer: 00:01", output);
        Assert.Contains(" Fuel: 98 %", output);
    }

    [Fact]
    public void PickupsAddFuelUpTo100AndSuperFuelLaunchesThePlane()
    {
        string output = Play(Level1 + "300 Space\n");
        Assert.Contains("Fuel: 100 %", Next(output, "Fuel1 hidden", "Fuel:"));
        Assert.Contains("Fuel: 94 %", Next(output, "Fuel2 hidden", "Fuel:"));
        Assert.Equal(Find("Fuel2").transform.forward, Plane.transform.forward);
        Assert.True(Plane.rb.velocity.magnitude > 60);
    }

    [Fact]
    public void CrashCostsFuelAndKnocksThePlaneBack()
    {
        // Frames 0 to 4 are the start-up lines, so these 150 idle frames are frames 5 to 154.
        string output = Play(Level1 + "150\n");
        Assert.Contains("154 Fuel: 98 %", output);
        Assert.True(Plane.rb.velocity.y > 5);
    }

    [Fact]
    public void EmptyFuelStopsThrustAndShowsRestart()
    {
        // 1600 frames is 32 s of holding both Pitch and Space.
        string output = Play(Level1 + "1600 Pitch Space\n");
        Assert.Contains("RestartText shown", output);
        Assert.False(Plane.thrust.GetActive());
        Assert.Contains("Fuel: 50 % " + Color.yellow, output);
        Assert.Contains("Fuel: 0 % " + Color.red, output);
    }

    [Fact]
    public void HudShowsFlightAndFuelArrowPointsToNearestPickup()
    {
        string output = Play(Level1 + "20 Space\n");
        Vector3 toPickup = Find("Fuel1").transform.position - Plane.transform.position;
        Assert.True(Vector3.Dot(toPickup.normalized, Find("FuelArrow").transform.forward) > 0.999f);
        Assert.Matches(@"\d+ Speed: \d+\.\d\d m/s RGBA\(1\.000, 0\.920", output);
        Assert.Matches(@"\d+ Height: 19\.\d\d m", output);

        output = Play(Level1 + ToFinish);
        // Reads the last speed reading shown in green.
        Assert.Contains("Speed: 6", output.Split('\n').Last(line => line.Contains(" Speed: ") && line.EndsWith(Color.green.ToString())));
        Assert.Contains(" Timer: 00:09", output);
        Assert.Contains(" FuelArrow hidden", Next(output, "Fuel3 hidden", "FuelArrow"));
    }

    [Fact]
    public void PauseStopsTimerAndPlaneButNotTheCamera()
    {
        Play(Level1 + "60 Space\nP\n");
        (Vector3 plane, Vector3 camera) = (Plane.transform.position, Camera.position);
        // Each Play starts over, so this replays the first run and adds 100 paused frames.
        Play(Level1 + "60 Space\nP\n100 Space\n");
        Assert.Equal(plane, Plane.transform.position);
        Assert.NotEqual(camera, Camera.position);
        Assert.Equal("00:01", Find("Timer").GetComponent<Text>().text);

        Play(Level1 + "60 Space\nP\n100 Space\nP\n10 Space\n");
        Assert.NotEqual(plane, Plane.transform.position);
    }

    [Fact]
    public void RestartReloadsTheLevelInFlightAndOnTheWinPanel()
    {
        foreach (string played in new[] { "60 Space\n", ToFinish })
        {
            // R loads the level at the end of its frame, and the empty line runs the reloaded
            // level's first frame.
            Play(Level1 + played + "R\n\n");
            Assert.Equal(new Vector3(0, 20, 0), Plane.transform.position);
            Assert.True(Plane.rb.isKinematic);
            Assert.False(Find("WinPanel").activeSelf);
        }
    }

    [Fact]
    public void FinishWinsAndKeepsOnlyTheBestTime()
    {
        // The second attempt idles 30 frames and ends at 00:10. The test expects no new best,
        // leaving only a trailing space after the second "|".
        string output = Play(Level1 + ToFinish + "R\n\nPitch\n150 Space\n30\n400 Space\n");
        Assert.Contains("Stats: Time - 00:09 | Best - 00:09 | NEW BEST SCORE! ", output);
        Assert.Contains("Stats: Time - 00:10 | Best - 00:09 |  ", output);
        Assert.True(Find("WinPanel").activeSelf);
    }

    [Fact]
    public void MenuShowsStagesThatAreOpenAndClearBringsBackStart()
    {
        // A save holding one time, so the test expects only Stage1 to be open.
        PlayerPrefsX.SetFloatArray("times", new float[] { -1, -1, 30, -1, -1 });
        Play("\n");
        Assert.True(Find("Stage1").activeInHierarchy);
        Assert.False(Find("Stage2").activeInHierarchy);

        string output = Play("\nclick=Stage1\n\nPitch\n" + ToFinish + "click=Menu\n\nclick=Clear\n");
        // The $ anchor requires these five changes to be the last output.
        Assert.Matches(@"\d+ Menu hidden\n\d+ Stage1 hidden\n\d+ Stage2 hidden\n\d+ Clear hidden\n\d+ Start shown\n$", output);
        // After Clear, the earlier 00:09 no longer counts, so the test expects it to be a new best
        // again.
        Assert.Contains("Stats: Time - 00:09 | Best - 00:09 | NEW BEST SCORE! ", Play(Level1 + ToFinish));
    }

    [Fact]
    public void NextOnTheLastLevelLogsInvalidSceneAndStays()
    {
        StringWriter errors = new StringWriter();
        // The stub's Debug.LogError writes to Console.Error, so this captures the log.
        System.Console.SetError(errors);
        string output = Play(Level1 + ToFinish + "click=Next\n\nPitch\n" + ToFinish + "click=Next\n\n");
        Assert.Equal("invalid scene 3", errors.ToString().Trim());
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Find("WinPanel").activeSelf);
        Assert.Equal(2, output.Split("NEW BEST SCORE!").Length - 1);
    }

    [Fact]
    public void EscapeQuits()
    {
        // Escape in the menu ends reading, so click=Start never runs and no plane exists.
        Play("\nEscape\nclick=Start\n\n");
        Assert.True(Application.hasQuit);
        Assert.Null(Plane);
    }

    [Fact]
    public void CameraFollowsAfterTenStepsAndTurnsWithMouseDrag()
    {
        // The level's first frame is frame 3, so "10" covers frames 3 to 12 and "11" adds frame
        // 13.
        Play(Start + "10\n");
        Assert.Equal(new Vector3(0, 22, -10), Camera.position);
        Play(Start + "11\n");
        Assert.NotEqual(new Vector3(0, 22, -10), Camera.position);

        // Mouse0 is held while the mouse moves from x 0 to x 100.
        Play(Level1 + "Space Mouse0 mouse=0,0\n59 Space Mouse0 mouse=100,0\n");
        Assert.True(Camera.forward.x > 0.1f);
        Assert.True(Plane.transform.forward.x < 0.01f);
    }
}
