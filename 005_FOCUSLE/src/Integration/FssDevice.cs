/*
 * Adapts a static Zenlanix `Interface` device API to the app's `IExtDevice` events. `Initialize`
 * registers `HandleBallStatus` and `HandleShot` as the device callbacks. Status callbacks become
 * `BallLocation`, connect or disconnect events, and shot callbacks go through `ShotFactory` with
 * the stored `MeasurementSetting` to become `ShotInfo` events. Device ids are "type serial"
 * strings: `GetDevices` builds them and `Connect` parses them. The connected serial is kept in a
 * field until `Disconnect`. `Dispose` disconnects and then destroys the interface with handlers
 * for the same methods, and `TestShot` feeds a JSON file through the same shot path.
 */
using CertificationWrapper.Parameter;
using FOCUSLE.Model;
using Zenlanix;
using Zenlanix.Coordinate;
using Zenlanix.Event;
using Zenlanix.Parameter;
using FSS;
using FssManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FOCUSLE.Integration
{
    /// <summary>
    /// Adapter over the static Zenlanix Interface that raises ball-status, shot and connection
    /// events for the app.
    /// </summary>
    public class FssDevice : IExtDevice, IDisposable
    {
        /// <summary>
        /// Raised for the locked, search and launched statuses, each time with a new
        /// `BallLocation`.
        /// </summary>
        public event EventHandler<BallLocation> OnBallStatus;
        public event EventHandler<ShotInfo> OnShot;
        public event EventHandler OnConnect;
        public event EventHandler OnDisconnect;

        /// <summary>
        /// Passed to every `ShotFactory` call so that each measurement uses the app's unit and
        /// display settings.
        /// </summary>
        private readonly MeasurementSetting _measurementSetting;

        /// <summary>
        /// Set only after `Interface.Connect` succeeds and cleared in `Disconnect`; `Connect`
        /// compares against it to skip reconnecting to the same device.
        /// </summary>
        private string _ConnectedDeviceSerialNumber;

        public FssDevice(MeasurementSetting measurementSetting)
        {
            _measurementSetting = measurementSetting;
        }

        public void Initialize(Information cert_param)
        {
            // The handler delegates registered here are rebuilt in `Dispose` for `Destroy`;
            // delegates for the same method on the same instance compare equal, so the two sets
            // match.
            Initialize initialize = new Initialize()
            {
                OnStatus = new EventHandler<StatusArgs>(HandleBallStatus),
                OnShot = new EventHandler<ShotArgs>(HandleShot),
            };

            // Holds the message of the latest failed attempt, which is the only error detail
            // reported if every attempt fails.
            string exception_message = "";

            // 1초 마다 연결 시도, 최대 10회 시도
            for (int i = 0; i < 10; ++i)
            {
                try
                {
                    // The loop also sleeps after the tenth failure, so a device that never answers
                    // costs about ten seconds of sleep plus ten attempts before the throw.
                    Interface.Initialize(initialize, cert_param);
                    // The first successful attempt ends the method without any further delay.
                    return;
                }
                catch (Exception ex)
                {
                    exception_message = ex.Message;
                }
                System.Threading.Thread.Sleep(1000);
            }

            throw new ApplicationException("FSS_Initialize failed : " + exception_message);
        }

        void HandleBallStatus(object sender, StatusArgs e)
        {
            // A locked status reports a ball only if the list has one, and then only the first
            // ball's position; the point's Y becomes `z`, and `IsShot` stays false.
            if (e.Information == EnumStatus.BallLocked)
            {
                BallLocation location = new BallLocation();
                location.IsExist = e.Balls.Any();
                if (location.IsExist)
                {
                    Point point = e.Balls[0];
                    location.x = point.X;
                    location.z = point.Y;
                }

                OnBallStatus?.Invoke(this, location);
            }
            else if (e.Information == EnumStatus.BallSearch)
            {
                // Searching means no ball is on the spot and no shot has happened yet.
                BallLocation location = new BallLocation();
                location.IsExist = false;
                location.IsShot = false;

                OnBallStatus?.Invoke(this, location);
            }
            else if (e.Information == EnumStatus.BallLaunched)
            {
                // Launched reports the ball as gone because it was hit, which is how listeners
                // tell a shot from a missing ball.
                BallLocation location = new BallLocation();
                location.IsExist = false;
                location.IsShot = true;

                OnBallStatus?.Invoke(this, location);
            }
            else if (e.Information == EnumStatus.Connect)
            {
                // Statuses other than these five produce no event.
                OnConnect?.Invoke(this, EventArgs.Empty);
            }
            else if (e.Information == EnumStatus.Disconnect)
            {
                OnDisconnect?.Invoke(this, EventArgs.Empty);
            }
        }

        void HandleShot(object sender, ShotArgs e)
        {
            // Shots without a valid club are dropped, so no `OnShot` is raised for them.
            if (e.Information.ValidClub == false)
                return;

            Zenlanix.Result.Shot fss_shot = e.Information;
            ShotFactory factory = new ShotFactory();
            ShotInfo shot = new ShotInfo()
            {
                shot = factory.CreateShotForFSSDevice(_measurementSetting, fss_shot),
            };

            OnShot?.Invoke(this, shot);
        }

        public void Connect(string device_id)
        {
            // The id must be exactly two tokens split on single spaces, as built by `GetDevices`.
            // For example, "Falcon 1234" gives serial "1234", while a type containing a space is
            // rejected.
            List<string> tokens = device_id.Split(' ').ToList();
            if (tokens.Count != 2) throw new ArgumentException("Invlid device " + device_id);

            string serial_number = tokens[1];

            // Connecting again to the serial already in use only repeats the connect notification
            // and skips `Interface.Connect`.
            if (IsConnected() == true && _ConnectedDeviceSerialNumber == serial_number)
            {
                OnConnect.Invoke(this, EventArgs.Empty);
                return;
            }

            Connect connect = new Connect()
            {
                SerialNumber = serial_number,
            };

            try
            {
                Interface.Connect(connect);
                // Recorded only after the connect call returns, so a failed attempt leaves the
                // previous serial in place.
                _ConnectedDeviceSerialNumber = serial_number;
            }
            catch (Exception ex)
            {
                // The original exception is reduced to its message inside an
                // `ApplicationException` that names the device id.
                throw new ApplicationException("Connecting \"" + device_id + "\" failed : " + ex.Message);
            }
        }

        public void Disconnect()
        {
            Interface.Disconnect();
            // Cleared after the interface call; if `Interface.Disconnect` throws, the serial stays
            // set.
            _ConnectedDeviceSerialNumber = null;
        }

        public string[] GetDevices()
        {
            Search s = new Search();
            Zenlanix.Result.Search search = Interface.Search(s);

            List<string> devices = new List<string>();
            foreach (Device device in search.Devices)
            {
                // Builds the "type serial" form that `Connect` splits apart.
                devices.Add($"{device.DeviceType} {device.Serial}");
            }

            return devices.ToArray();
        }

        public void Dispose()
        {
            // Disconnects before `Destroy` so the connection is closed while the handlers are
            // still registered.
            Disconnect();

            Destroy destroy = new Destroy()
            {
                OnStatus = new EventHandler<StatusArgs>(HandleBallStatus),
                OnShot = new EventHandler<ShotArgs>(HandleShot),
            };
            Interface.Destroy(destroy);
        }

        public void TestShot(string json_path)
        {
            string json = File.ReadAllText(json_path);

            var options = new System.Text.Json.JsonSerializerOptions();
            // Registered so that dictionaries keyed by float in the shot JSON are read from their
            // string property names.
            options.Converters.Add(new SortedDictionaryFloatConverterFactory());

            var fss_shot = System.Text.Json.JsonSerializer.Deserialize<Zenlanix.Result.Shot>(json, options);
            ShotFactory factory = new ShotFactory();
            ShotInfo shot = new ShotInfo()
            {
                shot = factory.CreateShotForFSSDevice(_measurementSetting, fss_shot),
            };

            // Unlike `HandleShot`, this path does not check `ValidClub` and raises `OnShot` for
            // any parsed shot.
            OnShot?.Invoke(this, shot);
        }

        public bool IsConnected()
        {
            return Interface.IsConnected();
        }

        public string GetConnectedDeviceSerialNumber()
        {
            return _ConnectedDeviceSerialNumber;
        }

        public bool SupportTwoStance(string device_name)
        {
            // Matching is exact and case-sensitive, so only these two device type names return
            // true.
            if (device_name == "Falcon" || device_name == "GCHawk")
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Carries ball position for `OnBallStatus`; `x` and `z` come from the device point's X and Y,
    /// and are left at 0 when `IsExist` is false.
    /// </summary>
    public class BallLocation : EventArgs
    {
        public bool IsExist;
        public bool IsShot;
        public float x;
        public float z;
    }

    public class ShotInfo : EventArgs
    {
        /// <summary>
        /// Starts as an empty `Shot`; both shot paths replace it with the factory result.
        /// </summary>
        public Model.Shot shot = new Model.Shot();
    }
}
