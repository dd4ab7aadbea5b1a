/*
 * Checks the air density formula and the path from the UDP feed through FssDevice. A device is
 * listed and connected, a ball is placed, and a flown shot arrives as events in order.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FOCUSLE.Integration;
using FOCUSLE.Model;
using Projection.WrapperIndirection.Measurement;
using Xunit;
using Zenlanix.Parameter;

public class DeviceTests
{
    [Fact]
    public void AirDensityOfDryAirAt59FAnd14_7Psi()
    {
        // Dry air at 59 °F and sea-level pressure is about 1.225 kg/m³.
        Assert.InRange(new Initialize().CalculateAirDensity(0f, 59f, 14.7f), 1.21f, 1.24f);
    }

    // Through FssDevice as the program uses it: the feed's device, ball and shot, the shot flown by
    // 006 and made into a Shot by ShotFactory.
    [Fact]
    public void FeedBallAndShotReachFssDevice()
    {
        var ms = new MeasurementSetting();
        ms.Update(new AppSettings());
        var device = new FssDevice(ms);
        // Collects events raised on the feed's receive thread in arrival order, so each Take
        // checks the next one.
        var events = new BlockingCollection<object>();
        device.OnConnect += (s, e) => events.Add("connect");
        device.OnBallStatus += (s, e) => events.Add(e);
        device.OnShot += (s, e) => events.Add(e);
        device.Initialize(null);
        try
        {
            using var feed = new UdpClient();
            void Send(string json) { byte[] b = Encoding.UTF8.GetBytes(json); feed.Send(b, b.Length, "127.0.0.1", 50030); }
            Send("{\"Device\":\"Falcon\",\"Serial\":\"A1\"}");
            // The device is added on the receive thread, so the list is polled for up to five
            // seconds.
            Assert.True(SpinWait.SpinUntil(() => device.GetDevices().Contains("Falcon A1"), 5000));
            // Z9 is not present, so connecting fails.
            Assert.Throws<ApplicationException>(() => device.Connect("Falcon Z9"));
            device.Connect("Falcon A1");
            Assert.Equal("connect", events.Take());

            // Ball and shot messages are handled only while connected, so this must come after
            // Connect.
            Send("{\"Ball\":{\"X\":0.12,\"Y\":-0.3}}");
            Assert.True(events.TryTake(out object placed, 5000));
            var ball = (BallLocation)placed;
            // The feed's Y arrives as z.
            Assert.Equal((true, 0.12f, -0.3f), (ball.IsExist, ball.x, ball.z));

            // 150 mph, 11°, 2700 rpm in air of 1.225 kg/m³ carries about 225 m.
            Send("{\"Shot\":{\"BallSpeed\":67.06,\"LaunchAngle\":11,\"Azimuth\":0,\"BackSpin\":2700,\"SideSpin\":0,\"ValidClub\":true,\"ClubSpeed\":45.2}}");
            // BallLaunched is raised before the shot event, so the takes come in that order; 67.06
            // m/s times 2.2369 is 150 mph.
            Assert.True(events.TryTake(out object launched, 5000));
            Assert.True(((BallLocation)launched).IsShot);
            Assert.True(events.TryTake(out object shot, 5000));
            var m = ((ShotInfo)shot).shot.Measurements;
            // Carry is the landing sample's horizontal distance from the start.
            Assert.InRange(m[EnumCategory.Carry].GetValue().Value, 215f, 235f);
            // 45.2 m/s in the default km/h.
            Assert.Equal(("162.7", "--"), (m[EnumCategory.HeadSpeed].ToString(), m[EnumCategory.LieAngle].ToString()));
            // LieAngle was not sent, so it holds float.MaxValue, shown as "--".
            Assert.NotEmpty(((ShotInfo)shot).shot.Trajectory.Balls);
        }
        finally
        {
            device.Dispose();
        }
    }
}
