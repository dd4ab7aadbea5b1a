using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Zenlanix;
using Zenlanix.Event;
using Zenlanix.Parameter;

public class DeviceTests
{
    [Fact]
    public void AirDensityOfDryAirAt59FAnd14_7Psi()
    {
        Assert.InRange(new Initialize().CalculateAirDensity(0f, 59f, 14.7f), 1.21f, 1.24f);
    }

    // Through the SDK calls and handlers FssDevice registers (FssDevice itself compiles once
    // ShotFactory does): the feed's device, ball and shot, the shot flown by 006.
    [Fact]
    public void FeedBallAndShotReachTheHandlers()
    {
        var statuses = new BlockingCollection<StatusArgs>();
        var shots = new BlockingCollection<ShotArgs>();
        var initialize = new Initialize { OnStatus = (s, e) => statuses.Add(e), OnShot = (s, e) => shots.Add(e) };
        Interface.Initialize(initialize, null);
        try
        {
            using var feed = new UdpClient();
            void Send(string json) { byte[] b = Encoding.UTF8.GetBytes(json); feed.Send(b, b.Length, "127.0.0.1", 50030); }
            Send("{\"Device\":\"Falcon\",\"Serial\":\"A1\"}");
            Assert.True(SpinWait.SpinUntil(() => Interface.Search(new Search()).Devices.Any(d => d.DeviceType == "Falcon" && d.Serial == "A1"), 5000));
            Assert.Throws<Zenlanix.Exception.Connection>(() => Interface.Connect(new Connect { SerialNumber = "Z9" }));
            Interface.Connect(new Connect { SerialNumber = "A1" });
            Assert.Equal(EnumStatus.Connect, statuses.Take().Information);

            Send("{\"Ball\":{\"X\":0.12,\"Y\":-0.3}}");
            Assert.True(statuses.TryTake(out StatusArgs placed, 5000));
            Assert.Equal((EnumStatus.BallLocked, 0.12f, -0.3f), (placed.Information, placed.Balls[0].X, placed.Balls[0].Y));

            // 150 mph, 11°, 2700 rpm in air of 1.225 kg/m³ carries about 225 m.
            Send("{\"Shot\":{\"BallSpeed\":67.06,\"LaunchAngle\":11,\"Azimuth\":0,\"BackSpin\":2700,\"SideSpin\":0,\"ValidClub\":true,\"ClubSpeed\":45.2}}");
            Assert.True(shots.TryTake(out ShotArgs shot, 5000));
            Assert.Equal(EnumStatus.BallLaunched, statuses.Take().Information);
            var landing = shot.Information.Trajectorys.Last().Value;
            Assert.Equal(Math.Sqrt(landing.X * landing.X + landing.Z * landing.Z), shot.Information.Carry, 2);
            Assert.InRange(shot.Information.Carry, 215f, 235f);
            Assert.Equal((45.2f, float.MaxValue), (shot.Information.ClubSpeed, shot.Information.Lie));
        }
        finally
        {
            Interface.Disconnect();
            Interface.Destroy(new Destroy { OnStatus = initialize.OnStatus, OnShot = initialize.OnShot });
        }
    }
}
