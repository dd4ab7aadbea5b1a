/*
 * Bridges to a native library named Trajectory and carries one shot's club and ball values.
 * ShotData is a plain holder of club identity, club and ball figures, yardages, a carry position
 * and a dictionary of measurements. Wrapper is a MonoBehaviour whose static extern functions
 * create and free four kinds of native objects, set start values and simulation parameters on
 * them, run Impact, Calculation and Confirmation, and read forces and velocities back into
 * GenericVector or GenericInt. Each native object is an opaque IntPtr that the caller passes back
 * to its matching Dispose function.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;

namespace Trajectory
{
    public class ShotData
    {
        public int ClubID { get; set; }
        public int ShotID { get; set; }
        public ulong ClubNo { get; set; }
        public ulong ClubSubNo { get; set; }
        public Byte ClubType { get; set; }
        public string ClubName { get; set; }

        public float ClubSpeed { get; set; }
        public float FaceAngle { get; set; }
        public float ZoneAngle { get; set; }
        public float Roll { get; set; }

        public float BackSpin { get; set; }
        public float SideSpin { get; set; }

        public float LaunchAngle { get; set; }
        public float SideAngle { get; set; }
        public float ClubPath { get; set; }

        public float CarryYard { get; set; }
        public float TotalYard { get; set; }

        public Dictionary<int, Result.Measurement> Measurements { get; set; }

        public System.Numerics.Vector3 CarryPos { get; set; }

        public Projection.WrapperIndirection.Club.EnumCategory CategoryClub { get; set; }

        public ShotData()
        {
            // Measurements starts empty, not null, on a new instance.
            Measurements = new Dictionary<int, Result.Measurement>();
        }

        public ShotData Clone()
        {
            ShotData ret = (ShotData)this.MemberwiseClone();

            if (Measurements == null)
                Measurements = new Dictionary<int, Result.Measurement>();

            // The dictionary is new, so adding or removing entries on the copy leaves this one
            // alone, but the Measurement objects are shared; their own Clone gives independent
            // values.
            ret.Measurements = new Dictionary<int, Result.Measurement>(Measurements);
            return ret;
        }
    }

    public class Wrapper : MonoBehaviour
    {
        /// <summary>
        /// A native getter writes into the caller's struct through ref; field order and types fix
        /// the sequential layout the native side must match, and a bool field marshals by default
        /// as a 4-byte value.
        /// </summary>
        public struct GenericInt
        {
            public bool valid;
            public int value;
        }

        /// <summary>
        /// Same layout rule: one bool followed by three floats, filled by GetForce, GetTorque,
        /// GetVelocity and GetAngularVelocity.
        /// </summary>
        public struct GenericVector
        {
            public bool valid;
            public float x;
            public float y;
            public float z;
        }

        /// <summary>
        /// DllImport resolves Trajectory by the platform's library naming, such as Trajectory.dll
        /// on Windows; MarshalAs Bool passes valid as a 4-byte integer.
        /// </summary>
        [DllImport("Trajectory")]
        public static extern void Init([MarshalAs(UnmanagedType.Bool)] bool valid);

        [DllImport("Trajectory")]
        public static extern void Impact(IntPtr CStartParamObject);

        /// <summary>
        /// Calculation takes a CParameter handle and a CResult handle; the Get functions below take
        /// a CResult handle too.
        /// </summary>
        [DllImport("Trajectory")]
        public static extern void Calculation(IntPtr CParameterObject, IntPtr CResultObject);

        [DllImport("Trajectory")]
        public static extern void Confirmation(IntPtr CEndParamObject);

        /// <summary>
        /// Each Create returns a native handle of one kind; pass it only to functions expecting
        /// that kind and free it once with its Dispose, since the garbage collector does not track
        /// it.
        /// </summary>
        [DllImport("Trajectory")]
        public static extern IntPtr CreateCStartParam();

        [DllImport("Trajectory")]
        public static extern void DisposeCStartParam(IntPtr CStartParamObject);

        [DllImport("Trajectory")]
        public static extern IntPtr CreateCParameter();

        [DllImport("Trajectory")]
        public static extern void DisposeCParameter(IntPtr CParameterObject);

        [DllImport("Trajectory")]
        public static extern IntPtr CreateCResult();

        [DllImport("Trajectory")]
        public static extern void DisposeCResult(IntPtr CResultObject);

        [DllImport("Trajectory")]
        public static extern IntPtr CreateCEndParam();

        [DllImport("Trajectory")]
        public static extern void DisposeCEndParam(IntPtr CEndParamObject);

        /// <summary>
        /// These setters write single values into a CStartParam handle, the kind Impact takes.
        /// </summary>
        [DllImport("Trajectory")]
        public static extern void SetHAng(IntPtr CStartParamObject, float HAng);

        [DllImport("Trajectory")]
        public static extern void SetVAng(IntPtr CStartParamObject, float VAng);

        [DllImport("Trajectory")]
        public static extern void SetBallSpeed(IntPtr CStartParamObject, float BallSpeed);

        [DllImport("Trajectory")]
        public static extern void SetClubSpeed(IntPtr CStartParamObject, float ClubSpeed);

        [DllImport("Trajectory")]
        public static extern void SetBackSpin(IntPtr CStartParamObject, float BackSpin);

        [DllImport("Trajectory")]
        public static extern void SetSideSpin(IntPtr CStartParamObject, float SideSpin);

        [DllImport("Trajectory")]
        public static extern void SetnAxisX(IntPtr CStartParamObject, float nAxisX);

        [DllImport("Trajectory")]
        public static extern void SetnAxisY(IntPtr CStartParamObject, float nAxisY);

        [DllImport("Trajectory")]
        public static extern void SetnAxisZ(IntPtr CStartParamObject, float nAxisZ);

        [DllImport("Trajectory")]
        public static extern void SetTotalRpm(IntPtr CStartParamObject, float TotalRpm);

        [DllImport("Trajectory")]
        public static extern void SetSimulateSpin(IntPtr CStartParamObject, [MarshalAs(UnmanagedType.Bool)] bool SimulateSpin);

        /// <summary>
        /// From here the setters take a CParameter handle; the three-argument ones pass a vector as
        /// separate x, y and z floats.
        /// </summary>
        [DllImport("Trajectory")]
        public static extern void SetInWater(IntPtr CParameterObject, [MarshalAs(UnmanagedType.Bool)] bool inWater);

        [DllImport("Trajectory")]
        public static extern void SetContact(IntPtr CParameterObject, [MarshalAs(UnmanagedType.Bool)] bool contact);

        [DllImport("Trajectory")]
        public static extern void SetContactFilter(IntPtr CParameterObject, int contactFilter);

        [DllImport("Trajectory")]
        public static extern void SetRadius(IntPtr CParameterObject, float radius);

        [DllImport("Trajectory")]
        public static extern void SetMass(IntPtr CParameterObject, float mass);

        [DllImport("Trajectory")]
        public static extern void SetGroundCoeffContactVelreduce(IntPtr CParameterObject, float groundCoeffContactVelreduce);

        [DllImport("Trajectory")]
        public static extern void SetGroundCoeffRollResistance(IntPtr CParameterObject, float groundCoeffRollResistance);

        [DllImport("Trajectory")]
        public static extern void SetStepSize(IntPtr CParameterObject, float stepSize);

        [DllImport("Trajectory")]
        public static extern void SetBallPos1(IntPtr CParameterObject, float x, float y, float z);

        [DllImport("Trajectory")]
        public static extern void SetVelocity(IntPtr CParameterObject, float x, float y, float z);

        [DllImport("Trajectory")]
        public static extern void SetWind(IntPtr CParameterObject, float x, float y, float z);

        [DllImport("Trajectory")]
        public static extern void SetAngularVelocity(IntPtr CParameterObject, float x, float y, float z);

        [DllImport("Trajectory")]
        public static extern void SetGroundNormal(IntPtr CParameterObject, float x, float y, float z);

        /// <summary>
        /// The Get functions fill a caller-owned struct by reference, so declare it locally and
        /// pass it with ref; nothing is returned.
        /// </summary>
        [DllImport("Trajectory")]
        public static extern void GetForce(IntPtr CResultObject, ref GenericVector vector);

        [DllImport("Trajectory")]
        public static extern void GetTorque(IntPtr CResultObject, ref GenericVector vector);

        [DllImport("Trajectory")]
        public static extern void GetVelocity(IntPtr CResultObject, ref GenericVector vector);

        [DllImport("Trajectory")]
        public static extern void GetAngularVelocity(IntPtr CResultObject, ref GenericVector vector);

        [DllImport("Trajectory")]
        public static extern void GetContactFilter(IntPtr CResultObject, ref GenericInt value);
    }
}
