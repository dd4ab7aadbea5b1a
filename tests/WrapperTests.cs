using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;
using Direct = Projection.WrapperDirect;
using Indirect = Projection.WrapperIndirection;

public class WrapperTests
{
	// Stands where ProjectorManager listens and returns the next frame's name and payload.
	static string[] Receive(UdpClient listener)
	{
		IPEndPoint from = null;
		string frame = Encoding.UTF8.GetString(listener.Receive(ref from));
		// Each datagram must be one whole frame: 0x01 first and 0x03 last, with name and payload
		// split at 0x02.
		Assert.Equal('\x01', frame[0]);
		Assert.EndsWith("\x03", frame);
		return frame.Substring(1, frame.Length - 2).Split('\x02');
	}

	[Fact]
	public void OperationsSendTheirFramesByUdp()
	{
		// Binding 50020 before Initialize makes the port taken, so the wrapper starts no process
		// and its frames reach this socket.
		using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 50020)))
		{
			listener.Client.ReceiveTimeout = 5000;
			Direct.Interface direct = new Direct.Interface();
			Indirect.Interface indirect = new Indirect.Interface();

			// Something has bound the port: nothing is started, the Run scene is sent.
			direct.Initialize(new Direct.Parameter.Initialize { ProjectorManager = "none", Timeout = 0 });
			Assert.True(direct.IsInitialized());
			// Initialize sends Scene category 0, and Destroy at the end sends category 4.
			Assert.Equal(new[] { "Scene", "{\"Data\":{\"Category\":0}}" }, Receive(listener));

			direct.Arrangement(new Direct.Parameter.Arrangement { Driver = new Direct.Vector(1, 5, 2) });
			// This sets the driver to (1, 5, 2), and its frame is discarded.
			Receive(listener);
			// -1 keeps what was sent last for that axis.
			direct.Arrangement(new Direct.Parameter.Arrangement { Show = false, Driver = new Direct.Vector(-1, -1, 3) });
			// X 1 and Y 5 are kept and Z 3 is taken; Iron stays 0 and IronScale -1 because neither
			// was set.
			Assert.Equal(new[] { "Arrangement", "{\"Data\":{\"Show\":false,\"Driver\":{\"X\":1,\"Y\":5,\"Z\":3},\"Iron\":{\"X\":0,\"Y\":0,\"Z\":0},\"IronScale\":{\"X\":-1,\"Y\":-1,\"Z\":-1}}}" }, Receive(listener));

			direct.Preview(new Direct.Parameter.Preview { Show = true });
			Assert.Equal(new[] { "Preview", "{\"Data\":{\"Show\":true}}" }, Receive(listener));

			Indirect.Result.Shot shot = new Indirect.Result.Shot();
			// A label on the Left slot is sent as measurement key 101, with label 101 pointing at
			// it.
			shot.Labels[Indirect.Result.Label.EnumCategory.Left] = new Indirect.Result.Label { Name = "CARRY", Value = "200.5" };
			shot.Trajectory.Balls[0.5f] = new Indirect.Result.Ball { Valid = true, Location = new Indirect.Vector { X = 1, Y = 2, Z = 3 } };
			indirect.Shot(shot);
			string[] received = Receive(listener);
			Assert.Equal("Shot", received[0]);
			// No frames were added, so ImpactFrame is 0.
			Assert.Contains("\"ImpactFrame\":0,", received[1]);
			Assert.Contains("\"Measurements\":[{\"key\":101,\"value\":{\"Valid\":true,\"Name\":\"CARRY\",", received[1]);
			Assert.Contains("\"Format\":\"200.5\"}}],\"Labels\":[{\"key\":101,\"value\":101}]", received[1]);
			Assert.Contains("\"Balls\":[{\"key\":0.5,\"value\":{\"Valid\":true,\"Location\":{\"X\":1,\"Y\":2,\"Z\":3}", received[1]);

			indirect.ClearShot();
			// ClearShot sends Reset with Shot true and Standard false.
			Assert.Equal(new[] { "Reset", "{\"Data\":{\"Standard\":false,\"Shot\":true}}" }, Receive(listener));

			direct.Destroy(new Direct.Parameter.Destroy());
			Assert.False(direct.IsInitialized());
			Assert.Equal(new[] { "Scene", "{\"Data\":{\"Category\":4}}" }, Receive(listener));
		}
	}

	[Fact]
	public void OperationsRoundTripThroughProjectorManager()
	{
		Setting.Manager.Configuration configuration() => Setting.Manager.Instance.GetConfiguration();
		// Touching an object builds the scene, and the builder ends the receiver, which is why
		// Begin below reopens it.
		Projector.Object("Driver");
		// ProjectorManager's own listener, closed again after the scene came up.
		Receiver.Manager.Instance.Begin(IPAddress.Loopback, 50020);
		try
		{
			Direct.Interface direct = new Direct.Interface();
			Indirect.Interface indirect = new Indirect.Interface();
			bool left = !configuration().Equipment.LeftOrigin;

			// With the receiver bound to the port, Initialize starts no process, as in the test
			// above.
			direct.Initialize(new Direct.Parameter.Initialize { ProjectorManager = "none", Timeout = 0 });
			direct.Equipment(new Direct.Parameter.Equipment { Language = "localizedText_en-US.json", LeftOrigin = left });
			direct.Display(new Direct.Parameter.Display { Show = true, X = 11, Width = 1280, Height = 720 });
			direct.MeasurementCamera(new Direct.Parameter.Camera { Position = new Direct.Vector(0.5f, 3, 0), Rotation = new Direct.Vector(90, 0, 0), FieldOfView = 17 });
			direct.Arrangement(new Direct.Parameter.Arrangement { Driver = new Direct.Vector(0.25f, 0, 0.5f), IronScale = new Direct.Vector(1.5f, 1, 1.5f) });
			direct.Preview(new Direct.Parameter.Preview { Show = false });
			direct.Standard(new Direct.Result.Standard { Show = true, Find = true, Center = new Direct.Vector(0.125f, 0, 0.375f) });
			Indirect.Result.Shot shot = new Indirect.Result.Shot { ClubColor = "#FFD700" };
			// On arrival the Center label points at measurement key 102, as asserted below.
			shot.Labels[Indirect.Result.Label.EnumCategory.Center] = new Indirect.Result.Label { Name = "BALL SPEED", Value = "60.2" };
			shot.Trajectory.Balls[0.25f] = new Indirect.Result.Ball { Location = new Indirect.Vector { X = 1, Y = 2, Z = 3 } };
			indirect.Shot(shot);

			// The scene is loaded on the player's loop, the rest on the converter's thread.
			Projector.Until(() => Result.Manager.Instance.Shots().Any(item => item.ClubColor == "#FFD700") && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Scenes/運転");
			Assert.Equal(left, configuration().Equipment.LeftOrigin);
			Assert.Equal(11, configuration().Display.X);
			Assert.Equal(17, configuration().MeasurementCamera.FieldOfView);
			// 0.25, 0.5 and 1.5 are exact in binary, so exact equality holds after the float round
			// trip.
			Assert.Equal(new[] { 0.25, 0, 0.5, 1.5, 1, 1.5 }, new[] { configuration().Arrangement.Driver.X, configuration().Arrangement.Driver.Y, configuration().Arrangement.Driver.Z, configuration().Arrangement.IronScale.X, configuration().Arrangement.IronScale.Y, configuration().Arrangement.IronScale.Z });
			Assert.False(Status.Manager.Instance.Preview);
			Assert.Equal(0.375, Result.Manager.Instance.GetStandard().Center.Z);
			Result.Shot received = Result.Manager.Instance.Shots().Single(item => item.ClubColor == "#FFD700");
			// The Center label must point at measurement key 102, which holds the sent name and
			// value.
			Assert.Equal(102, received.Labels.Single(label => label.Key == Result.Shot.EnumLabel.Center).Value);
			Result.Measurement measurement = received.Measurements.Single(item => item.Key == 102).Value;
			Assert.Equal(new[] { "BALL SPEED", "60.2" }, new[] { measurement.Name, measurement.Format });
			Assert.Equal(0.25, received.Trajectory.Balls.Single().Key);
			Assert.Equal(3, received.Trajectory.Balls.Single().Value.Location.Z);

			indirect.ClearShot();
			// ClearShot must empty the stored shots.
			Projector.Until(() => Result.Manager.Instance.Shots().Count == 0);
		}
		finally
		{
			// Ending in finally frees port 50020 even when an assertion fails.
			Receiver.Manager.Instance.End();
		}
	}

	[Fact]
	public void TransferDeviceToPhysicalMapsByPerspective()
	{
		// A skewed device quadrilateral onto a floor rectangle centred on 0.
		float[,] actual = { { 100, 80 }, { 520, 60 }, { 600, 420 }, { 40, 380 } };
		// The ideal corners are in the same order as the actual ones: x is ±0.5 and z is ±0.3.
		float[,] ideal = { { -0.5f, 0.3f }, { 0.5f, 0.3f }, { 0.5f, -0.3f }, { -0.5f, -0.3f } };
		Direct.Parameter.Calibration calibration = new Direct.Parameter.Calibration();
		// The order LeftTop, RightTop, RightBottom, LeftBottom matches the rows of both arrays.
		Direct.Parameter.SymmetryPosition[] corners = { calibration.LeftTop, calibration.RightTop, calibration.RightBottom, calibration.LeftBottom };
		for (int i = 0; i < 4; i++)
		{
			corners[i].Actual = new Direct.Point(actual[i, 0], actual[i, 1]);
			corners[i].Ideal = new Direct.Point(ideal[i, 0], ideal[i, 1]);
		}
		Direct.Interface direct = new Direct.Interface();
		// Builds the mapping from the four point pairs; it runs before any
		// TransferDeviceToPhysical call.
		direct.CalibrationDeviceAndPhysical(calibration);

		for (int i = 0; i < 4; i++)
		{
			Direct.Vector corner = direct.TransferDeviceToPhysical(new Direct.Point(actual[i, 0], actual[i, 1]));
			Assert.Equal(ideal[i, 0], corner.X, 4);
			// Y comes back as 0 for each corner.
			Assert.Equal(0, corner.Y);
			Assert.Equal(ideal[i, 1], corner.Z, 4);
		}

		// The crossing of the device diagonals is the floor rectangle's centre.
		Direct.Vector centre = direct.TransferDeviceToPhysical(Crossing(actual));
		// A perspective map keeps straight lines, so the crossing of the device diagonals lands on
		// the crossing of the rectangle's diagonals, (0, 0).
		Assert.Equal(0, centre.X, 4);
		Assert.Equal(0, centre.Z, 4);
	}

	[Fact]
	public void TrajectoryAssignedFromItselfKeepsItsBalls()
	{
		Direct.Result.Trajectory trajectory = new Direct.Result.Trajectory();
		trajectory.Balls[0.5f] = new Direct.Result.Ball();
		// Assigning a trajectory from itself must leave its single ball in place.
		Assert.Single(trajectory.op_Assign(trajectory).Balls);
	}

	/// <summary>
	/// Intersects the two diagonals by solving p0 + t·d1 = p1 + s·d2 for t with 2D cross products.
	/// The denominator is zero only for parallel diagonals, which a convex quadrilateral does not
	/// have.
	/// </summary>
	static Direct.Point Crossing(float[,] p)
	{
		// Diagonals LeftTop-RightBottom and RightTop-LeftBottom.
		float dx1 = p[2, 0] - p[0, 0], dy1 = p[2, 1] - p[0, 1], dx2 = p[3, 0] - p[1, 0], dy2 = p[3, 1] - p[1, 1];
		// For the test corners, d1 = (500, 340), d2 = (-480, 320) and p1 - p0 = (420, -20). That
		// gives t = (134400 - 9600) / (160000 + 163200) ≈ 0.3861 and a crossing near (293.1,
		// 211.3).
		float t = ((p[1, 0] - p[0, 0]) * dy2 - (p[1, 1] - p[0, 1]) * dx2) / (dx1 * dy2 - dy1 * dx2);
		return new Direct.Point(p[0, 0] + t * dx1, p[0, 1] + t * dy1);
	}
}
