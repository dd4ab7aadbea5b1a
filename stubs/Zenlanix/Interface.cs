// Stand-in for the launch monitor SDK's entry points (Zenlanix.Interface, Zenlanix.Result.Search,
// FssManager.Device) and for the device itself. What the device sees comes from the tester through
// a loopback UDP feed, port ZENLANIX_FEED_PORT (default 50030), one JSON object per datagram:
//   {"Device":"Falcon","Serial":"A1"}   a device is present
//   {"Device":null,"Serial":"A1"}       it is gone: OnStatus Disconnect if it was connected
//   {"Ball":{"X":0.1,"Y":0.4}}          a ball is placed: OnStatus BallLocked with its X/Y
//   {"Ball":null}                       the ball is taken away: OnStatus BallSearch
//   {"Shot":{"BallSpeed":60,...}}       a shot: the launch and club values of Result.Shot
// Ball and shot messages reach the handlers only while a device is connected. A shot's simulated
// values are flown by 006's BallTrajectory; values neither given nor simulated are float.MaxValue.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using BallFlight;
using FSS;
using FssManager;
using Zenlanix.Coordinate;
using Zenlanix.Event;

namespace FssManager
{
    public class Device
    {
        public string DeviceType { get; set; }
        public string Serial { get; set; }
    }
}

namespace Zenlanix.Result
{
    public class Search
    {
        public List<Device> Devices { get; set; }
    }
}

namespace Zenlanix
{
    public static class Interface
    {
        private static readonly object syncLock = new object();
        private static UdpClient feed;
        private static Parameter.Initialize environment;
        private static EventHandler<StatusArgs> onStatus;
        private static EventHandler<ShotArgs> onShot;
        private static readonly List<Device> devices = new List<Device>();
        private static string connected;
        private static Point ball;
        private static int shotNumber;

        /// <summary>
        /// Opens the feed and adds the handlers. Weather without a pressure is the standard
        /// atmosphere, 59 °F and 14.696 psi; the air density is stored in AirDensity.
        /// </summary>
        public static void Initialize(Parameter.Initialize initialize, CertificationWrapper.Parameter.Information information)
        {
            lock (syncLock)
            {
                if (feed == null)
                {
                    string port = Environment.GetEnvironmentVariable("ZENLANIX_FEED_PORT");
                    feed = new UdpClient(new IPEndPoint(IPAddress.Loopback, string.IsNullOrEmpty(port) ? 50030 : int.Parse(port)));
                    devices.Clear();
                    connected = null;
                    ball = null;
                    UdpClient client = feed;
                    new Thread(() => Receive(client)) { IsBackground = true }.Start();
                }
                bool weather = initialize.Pressure != 0.0;
                initialize.AirDensity = initialize.CalculateAirDensity((float)initialize.Humidity, weather ? (float)initialize.Temperature : 59f, weather ? (float)initialize.Pressure : 14.696f);
                environment = initialize;
                onStatus += initialize.OnStatus;
                onShot += initialize.OnShot;
            }
        }

        public static Result.Search Search(Parameter.Search search)
        {
            Thread.Sleep(search.Delay);
            lock (syncLock)
                return new Result.Search { Devices = new List<Device>(devices) };
        }

        /// <summary>
        /// Throws Exception.Connection for a serial that no present device has.
        /// </summary>
        public static void Connect(Parameter.Connect connect)
        {
            lock (syncLock)
            {
                if (!devices.Exists(d => d.Serial == connect.SerialNumber))
                    throw new Exception.Connection();
                connected = connect.SerialNumber;
            }
            Raise(new StatusArgs { Information = EnumStatus.Connect });
        }

        public static void Disconnect()
        {
            lock (syncLock)
                connected = null;
            Raise(new StatusArgs { Information = EnumStatus.Disconnect });
        }

        public static bool IsConnected()
        {
            lock (syncLock)
                return connected != null;
        }

        /// <summary>
        /// Removes the handlers and closes the feed.
        /// </summary>
        public static void Destroy(Parameter.Destroy destroy)
        {
            lock (syncLock)
            {
                onStatus -= destroy.OnStatus;
                onShot -= destroy.OnShot;
                feed?.Close();
                feed = null;
            }
        }

        private static void Raise(StatusArgs status)
        {
            EventHandler<StatusArgs> handlers;
            lock (syncLock)
                handlers = onStatus;
            handlers?.Invoke(null, status);
        }

        private static void Receive(UdpClient client)
        {
            IPEndPoint sender = null;
            while (true)
            {
                byte[] datagram;
                try
                {
                    datagram = client.Receive(ref sender);
                }
                catch (System.Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Handle(JsonDocument.Parse(datagram).RootElement);
                }
                catch (JsonException ex)
                {
                    Console.Error.WriteLine("Zenlanix feed: " + ex.Message);
                }
            }
        }

        private static void Handle(JsonElement message)
        {
            ShotArgs shot = null;
            StatusArgs status;
            lock (syncLock)
            {
                if (message.TryGetProperty("Device", out JsonElement type))
                {
                    string serial = message.GetProperty("Serial").GetString();
                    devices.RemoveAll(d => d.Serial == serial);
                    if (type.ValueKind != JsonValueKind.Null)
                    {
                        devices.Add(new Device { DeviceType = type.GetString(), Serial = serial });
                        return;
                    }
                    // The device is gone, and with it the connection to it.
                    if (connected != serial)
                        return;
                    connected = null;
                    status = new StatusArgs { Information = EnumStatus.Disconnect };
                }
                else if (connected == null)
                    return;
                else if (message.TryGetProperty("Ball", out JsonElement placed))
                {
                    ball = JsonSerializer.Deserialize<Point>(placed.GetRawText());
                    status = new StatusArgs { Information = ball == null ? EnumStatus.BallSearch : EnumStatus.BallLocked, Balls = new List<Point>() };
                    if (ball != null)
                        status.Balls.Add(ball);
                }
                else if (message.TryGetProperty("Shot", out JsonElement launch))
                {
                    shot = new ShotArgs { Information = Fly(launch) };
                    status = new StatusArgs { Information = EnumStatus.BallLaunched, Balls = new List<Point>() };
                    ball = null;
                }
                else
                    return;
            }
            Raise(status);
            if (shot != null)
            {
                EventHandler<ShotArgs> handlers;
                lock (syncLock)
                    handlers = onShot;
                handlers?.Invoke(null, shot);
            }
        }

        /// <summary>
        /// Ball speed is in m/s, angles in degrees and spins in rpm; positions are X lateral, Y
        /// height and Z forward in meters, keyed by time in seconds.
        /// </summary>
        private static Result.Shot Fly(JsonElement launch)
        {
            Result.Shot shot = new Result.Shot { Number = ++shotNumber, BallStart = ball };
            foreach (PropertyInfo property in typeof(Result.Shot).GetProperties())
            {
                if (launch.TryGetProperty(property.Name, out JsonElement value))
                    property.SetValue(shot, JsonSerializer.Deserialize(value.GetRawText(), property.PropertyType));
                else if (property.PropertyType == typeof(float))
                    property.SetValue(shot, float.MaxValue);
            }

            AirEnvironment air = new AirEnvironment(environment.WindSpeed, environment.WindDir, environment.AirDensity);
            BallTrajectory model = new BallTrajectory(air, BallProperties.CreateForBallType());
            BallPosition[] samples = model.CalculateTrajectory(new BallLaunch
            {
                BallSpeedMPH = shot.BallSpeed * 2.2369362920544025,
                LaunchAngleDeg = shot.LaunchAngle,
                AzimuthDeg = shot.Azimuth,
                BackSpinRPM = shot.BackSpin,
                SideSpinRPM = shot.SideSpin,
            }, BallTrajectory.MaxSamples, 0.0);

            shot.Trajectorys = new SortedDictionary<float, Point>();
            BallPosition peak = samples[0];
            foreach (BallPosition sample in samples)
            {
                shot.Trajectorys[(float)sample.Time_seconds] = new Point((float)sample.X_meters, (float)sample.Y_meters, (float)sample.Z_meters);
                if (sample.Y_meters > peak.Y_meters)
                    peak = sample;
            }
            // The run stops at the first sample on the ground: the landing. The model has no roll,
            // so the total distance is the carry.
            BallPosition landing = samples[samples.Length - 1];
            shot.BallPeak = new Point((float)peak.X_meters, (float)peak.Y_meters, (float)peak.Z_meters);
            shot.Carry = (float)Math.Sqrt(landing.X_meters * landing.X_meters + landing.Z_meters * landing.Z_meters);
            shot.TotalDistance = shot.Carry;
            shot.Offline = (float)landing.X_meters;
            shot.DescentAngle = (float)(Math.Atan2(-landing.Vy_mps, Math.Sqrt(landing.Vx_mps * landing.Vx_mps + landing.Vz_mps * landing.Vz_mps)) * 180.0 / Math.PI);
            return shot;
        }
    }
}
