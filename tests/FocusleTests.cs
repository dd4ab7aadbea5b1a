using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using FOCUSLE;
using FOCUSLE.Model;
using FOCUSLE.Util;
using Projection.WrapperIndirection.Measurement;
using Xunit;

public class FocusleTests
{
    [Fact]
    public void LicenceIsRefusedWithTheMessageForTheReplysCode()
    {
        // The current language is shared state, so this fixes which template GetString returns for
        // the comparison below.
        LanguageManager.Instance.CurrentLanguage = DispLanguageEnum.English;
        AuthenticateResult result = new AuthenticateResult();

        Assert.False(new Authenticator(new NullLogger()).Authenticate("ABCD-1234", AppCommon.AppVersion, result));
        // The expected message is the AUTH_ERR_INTERNAL template formatted with -1, so the refusal
        // must carry that code; the next line applies the same '[' check that
        // BothLanguageFilesLoad applies to resolved strings.
        Assert.Equal(string.Format(LanguageManager.Instance.GetString("AUTH_ERR_INTERNAL"), -1), result.ErrorMessage);
        Assert.DoesNotContain("[", result.ErrorMessage);
        // A refused result must not enable the Pocus software.
        Assert.False(result.CanUsePocus());
    }

    // What Program.Start sets going behind a successful check (the stand-in never grants one, so
    // the test builds the result): a test shot reaches ProjectorManager's port as a Shot frame
    // with the chosen measurements, and stopping clears it.
    [Fact]
    public void TestShotReachesTheProjectorAsShotFrameAndStopClearsIt()
    {
        LanguageManager.Instance.CurrentLanguage = DispLanguageEnum.English;
        // The folder name is fixed, so files written here are overwritten on each run.
        string dir = Path.Combine(Path.GetTempPath(), "focusle-test");
        Directory.CreateDirectory(dir);
        CalibrationInfo calibration = new CalibrationInfo { ExtDeviceName = "Falcon", ExtDeviceSN = "T1", IsFloorProjection = false };
        calibration.SetDefaultConfiguration(true, false);
        CalibrationInfoRepository calibrationRepository = new CalibrationInfoRepository(Path.Combine(dir, "calibration.json"), new NullLogger());
        // The saved calibration names the same device and serial, Falcon and T1, as the
        // announcement sent to port 50030 below.
        calibrationRepository.Save(calibration);
        // These values feed the expected labels. BallSpeed 67.06 m/s times 3.6 is 241.416 km/h,
        // shown as 241.4. Carry 201.2 shows as 201, Offline -3.44 as 3.4 L, and 6.3 agrees with
        // atan(300 / 2700) ≈ 6.34 degrees.
        File.WriteAllText(Path.Combine(dir, "shot.json"), "{\"BallSpeed\":67.06,\"BackSpin\":2700,\"SideSpin\":300,\"ClubSpeed\":45.2,\"Carry\":201.2,\"Offline\":-3.44,\"TotalDistance\":215,"
            + "\"BallPeak\":{\"X\":0,\"Y\":28,\"Z\":0},\"Trajectorys\":{\"0\":{\"X\":0,\"Y\":0,\"Z\":0},\"3\":{\"X\":-2,\"Y\":25,\"Z\":120}}}");

        // The launch monitor is present before FssDevice connects to it.
        Zenlanix.Parameter.Initialize feedOpen = new Zenlanix.Parameter.Initialize();
        // The Destroy call at the end of the test undoes this initialisation, so later tests start
        // without the interface.
        Zenlanix.Interface.Initialize(feedOpen, null);
        using UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 50020));
        // Receive in Next throws after five seconds instead of blocking the test forever.
        listener.Client.ReceiveTimeout = 5000;
        using (UdpClient feed = new UdpClient())
        {
            byte[] device = Encoding.UTF8.GetBytes("{\"Device\":\"Falcon\",\"Serial\":\"T1\"}");
            feed.Send(device, device.Length, "127.0.0.1", 50030);
            // SpinUntil polls Search for up to 5000 ms and returns false on timeout, so the test
            // stops here if the announcement was never registered.
            Assert.True(SpinWait.SpinUntil(() => Zenlanix.Interface.Search(new Zenlanix.Parameter.Search()).Devices.Any(), 5000));
        }

        // ErrorCode 0 and a Pocus_SW entry make up the granted result that Start receives in place
        // of a real check.
        AuthenticateResult granted = new AuthenticateResult { ErrorCode = 0, Software = new[] { "Pocus_SW" } };
        AppSettings settings = new AppSettings();
        var (shots, mapping) = Program.Start(new NullLogger(), "ABCD-1234", settings,
            new AppSettingsRepository(Path.Combine(dir, "settings.json"), new NullLogger()), calibrationRepository, granted);
        // Start stores the licence key through the settings repository, so the settings file must
        // exist and contain it.
        Assert.Contains("ABCD-1234", File.ReadAllText(Path.Combine(dir, "settings.json")));

        shots.TestShot(Path.Combine(dir, "shot.json"));
        // Each Measurements entry is a key/value pair, and the label text is built as Name=Format
        // to compare against the expected map.
        Dictionary<int, string> labels = Next(listener, "Shot").GetProperty("Measurements").EnumerateArray().ToDictionary(
            m => m.GetProperty("key").GetInt32(), m => m.GetProperty("value").GetProperty("Name").GetString() + "=" + m.GetProperty("value").GetProperty("Format").GetString());
        // Spin axis, total distance and ball speed (km/h) by default; carry and offline beside the trajectory.
        Assert.Equal(new Dictionary<int, string> { { 101, "Spin axis=6.3 L" }, { 102, "Total distance=215" }, { 103, "Ball speed=241.4" }, { 1, "Carry=201" }, { 2, "Offline=3.4 L" } }, labels);
        // The next shot clears the shown one before it is shown, since the projector shows only a single kept shot.
        shots.TestShot(Path.Combine(dir, "shot.json"));
        // The second shot must be preceded by a Reset frame whose Shot flag is true, and Next
        // skips any frames with other names in between.
        Assert.True(Next(listener, "Reset").GetProperty("Shot").GetBoolean());
        Next(listener, "Shot");

        // Stop must send another Reset frame with Shot set to true.
        Program.Stop(shots, mapping);
        Assert.True(Next(listener, "Reset").GetProperty("Shot").GetBoolean());
        Zenlanix.Interface.Destroy(new Zenlanix.Parameter.Destroy());
    }

    /// <summary>
    /// Receives datagrams until one carries the given name and returns its payload's Data element.
    /// A frame is 0x01, name, 0x02, JSON, 0x03, so trimming 0x01 and 0x03 and splitting at 0x02
    /// leaves the name at index 0 and the JSON at index 1. Frames with other names are skipped; the
    /// loop ends only on a match or when the socket's ReceiveTimeout throws.
    /// </summary>
    static JsonElement Next(UdpClient listener, string name)
    {
        IPEndPoint from = null;
        while (true)
        {
            string[] frame = Encoding.UTF8.GetString(listener.Receive(ref from)).Trim('\x01', '\x03').Split('\x02');
            if (frame[0] == name)
                return JsonDocument.Parse(frame[1]).RootElement.GetProperty("Data");
        }
    }

    [Fact]
    public void DistanceUnitChangeChangesTheShownCarry()
    {
        AppSettings settings = new AppSettings();
        MeasurementSetting setting = new MeasurementSetting();
        setting.Update(settings);
        Shot shot = new ShotFactory().CreateShotForFSSDevice(setting, new Zenlanix.Result.Shot
        {
            Carry = 200f, BallPeak = new Zenlanix.Coordinate.Point(), Trajectorys = new SortedDictionary<float, Zenlanix.Coordinate.Point>()
        });
        // With default settings the 200 carry is shown as 200.
        Assert.Equal("200", shot.Measurements[EnumCategory.Carry].ToString());

        // The setting stores an index into GetDistanceUnits, not the unit itself.
        settings.DistanceUnit = MeasurementUnits.GetDistanceUnits().IndexOf(LengthUnit.Yard);
        // Updating the same setting changes the measurement that already exists: 200 m divided by
        // 0.9144 m per yard is 218.72 yd, shown rounded as 219.
        setting.Update(settings);
        Assert.Equal("219", shot.Measurements[EnumCategory.Carry].ToString());
        Assert.Equal(218.72f, shot.Measurements[EnumCategory.Carry].GetValue().Value, 2);
    }

    [Fact]
    public void HelperProcessStartsAndStopEndsIt()
    {
        // The path is relative to the test output folder and expects the helper to be built under
        // out/Projection two levels up.
        string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out", "Projection", "ProjectorManager.exe");
        IProcessManager helper = new ProcessManagerFactory().CreateProcessManager(exe, null, 100);
        using ManualResetEvent exited = new ManualResetEvent(false);
        // The handler is subscribed before Start so the exit caused by Stop cannot be missed.
        helper.OnExit += (sender, e) => exited.Set();

        helper.Start();
        helper.Stop();
        Assert.True(exited.WaitOne(5000));
        // The factory already rejects a path with no file when creating the manager, before any
        // Start call.
        Assert.Throws<ProcessManagerFileNotFoundException>(() => new ProcessManagerFactory().CreateProcessManager(exe + ".missing"));
    }

    [Fact]
    public void BothLanguageFilesLoad()
    {
        LanguageManager.Instance.CurrentLanguage = DispLanguageEnum.Japanese;
        string japanese = LanguageManager.Instance.GetString("NEXT_BUTTON");
        // English is restored before asserting, so a failed check does not leave Japanese set for
        // later tests.
        LanguageManager.Instance.CurrentLanguage = DispLanguageEnum.English;
        Assert.DoesNotContain("[", japanese);
        Assert.NotEqual(japanese, LanguageManager.Instance.GetString("NEXT_BUTTON"));
    }
}
