/*
 * Runs ProjectorManager inside the test process. Projector builds the scene once, queues frames
 * straight into Converter.Manager, and steps the player loop until a condition holds.
 * ProjectorFrameTests sends each kind of frame and checks the saved configuration, GameObject
 * state or status that results; it also covers a split frame, a malformed payload, an unknown
 * name, a failed log send and a real process quitting. ProjectorShotTests sends one built shot and
 * checks its panels, the trajectory ball and the looping replay. Parallel runs are turned off
 * because tests share singleton managers, the scene and fixed UDP ports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// ProjectorManager as the host example starts it: the StartUp asset and the scene's GameObjects
/// on the player's context, frames into Converter.Manager, the player loop stepped until the posted
/// work ran. The listener on 127.0.0.1:50020 is closed again so that other tests can bind it.
/// </summary>
public static class Projector
{
    /// <summary>
    /// Lazy builds the scene once per process, on first use by whichever test comes first; later
    /// calls reuse the same dictionary and GameObjects.
    /// </summary>
    private static readonly Lazy<Dictionary<string, GameObject>> _scene = new Lazy<Dictionary<string, GameObject>>(() =>
    {
        Player.Install();
        Dictionary<string, GameObject> scene = Host.Program.Scene();
        Receiver.Manager.Instance.End();
        return scene;
    });

    /// <summary>
    /// A name that is missing from the scene dictionary throws KeyNotFoundException.
    /// </summary>
    public static GameObject Object(string name) => _scene.Value[name];

    /// <summary>
    /// Wraps a payload as 0x01, name, 0x02, JSON, 0x03; for example, Frame("Reset", "{}") gives the
    /// byte 1, the bytes of Reset, the byte 2, the bytes of {}, and the byte 3.
    /// </summary>
    public static byte[] Frame(string name, string json) =>
        new byte[] { 1 }.Concat(Encoding.UTF8.GetBytes(name)).Concat(new byte[] { 2 })
            .Concat(Encoding.UTF8.GetBytes(json)).Concat(new byte[] { 3 }).ToArray();

    public static void Send(params byte[][] datagrams)
    {
        // Reading Value makes sure the scene and converter exist before the first datagram is
        // queued.
        _ = _scene.Value;
        foreach (byte[] datagram in datagrams)
        {
            // Each array is queued as one datagram, so a frame can be split over several datagrams
            // or several frames packed into one, as the split and unknown-name tests do.
            Converter.Manager.Instance.Enqueue(datagram);
        }
    }

    /// <summary>
    /// The payload is wrapped in a Data object, the shape every framed payload in these tests uses.
    /// </summary>
    public static void Send(string name, string data) => Send(Frame(name, "{\"Data\":" + data + "}"));

    /// <summary>Steps the player until done holds, for up to five seconds.</summary>
    public static void Until(Func<bool> done)
    {
        // Each pass advances the player by 0.02 s of game time, and the 10 ms sleep gives the
        // converter's thread time to handle queued frames.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Player.Step(0.02f);
            Thread.Sleep(10);
        }
        // The condition is checked once more after the loop, so one still false after 500 passes
        // fails the test.
        Assert.True(done());
    }
}

public class ProjectorFrameTests
{
    /// <summary>
    /// The configuration is read fresh on each use, so assertions see it after the frame has been
    /// applied.
    /// </summary>
    private static Setting.Manager.Configuration Configuration => Setting.Manager.Instance.GetConfiguration();

    [Fact]
    public void EquipmentFrameSavesTheSettingsAndReappliesTheHandedness()
    {
        // Inverting the current value makes sure the frame changes something, whatever earlier
        // tests left behind.
        bool left = !Configuration.Equipment.LeftOrigin;
        Projector.Send("Equipment", $"{{\"Language\":\"localizedText_en-US.json\",\"LeftOrigin\":{left.ToString().ToLower()},\"FlipSideUp\":false}}");

        Projector.Until(() => Configuration.Equipment.LeftOrigin == left);
        // configuration.json is read relative to the working directory, and the saved JSON must
        // carry the new flag.
        Projector.Until(() => File.ReadAllText("configuration.json").Contains($"\"LeftOrigin\":{left.ToString().ToLower()}"));
        // A 180-degree turn about Y has quaternion y equal to 1 and no turn has 0, so a left
        // origin shows as 1.
        Projector.Until(() => Projector.Object("Origin Rotation").transform.localRotation.y == (left ? 1 : 0));
    }

    [Fact]
    public void DisplayFrameSplitOverTwoDatagramsIsJoinedAndSaved()
    {
        // Adding 7 to the current X makes the expected value differ from whatever is already
        // saved.
        int x = Configuration.Display.X + 7;
        byte[] frame = Projector.Frame("Display", $"{{\"Data\":{{\"Show\":true,\"X\":{x},\"Y\":0,\"Width\":1920,\"Height\":1080}}}}");
        // The cut at byte 20 falls inside the JSON, after 1 + 7 + 1 header bytes, so the receiver
        // must join both datagrams before parsing.
        Projector.Send(frame.Take(20).ToArray(), frame.Skip(20).ToArray());

        Projector.Until(() => Configuration.Display.X == x);
    }

    [Fact]
    public void CameraFramesMoveTheirCameras()
    {
        Projector.Send("MainCamera", "{\"Position\":{\"X\":1.5,\"Y\":3,\"Z\":-2},\"Rotation\":{\"X\":90,\"Y\":0,\"Z\":0},\"FieldOfView\":25}");
        Projector.Send("TrajectoryCamera", "{\"Position\":{\"X\":2,\"Y\":1300,\"Z\":0},\"Rotation\":{\"X\":90,\"Y\":0,\"Z\":0},\"FieldOfView\":21}");
        Projector.Send("MeasurementCamera", "{\"Position\":{\"X\":0.5,\"Y\":3,\"Z\":0},\"Rotation\":{\"X\":90,\"Y\":0,\"Z\":0},\"FieldOfView\":16}");

        // The test relies on frames being handled in order: once the last camera shows 16, the
        // first two have been applied as well.
        Projector.Until(() => Projector.Object("Measurement Camera").GetComponent<Camera>().fieldOfView == 16);
        Assert.Equal(25, Projector.Object("Main Camera").GetComponent<Camera>().fieldOfView);
        Assert.Equal(-2, Projector.Object("Main Camera").transform.position.z);
        Assert.Equal(2, Projector.Object("Trajectory Camera").transform.position.x);
    }

    [Fact]
    public void ArrangementFramePlacesTheMarkersAndShowsTheLayer()
    {
        // Preview is switched off first, so the layer state is the same whichever test ran before.
        Projector.Send("Preview", "{\"Show\":false}");
        Projector.Send("Arrangement", "{\"Show\":true,\"Driver\":{\"X\":0.3,\"Y\":0,\"Z\":0.1},\"Iron\":{\"X\":-0.3,\"Y\":0,\"Z\":0.1},\"IronScale\":{\"X\":1.2,\"Y\":1,\"Z\":1.2}}");
        // The test waits on the last field, the iron scale, and then checks the driver position
        // from the same frame.
        Projector.Until(() => Projector.Object("Iron").transform.localScale.x == 1.2f);
        Assert.Equal(0.3f, Projector.Object("Driver").transform.localPosition.x);
        Assert.True(Projector.Object("Arrangement").activeSelf);

        // Only Show false matters here; the -1 scale is what the wrapper sends for an iron scale
        // it was never given, as WrapperTests shows.
        Projector.Send("Arrangement", "{\"Show\":false,\"Driver\":{\"X\":0.3,\"Y\":0,\"Z\":0.1},\"Iron\":{\"X\":-0.3,\"Y\":0,\"Z\":0.1},\"IronScale\":{\"X\":-1,\"Y\":-1,\"Z\":-1}}");
        Projector.Until(() => !Projector.Object("Arrangement").activeSelf);
    }

    [Fact]
    public void PreviewFrameSwitchesPreviewAndMeasurementLayers()
    {
        Projector.Send("Preview", "{\"Show\":true}");
        Projector.Until(() => Projector.Object("Preview").activeSelf && !Projector.Object("Measurement").activeSelf);

        Projector.Send("Preview", "{\"Show\":false}");
        Projector.Until(() => !Projector.Object("Preview").activeSelf && Projector.Object("Measurement").activeSelf);
    }

    [Fact]
    public void StandardFrameMovesTheTargetAndEndsEcoModeUntilReset()
    {
        GameObject eco = Projector.Object("EcoMode").transform.Find("Text_EcoMode").gameObject;
        // EcoMode carries an empty payload, so Frame is used directly without the Data wrapper.
        Projector.Send(Projector.Frame("EcoMode", ""));
        Projector.Until(() => eco.activeSelf);

        Projector.Send("Preview", "{\"Show\":false}");
        Projector.Send("Standard", "{\"Show\":true,\"Find\":true,\"Center\":{\"X\":0.1,\"Y\":0.5,\"Z\":0.2},\"Degree\":{\"X\":0,\"Y\":15,\"Z\":0}}");
        // The test waits on Z and then checks the rotation. Euler(0, 15, 0) has y = sin(7.5°) ≈
        // 0.1305, and the sign is ignored because q and -q describe the same rotation.
        Projector.Until(() => Projector.Object("Standard Position").transform.localPosition.z == 0.2f);
        Assert.Equal(Quaternion.Euler(0, 15, 0).y, Math.Abs(Projector.Object("Standard Rotation").transform.localRotation.y), 5);
        Assert.True(Projector.Object("BallDetection").activeSelf);
        Assert.False(Projector.Object("BallWait").activeSelf);
        Assert.False(eco.activeSelf);

        // Standard true with Shot false returns the target to z 0 without touching the shot.
        Projector.Send("Reset", "{\"Standard\":true,\"Shot\":false}");
        Projector.Until(() => Projector.Object("Standard Position").transform.localPosition.z == 0);
    }

    [Fact]
    public void SceneFrameLoadsTheScene()
    {
        // Scene loading happens on the player loop, so the active scene name is polled rather than
        // checked once.
        Projector.Send("Scene", "{\"Category\":2}");
        Projector.Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Scenes/カメラの校正");
    }

    [Fact]
    public void BadPayloadIsShownByEmergency()
    {
        // The JSON is cut off inside a literal and lacks its closing braces, so parsing must fail.
        Projector.Send(Projector.Frame("Preview", "{\"Data\":{\"Show\":tru"));

        Projector.Until(() => Status.Manager.Instance.Category == Status.EnumCategory.ReceiveError);
        Projector.Until(() => Projector.Object("Emergency").GetComponent<Text>().text == "Projection data could not be read.");
        // Clear resets the shared status, so later tests such as UnknownNameChangesNothing start
        // from Success.
        Status.Manager.Instance.Clear();
    }

    [Fact]
    public void UnknownNameChangesNothing()
    {
        Projector.Send("Preview", "{\"Show\":false}");
        // Preview is made false first, so the true value sent later is an observable change.
        Projector.Until(() => !Status.Manager.Instance.Preview);
        string before = Serialized();

        // Both frames travel in one datagram. Seeing Preview become true shows the unknown frame
        // before it was skipped without stopping the parsing of the rest.
        Projector.Send(Projector.Frame("Unknown", "{\"Data\":{\"X\":1}}").Concat(Projector.Frame("Preview", "{\"Data\":{\"Show\":true}}")).ToArray());

        Projector.Until(() => Status.Manager.Instance.Preview);
        // An unknown frame must leave the serialized configuration exactly as it was.
        Assert.Equal(before, Serialized());
        Assert.Equal(Status.EnumCategory.Success, Status.Manager.Instance.Category);
    }

    [Fact]
    public void LogLineThatCannotBeSentLeavesTheLoggerUsable()
    {
        Transfer.Manager transfer = Transfer.Manager.Instance;
        using var log = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        log.Client.ReceiveTimeout = 5000;
        // Port 0 takes no datagram: the send fails when it completes.
        transfer.Initialize("127.0.0.1", 0, Transfer.Logging.Level.Information);
        transfer.Output(Transfer.Logging.Level.Error, "lost");
        // Reinitialising runs as a task bounded by five seconds, so a hang left by the failed send
        // fails the assertion instead of blocking the run.
        Assert.True(System.Threading.Tasks.Task.Run(() => transfer.Initialize("127.0.0.1", ((IPEndPoint)log.Client.LocalEndPoint).Port, Transfer.Logging.Level.Information)).Wait(5000));
        transfer.Output(Transfer.Logging.Level.Error, "sent");
        IPEndPoint from = null;
        // Level Error is written as 2 in the line.
        Assert.EndsWith(",2,sent\x03", Encoding.UTF8.GetString(log.Receive(ref from)));
        // Restores the configured address, port and level, so later tests log as before.
        transfer.Initialize(Configuration.TransferAddress, Configuration.TransferPort, Configuration.TransferLevel);
    }

    [Fact]
    public void ProgramStartsAndEndsOnQuit()
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out", "Projection", "ProjectorManager.exe");
        // The test relies on the program sending its log datagrams to port 55031, so this socket
        // is bound before the process starts.
        using (var log = new UdpClient(new IPEndPoint(IPAddress.Loopback, 55031)))
        using (System.Diagnostics.Process program = System.Diagnostics.Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false }))
        {
            try
            {
                // Its log tells when the scene's Quit component is up.
                log.Client.ReceiveTimeout = 10000;
                IPEndPoint from = null;
                // Log datagrams are read until the Quit Awake line appears; ReceiveTimeout throws
                // if it does not arrive within 10 s.
                while (!Encoding.UTF8.GetString(log.Receive(ref from)).Contains("Quit.Quit.Awake()"))
                {
                }
                // Scene category 4 must end the program; WrapperTests shows Destroy sending the
                // same frame.
                byte[] quit = Projector.Frame("Scene", "{\"Data\":{\"Category\":4}}");
                // The log socket also serves as the sender to the program's listening port.
                log.Send(quit, quit.Length, new IPEndPoint(IPAddress.Loopback, 50020));
                Assert.True(program.WaitForExit(10000));
            }
            finally
            {
                // Kill runs only if the process is still alive, so a failed assertion does not
                // leave it running.
                if (!program.HasExited)
                {
                    program.Kill();
                }
            }
        }
    }

    /// <summary>
    /// Takes a snapshot of the whole configuration as JSON for before-and-after comparison.
    /// </summary>
    private static string Serialized()
    {
        var stream = new MemoryStream();
        new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Setting.Manager.Configuration)).WriteObject(stream, Configuration);
        return Encoding.UTF8.GetString(stream.ToArray());
    }
}

public class ProjectorShotTests
{
    /// <summary>A driver shot of four frames (impact at 1), three labelled measurements and two trajectory panels.</summary>
    private static string Shot()
    {
        // V writes a vector, and M writes a valid measurement whose Format is the displayed text.
        string V(double x, double y, double z) => $"{{\"X\":{x},\"Y\":{y},\"Z\":{z}}}";
        string M(string name, string format) => $"{{\"Name\":\"{name}\",\"Valid\":true,\"Numeric\":1,\"Coefficient\":1,\"Digits\":1,\"Unit\":\"\",\"Format\":\"{format}\"}}";
        // For i = 0 to 3, ball z is 0.1 * max(0, i - 1), giving 0, 0, 0.1 and 0.2. The face moves
        // z from -0.2 to 0.1 and turns 2 degrees per frame.
        string frames = string.Join(",", Enumerable.Range(0, 4).Select(i =>
            $"{{\"Ball\":{{\"Valid\":true,\"Location\":{V(0, 0, 0.1 * Math.Max(0, i - 1))},\"Degree\":{V(0, 0, 0)}}}," +
            $"\"Face\":{{\"Valid\":true,\"Location\":{V(0, 0, 0.1 * i - 0.2)},\"Degree\":{V(0, 2 * i, 0)}}}," +
            $"\"Shaft\":{{\"Valid\":true,\"Line\":{{\"Start\":{V(0, 0, 0)},\"End\":{V(0, 1, -0.3)}}}}}}}"));
        // Labels map display slots to measurement keys: 101 to 1 (BALL SPEED), 102 to 2, 103 to
        // 201 (CARRY), 1 to 201, and 2 to 3 (OFFLINE). The last trajectory ball is at (2, 0, 40).
        return "{\"ClubCategory\":1,\"ClubIndexName\":\"1W\",\"ClubShotNo\":1,\"ClubColor\":\"#FF8000\",\"ImpactFrame\":1," +
            $"\"Frames\":[{frames}],\"ClubSpeedMax\":{V(0, 0, -0.1)}," +
            $"\"Measurements\":[{{\"key\":1,\"value\":{M("BALL SPEED", "67.0")}}},{{\"key\":2,\"value\":{M("LAUNCH ANGLE", "11.0")}}},{{\"key\":201,\"value\":{M("CARRY", "210.5")}}},{{\"key\":3,\"value\":{M("OFFLINE", "L 4.2")}}}]," +
            "\"Labels\":[{\"key\":101,\"value\":1},{\"key\":102,\"value\":2},{\"key\":103,\"value\":201},{\"key\":1,\"value\":201},{\"key\":2,\"value\":3}]," +
            $"\"Trajectory\":{{\"Balls\":[{{\"key\":0,\"value\":{{\"Valid\":true,\"Location\":{V(0, 0, 0)}}}}},{{\"key\":0.5,\"value\":{{\"Valid\":true,\"Location\":{V(1, 10, 20)}}}}},{{\"key\":1,\"value\":{{\"Valid\":true,\"Location\":{V(2, 0, 40)}}}}}]}}," +
            "\"ShowClubPath\":true,\"ShowFace\":true,\"ShowShaft\":true,\"ShowLogo\":false,\"ValidAnimation\":true,\"NiceShot\":true}";
    }

    private static void NewShot()
    {
        // Waiting until Shot Animation has no children makes the new shot's objects the only ones
        // under it.
        Projector.Send("Reset", "{\"Standard\":false,\"Shot\":true}");
        Projector.Until(() => Projector.Object("Shot Animation").transform.childCount == 0);
        Projector.Send("Shot", Shot());
    }

    [Fact]
    public void ShotShowsItsPanelsAndFliesTheBallUntilReset()
    {
        Projector.Send("Preview", "{\"Show\":false}");
        NewShot();
        GameObject measurement = Projector.Object("Shot Measurement");
        // The ?. keeps the condition false while the panel has not been built yet.
        Projector.Until(() => measurement.transform.Find("Right/データ/値")?.GetComponent<Text>().text == "210.5");
        Assert.Equal("BALL SPEED", measurement.transform.Find("Left/タイトル/値").GetComponent<Text>().text);
        Assert.True(measurement.transform.Find("Center").gameObject.activeSelf);
        Transform trajectory = Projector.Object("Shot Trajectory").transform;
        // OFFLINE, key 3, is on slot 2 and appears on the trajectory's right panel.
        Assert.Equal("L 4.2", trajectory.Find("TrajectoryRight/データ").GetComponent<TextMesh>().text);
        Assert.True(Projector.Object("NiceShot").activeSelf);

        // The ball must reach the last trajectory point, z 40, and its x is asserted as -2, the
        // negated payload value.
        Projector.Until(() => Math.Abs(trajectory.Find("Origin/Ball(Clone)").localPosition.z) == 40);
        Assert.Equal(-2, trajectory.Find("Origin/Ball(Clone)").localPosition.x);

        Projector.Send("Reset", "{\"Standard\":false,\"Shot\":true}");
        // Reset must hide the left panel and remove the ball from Origin.
        Projector.Until(() => !measurement.transform.Find("Left").gameObject.activeSelf && trajectory.Find("Origin").childCount == 0);
    }

    [Fact]
    public void ReplayPlaysTheSwingAndLoops()
    {
        NewShot();
        Transform animation = Projector.Object("Shot Animation").transform;
        // The replay objects are named from the club index name and shot number, 1W and 1.
        Projector.Until(() => animation.Find("ボール1W_1") != null);
        Transform ball = animation.Find("ボール1W_1");
        // The face path has one point per frame, four in all.
        Assert.Equal(4, animation.Find("フェースパス1W_1").GetComponent<LineRenderer>().positionCount);

        // Impact at frame 1: the ball goes from frame 0's place to frame 3's, then the loop starts over.
        Projector.Until(() => ball.localPosition.z == 0.2f);
        // Returning to z 0 shows the replay has started again.
        Projector.Until(() => ball.localPosition.z == 0);
    }
}
