using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace Projection.WrapperDirect
{
	/// <summary>
	/// The operations. Each one sends its frame 0x01 name 0x02 {"Data":…} 0x03 by UDP to
	/// ProjectorManager, which listens on 127.0.0.1:50020; Calibration and
	/// CalibrationDeviceAndPhysical have no frame and are kept here.
	/// </summary>
	public partial class Interface
	{
		private static readonly IPEndPoint ProjectorManagerEndPoint = new IPEndPoint(IPAddress.Loopback, 50020);

		private UdpClient _client = new UdpClient();

		/// <summary>
		/// The ProjectorManager Initialize started, or null when one was already running.
		/// </summary>
		private Process _process;

		private bool _initialized;

		/// <summary>
		/// The arrangement last sent; an axis sent as -1 keeps its value from here.
		/// </summary>
		private Parameter.Arrangement _arrangement = new Parameter.Arrangement();

		private Parameter.Calibration _calibration = new Parameter.Calibration();
		private Parameter.Calibration _calibration_device_and_physical = new Parameter.Calibration();

		#region Operation

		public void Initialize(Parameter.Initialize origin)
		{
			_process = Start(origin.ProjectorManager, origin.Timeout);

			Send(_client, "Scene", new Parameter.Scene { Category = Parameter.Scene.EnumCategory.Run });
			_initialized = true;
		}

		public bool IsInitialized()
		{
			return _initialized;
		}

		/// <summary>
		/// Sends Quit and waits up to Timeout for the ProjectorManager Initialize started to end.
		/// </summary>
		public void Destroy(Parameter.Destroy origin)
		{
			_initialized = false;
			Send(_client, "Scene", new Parameter.Scene { Category = Parameter.Scene.EnumCategory.Quit });

			if (_process != null)
			{
				_process.WaitForExit(origin.Timeout);
				_process = null;
			}
		}

		public void Display(Parameter.Display origin)
		{
			Send(_client, "Display", origin);
		}

		public void Equipment(Parameter.Equipment origin)
		{
			Send(_client, "Equipment", origin);
		}

		public void MainCamera(Parameter.Camera origin)
		{
			Send(_client, "MainCamera", origin);
		}

		public void TrajectoryCamera(Parameter.Camera origin)
		{
			Send(_client, "TrajectoryCamera", origin);
		}

		public void MeasurementCamera(Parameter.Camera origin)
		{
			Send(_client, "MeasurementCamera", origin);
		}

		public void Arrangement(Parameter.Arrangement origin)
		{
			Parameter.Arrangement arrangement = origin.Clone();

			Keep(arrangement.Driver, _arrangement.Driver);
			Keep(arrangement.Iron, _arrangement.Iron);
			Keep(arrangement.IronScale, _arrangement.IronScale);

			Send(_client, "Arrangement", arrangement);
			_arrangement = arrangement;
		}

		public void Standard(Result.Standard origin)
		{
			Send(_client, "Standard", origin);
		}

		public void Preview(Parameter.Preview origin)
		{
			Send(_client, "Preview", origin);
		}

		public void Calibration(Parameter.Calibration origin)
		{
			_calibration = origin.Clone();
		}

		public void CalibrationDeviceAndPhysical(Parameter.Calibration origin)
		{
			_calibration_device_and_physical = origin.Clone();
		}

		/// <summary>
		/// Maps a device point onto the floor by the perspective mapping that the four corner
		/// pairs of CalibrationDeviceAndPhysical determine (Actual on the device, Ideal on the
		/// floor); the floor's Y is the result's Z.
		/// </summary>
		public Vector TransferDeviceToPhysical(Point origin)
		{
			Parameter.SymmetryPosition[] corners =
			{
				_calibration_device_and_physical.LeftTop, _calibration_device_and_physical.RightTop,
				_calibration_device_and_physical.RightBottom, _calibration_device_and_physical.LeftBottom,
			};

			// u = (a x + b y + c) / (g x + h y + 1), v = (d x + e y + f) / (g x + h y + 1):
			// two rows per corner, solved by elimination for a to h.
			double[,] m = new double[8, 9];
			for (int i = 0; i < 4; i++)
			{
				double x = corners[i].Actual.X, y = corners[i].Actual.Y;
				double u = corners[i].Ideal.X, v = corners[i].Ideal.Y;
				double[] row_u = { x, y, 1, 0, 0, 0, -u * x, -u * y, u };
				double[] row_v = { 0, 0, 0, x, y, 1, -v * x, -v * y, v };
				for (int j = 0; j < 9; j++)
				{
					m[2 * i, j] = row_u[j];
					m[2 * i + 1, j] = row_v[j];
				}
			}

			for (int c = 0; c < 8; c++)
			{
				int pivot = c;
				for (int r = c + 1; r < 8; r++)
				{
					if (Math.Abs(m[r, c]) > Math.Abs(m[pivot, c])) pivot = r;
				}
				for (int j = 0; j < 9; j++)
				{
					double t = m[c, j]; m[c, j] = m[pivot, j]; m[pivot, j] = t;
				}
				for (int r = 0; r < 8; r++)
				{
					if (r == c) continue;
					double f = m[r, c] / m[c, c];
					for (int j = c; j < 9; j++) m[r, j] -= f * m[c, j];
				}
			}

			double[] h = new double[8];
			for (int i = 0; i < 8; i++) h[i] = m[i, 8] / m[i, i];

			double w = h[6] * origin.X + h[7] * origin.Y + 1;
			return new Vector(
				(float)((h[0] * origin.X + h[1] * origin.Y + h[2]) / w),
				0,
				(float)((h[3] * origin.X + h[4] * origin.Y + h[5]) / w));
		}

		#endregion

		#region Frame

		/// <summary>
		/// Starts the program at path unless something has bound ProjectorManager's port, and waits
		/// up to timeout ms until something has. Returns the started process, or null.
		/// </summary>
		internal static Process Start(string path, int timeout)
		{
			if (IsListening())
			{
				return null;
			}

			string file = path.Replace('\\', Path.DirectorySeparatorChar);
			Process process = Process.Start(new ProcessStartInfo(file)
			{
				UseShellExecute = false,
				WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(file)),
			});

			Stopwatch watch = Stopwatch.StartNew();
			while (!IsListening())
			{
				if (watch.ElapsedMilliseconds > timeout)
				{
					throw new TimeoutException("ProjectorManager did not start: " + path);
				}
				Thread.Sleep(100);
			}

			return process;
		}

		/// <summary>
		/// Named events don't cross processes under Mono: ProjectorManager is up when a bind to its
		/// port fails as in use. The bind is exclusive, since Mono lets sockets share an address.
		/// </summary>
		internal static bool IsListening()
		{
			using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { ExclusiveAddressUse = true })
			{
				try
				{
					socket.Bind(ProjectorManagerEndPoint);
					return false;
				}
				catch (SocketException exception) when (exception.SocketErrorCode == SocketError.AddressAlreadyInUse)
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Writes data as ProjectorManager reads it with DataContractJsonSerializer into
		/// Tool.Package: dictionaries go out as its List&lt;KeyValuePair&gt;, whose members are
		/// "key" and "value".
		/// </summary>
		internal static void Send(UdpClient client, string name, object data)
		{
			MemoryStream stream = new MemoryStream();
			new DataContractJsonSerializer(data.GetType()).WriteObject(stream, data);
			string json = Encoding.UTF8.GetString(stream.ToArray()).Replace("\"Key\":", "\"key\":").Replace("\"Value\":", "\"value\":");

			byte[] frame = Encoding.UTF8.GetBytes("\x01" + name + "\x02{\"Data\":" + json + "}\x03");
			client.Send(frame, frame.Length, ProjectorManagerEndPoint);
		}

		private static void Keep(Vector value, Vector last)
		{
			if (value.X == -1) value.X = last.X;
			if (value.Y == -1) value.Y = last.Y;
			if (value.Z == -1) value.Z = last.Z;
		}

		private void DisposeAll()
		{
			_client.Close();
		}

		#endregion
	}
}
