using UnityEngine;

namespace Form.Windows.DLL.CBindings
{
    /// <summary>
    /// Launch values handed to the native library's Impact: angles in degrees, speeds in m/s, spins
    /// in rpm.
    /// </summary>
    public struct CStartParam
    {
        public float HAng;
        public float VAng;
        public float BallSpeed;
        public float ClubSpeed;
        public float BackSpin;
        public float SideSpin;
        public float nAxisX;
        public float nAxisY;
        public float nAxisZ;
        public float TotalRpm;
        public bool SimulateSpin;
    }

    /// <summary>
    /// The ball's state and surroundings for one native Calculation step.
    /// </summary>
    public struct CParameter
    {
        public bool InWater;
        public bool Contact;
        public int ContactFilter;
        public float Radius;
        public float Mass;
        public float GroundCoeffContactVelreduce;
        public float GroundCoeffRollResistance;
        public float StepSize;
        public Vector3 BallPos1;
        public Vector3 Velocity;
        public Vector3 Wind;
        public Vector3 AngularVelocity;
        public Vector3 GroundNormal;
    }

    /// <summary>
    /// What one native Calculation step returns; each value counts only when Valid.
    /// </summary>
    public struct CResult
    {
        public struct CVector
        {
            public bool Valid;
            public Vector3 Value;
        }

        public struct CInt
        {
            public bool Valid;
            public int Value;
        }

        public CVector Force;
        public CVector Torque;
        public CVector Velocity;
        public CVector AngularVelocity;
        public CInt ContactFilter;
    }
}
