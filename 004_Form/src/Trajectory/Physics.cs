/*
 * Connects Unity vectors to a native trajectory calculation reached through Wrapper. Four native
 * objects are created in Start and released in OnDestroy. Each call copies a managed parameter
 * struct field by field into one of them, runs the native step and reads the results back as
 * vectors with validity flags. InitCalculation loads the launch data once per flight, and
 * Calculate then runs once per step. CalculateVelocities works out launch velocity and spin in
 * managed code from angles, speed, spin rates and the configured aim direction.
 */
using Singleton;
using System;
using UnityEngine;

using Form.Windows.DLL.CBindings;

namespace Trajectory
{
    public class Physics : MonoBehaviour
    {
#region "FIELD"

        /// <summary>
        /// Native object handles: zero until Start and set back to zero in OnDestroy. The init and
        /// calculate methods use them, so Start must have run first.
        /// </summary>
        IntPtr CStartParamObject = default;

        IntPtr CParameterObject = default;

        IntPtr CResultObject = default;

        IntPtr CEndParamObject = default;
#endregion

#region "UNITY EVENT"

        private void Start()
        {
            CStartParamObject = Wrapper.CreateCStartParam();
            CParameterObject = Wrapper.CreateCParameter();
            CResultObject = Wrapper.CreateCResult();
            CEndParamObject = Wrapper.CreateCEndParam();
        }

        private void OnDestroy()
        {
            Wrapper.DisposeCStartParam(CStartParamObject);
            Wrapper.DisposeCParameter(CParameterObject);
            Wrapper.DisposeCResult(CResultObject);
            Wrapper.DisposeCEndParam(CEndParamObject);
            // Each handle is zeroed after disposal so that no stale handle value stays in the
            // field.
            CStartParamObject = IntPtr.Zero;
            CParameterObject = IntPtr.Zero;
            CResultObject = IntPtr.Zero;
            CEndParamObject = IntPtr.Zero;
        }
#endregion

#region "SIMULATION PARAMETER SETTERS"
        /// <summary>
        /// Initialises the native calculation, copies the launch parameters into the start object
        /// and passes that object to Impact. This is called before the first Calculate of a flight.
        /// </summary>
        public void InitCalculation(CStartParam cStartParamData)
        {
            Wrapper.Init(true);

            this.addDataToCStartParam(this.CStartParamObject, cStartParamData);
            Wrapper.Impact(this.CStartParamObject);
        }
        /// <summary>
        /// Runs one native step with the given parameters and returns five outputs, each with the
        /// native validity flag; the caller decides which ones to apply. The same native parameter
        /// and result objects are used on every call.
        /// </summary>
        public CResult Calculate(CParameter cParameterData)
        {
            var result = new CResult();

            addDataToCParameter(this.CParameterObject, cParameterData);
            Wrapper.Calculation(this.CParameterObject, this.CResultObject);

            // Each output is read into a fresh GenericVector by ref, converted, and stored with
            // its own valid flag.
            var wrapperForce = new Wrapper.GenericVector();
            Wrapper.GetForce(this.CResultObject, ref wrapperForce);
            var unityForce = Convert2UnityVector(wrapperForce);
            result.Force.Valid = wrapperForce.valid;
            result.Force.Value = unityForce;

            var wrapperTorque = new Wrapper.GenericVector();
            Wrapper.GetTorque(this.CResultObject, ref wrapperTorque);
            var unityTorque = Convert2UnityVector(wrapperTorque);
            result.Torque.Valid = wrapperTorque.valid;
            result.Torque.Value = unityTorque;

            var wrapperVelocity = new Wrapper.GenericVector();    
            Wrapper.GetVelocity(this.CResultObject, ref wrapperVelocity);
            var unityVelocity = Convert2UnityVector(wrapperVelocity);
            result.Velocity.Valid = wrapperVelocity.valid;
            result.Velocity.Value = unityVelocity;

            var wrapperAngularVelocity = new Wrapper.GenericVector();   
            Wrapper.GetAngularVelocity(this.CResultObject, ref wrapperAngularVelocity);
            var unityAngularVelocity = Convert2UnityVector(wrapperAngularVelocity);
            result.AngularVelocity.Valid = wrapperAngularVelocity.valid;
            result.AngularVelocity.Value = unityAngularVelocity;
            
            // The contact filter is an integer, so it needs no conversion.
            var wrapperContactFilter = new Wrapper.GenericInt();   
            Wrapper.GetContactFilter(this.CResultObject, ref wrapperContactFilter);
            result.ContactFilter.Valid = wrapperContactFilter.valid;
            result.ContactFilter.Value = wrapperContactFilter.value;

            return result;
        }
        /// <summary>
        /// Does the launch initialisation and one calculation step in a single call. It returns
        /// only force (index 0) and torque (index 1), without their validity flags.
        /// </summary>
        public Vector3[] CalculateInitialForceAndTorque(CStartParam cStartParamData, CParameter cParameterData)
        {
            var Value = new Vector3[2];
            Wrapper.Init(true);

            addDataToCStartParam(this.CStartParamObject, cStartParamData);
            Wrapper.Impact(this.CStartParamObject);

            addDataToCParameter(this.CParameterObject, cParameterData);
            Wrapper.Calculation(this.CParameterObject, this.CResultObject);

            var wrapperForce = new Wrapper.GenericVector();
            Wrapper.GetForce(this.CResultObject, ref wrapperForce);
            var unityForce = Convert2UnityVector(wrapperForce);
            Value[0] = unityForce;

            var wrapperTorque = new Wrapper.GenericVector();
            Wrapper.GetTorque(this.CResultObject, ref wrapperTorque);
            var unityTorque = Convert2UnityVector(wrapperTorque);
            Value[1] = unityTorque;

            return Value;
        }

        /// <summary>
        /// Like Calculate but without the flags and the other outputs: it keeps only force at index
        /// 0 and torque at index 1.
        /// </summary>
        public Vector3[] CalculateNextForceAndTorque(CParameter cParameterData)
        {
            var Value = new Vector3[2];

            addDataToCParameter(this.CParameterObject, cParameterData);
            Wrapper.Calculation(this.CParameterObject, this.CResultObject);

            var wrapperForce = new Wrapper.GenericVector();
            Wrapper.GetForce(this.CResultObject, ref wrapperForce);
            var unityForce = Convert2UnityVector(wrapperForce);
            Value[0] = unityForce;

            var wrapperTorque = new Wrapper.GenericVector();
            Wrapper.GetTorque(this.CResultObject, ref wrapperTorque);
            var unityTorque = Convert2UnityVector(wrapperTorque);
            Value[1] = unityTorque;

            return Value;
        }
#endregion

#region "CONVERTER"
        /// <summary>
        /// With the divisor at 1 the vector is copied unchanged.
        /// </summary>
        private Vector3 Convert2UnityVector(Wrapper.GenericVector genericVector)
        {
            // The divisor is an integer and the components are floats, so the division is done in
            // float: 1.5f / 1 stays 1.5.
            int Div = 1;
            return new Vector3(genericVector.x / Div, genericVector.y / Div, genericVector.z / Div);
        }

        /// <summary>
        /// Rewrites every field of the native parameter object, splitting vectors into their
        /// components, so each step sends the full parameter set.
        /// </summary>
        public void addDataToCParameter(IntPtr CParameterObject, CParameter cParameterData)
        {
#region "WRITE FIELD"
            Wrapper.SetInWater(CParameterObject, cParameterData.InWater);
            Wrapper.SetContact(CParameterObject, cParameterData.Contact);
            Wrapper.SetContactFilter(CParameterObject, cParameterData.ContactFilter);

            Wrapper.SetRadius(CParameterObject, cParameterData.Radius);
            Wrapper.SetMass(CParameterObject, cParameterData.Mass);
            Wrapper.SetGroundCoeffContactVelreduce(CParameterObject, cParameterData.GroundCoeffContactVelreduce);
            Wrapper.SetGroundCoeffRollResistance(CParameterObject, cParameterData.GroundCoeffRollResistance);
            Wrapper.SetStepSize(CParameterObject, cParameterData.StepSize);
            Wrapper.SetBallPos1(CParameterObject, cParameterData.BallPos1.x, cParameterData.BallPos1.y, cParameterData.BallPos1.z);
            Wrapper.SetVelocity(CParameterObject, cParameterData.Velocity.x, cParameterData.Velocity.y, cParameterData.Velocity.z);
            Wrapper.SetWind(CParameterObject, cParameterData.Wind.x, cParameterData.Wind.y, cParameterData.Wind.z);
            Wrapper.SetAngularVelocity(CParameterObject, cParameterData.AngularVelocity.x, cParameterData.AngularVelocity.y, cParameterData.AngularVelocity.z);
            Wrapper.SetGroundNormal(CParameterObject, cParameterData.GroundNormal.x, cParameterData.GroundNormal.y, cParameterData.GroundNormal.z);
#endregion
        }

        /// <summary>
        /// Copies all eleven launch fields into the native start object. ClubSpeed and TotalRpm are
        /// sent too, with whatever values the caller left in them.
        /// </summary>
        public void addDataToCStartParam(IntPtr CStartParamObject, CStartParam cStartParamData)
        {
#region "WRITE FIELD"
            Wrapper.SetHAng(CStartParamObject, cStartParamData.HAng);
            Wrapper.SetVAng(CStartParamObject, cStartParamData.VAng);
            Wrapper.SetBallSpeed(CStartParamObject, cStartParamData.BallSpeed);
            Wrapper.SetClubSpeed(CStartParamObject, cStartParamData.ClubSpeed);
            Wrapper.SetBackSpin(CStartParamObject, cStartParamData.BackSpin);
            Wrapper.SetSideSpin(CStartParamObject, cStartParamData.SideSpin);
            Wrapper.SetnAxisX(CStartParamObject, cStartParamData.nAxisX);
            Wrapper.SetnAxisY(CStartParamObject, cStartParamData.nAxisY);
            Wrapper.SetnAxisZ(CStartParamObject, cStartParamData.nAxisZ);
            Wrapper.SetTotalRpm(CStartParamObject, cStartParamData.TotalRpm);
            Wrapper.SetSimulateSpin(CStartParamObject, cStartParamData.SimulateSpin);
#endregion
        }
#endregion
#region "VELOCITY AND ANGULAR VELOCITY"
        /// <summary>
        /// Same as the overload below with a scale of 1.
        /// </summary>
        public Vector3[] CalculateVelocities(float HAng, float VAng, float BallSpeedMPS, float BackSpin, float SideSpin)
        {
            return CalculateVelocities(HAng, VAng, BallSpeedMPS, BackSpin, SideSpin, 1.0f);
        }
        
        /// <summary>
        /// Turns the configured aim axis about world up by HAng degrees, then about the horizontal
        /// axis normal to aim and up by VAng degrees. The result stays unit length, so the velocity
        /// length is BallSpeedMPS * scale. Side spin turns about world up and back spin about the
        /// normalised cross product of the launched direction and up, both converted from rpm to
        /// rad/s.
        /// </summary>
        public Vector3[] CalculateVelocities(float HAng, float VAng, float BallSpeedMPS, float BackSpin, float SideSpin, float scale)
        {
            var result = new Vector3[2];

            // For example, HAng 90 turns aim (1, 0, 0) into (0, 0, -1).
            var RotY = RotationY(HAng);
            var aimVector = Rotate(RotY, GetAimVector());
            // Horizontal axis perpendicular to the aim: for aim (1, 0, 0) it is (0, 0, 1).
            var vecNormalToAimAndUp = Cross(aimVector, new Vector3(0, 1, 0));
            var Rot = Rotation(vecNormalToAimAndUp, VAng);
            // Positive VAng lifts the aim whichever way it points: VAng 90 turns both (1, 0, 0)
            // and (-1, 0, 0) into (0, 1, 0).
            aimVector = Rotate(Rot, aimVector);

            // For example, 50 with scale 1 and both angles zero gives (±50, 0, 0), the sign
            // following the aim.
            var ballSpeed = aimVector * (BallSpeedMPS * scale);

            var diffVector = new Vector3(0, 1, 0);
            var directionVecNormalAndDiff = Cross(aimVector, diffVector);
            // This is computed from the lifted aim, so its length shrinks as VAng grows, and
            // normalising restores unit length. At VAng 90 the cross product is zero and Unity's
            // Normalize leaves it zero, so back spin adds nothing.
            directionVecNormalAndDiff.Normalize();

            var radianPerSecondSideSpin = this.RPM_2_RADS(SideSpin);
            var radianPerSecondBackSpin = this.RPM_2_RADS(BackSpin);

            // For example, with aim (1, 0, 0) at VAng 0, back spin 3000 and side spin 0 give about
            // (0, 0, 314.16) rad/s.
            var angularVelocity = diffVector * radianPerSecondSideSpin + directionVecNormalAndDiff * radianPerSecondBackSpin;

            result[0] = ballSpeed;
            result[1] = angularVelocity;

            return result;
        }

        /// <summary>
        /// Rotation about Y. Rotate applies the transpose of this matrix, so with m02 = -sin and
        /// m20 = sin a positive angle gives the turn shown in the HAng example.
        /// </summary>
        private Matrix4x4 RotationY(float deg)
        {
            var matrix = new Matrix4x4();
            float cos, sin;
            {
                float rad = deg * Mathf.Deg2Rad;
                cos = Mathf.Cos(rad);
                sin = Mathf.Sin(rad);
            }
            matrix.m00 = cos;  matrix.m01 = 0.0f; matrix.m02 = -sin; matrix.m03 = 0.0f;
            matrix.m10 = 0.0f; matrix.m11 = 1.0f; matrix.m12 = 0.0f; matrix.m13 = 0.0f;
            matrix.m20 = sin;  matrix.m21 = 0.0f; matrix.m22 = cos;  matrix.m23 = 0.0f;
            matrix.m30 = 0.0f; matrix.m31 = 0.0f; matrix.m32 = 0.0f; matrix.m33 = 1.0f;

            return matrix;
        }

        /// <summary>
        /// Rotation by deg degrees about an arbitrary axis in axis-angle form: each diagonal term
        /// is K·a² + cos and each off-diagonal term is K·ab ± c·sin, with K = 1 − cos. The axis is
        /// a by-value copy, so normalising it here leaves the caller's vector untouched. A zero
        /// axis stays zero and gives a diagonal that scales the vector by cos.
        /// </summary>
        private Matrix4x4 Rotation(Vector3 axis, float deg)
        {
            var matrix = new Matrix4x4();
            float cos, sin;
            {
                float rad = deg * Mathf.Deg2Rad;
                cos = Mathf.Cos(rad);
                sin = Mathf.Sin(rad);
            }
            float K = 1.0f - cos;
            axis.Normalize();

            float t1 = axis.x * axis.x;
            float t2 = axis.y * axis.y;
            float t3 = axis.z * axis.z;
            float xy = axis.x * axis.y;
            float yz = axis.y * axis.z;
            float zx = axis.z * axis.x;
            float ps1 = axis.x * sin;
            float ps2 = axis.y * sin;
            float ps3 = axis.z * sin;
            float kt1 = K * xy;
            float kt2 = K * zx;
            float kt3 = K * yz;

            matrix.m00 = (K * t1) + cos;
            matrix.m01 = (kt1 + ps3);
            matrix.m02 = (kt2 - ps2);
            matrix.m03 = 0.0f;

            matrix.m10 = (kt1 - ps3);
            matrix.m11 = (K * t2) + cos;
            matrix.m12 = (kt3 + ps1);
            matrix.m13 = 0.0f;

            matrix.m20 = (kt2 + ps2);
            matrix.m21 = (kt3 - ps1);
            matrix.m22 = (K * t3) + cos;
            matrix.m23 = 0.0f;
            
            matrix.m30 = 0.0f;
            matrix.m31 = 0.0f;
            matrix.m32 = 0.0f;
            matrix.m33 = 1.0f;
            return matrix;
        }

        /// <summary>
        /// The base aim is (-1, 0, 0). It flips to (1, 0, 0) exactly when LeftOrigin and FlipSideUp
        /// differ: a left origin without flip, or a right origin with flip.
        /// </summary>
        private Vector3 GetAimVector()
        {
            var settingManager = Setting.Manager.Instance;
            var configuration = settingManager.GetConfiguration();
            var defaultAimVector = new Vector3(-1.0f, 0.0f, 0.0f);

            if(configuration.Equipment.LeftOrigin)
            {
                if(!configuration.Equipment.FlipSideUp)
                {
                    defaultAimVector.x *= -1.0f;
                }
            }
            else
            {
                if(configuration.Equipment.FlipSideUp)
                {
                    defaultAimVector.x *= -1.0f;
                }
            }

            return defaultAimVector;
        }

        /// <summary>
        /// Multiplies v as a row vector by mat, dotting v with each column, which amounts to
        /// applying the transpose. Only the upper 3×3 part is read.
        /// </summary>
        private Vector3 Rotate(Matrix4x4 mat, Vector3 v)
        {
            var rot = new Vector3();
            rot.x = DOT3(mat.m00, v.x, mat.m10, v.y, mat.m20, v.z);
            rot.y = DOT3(mat.m01, v.x, mat.m11, v.y, mat.m21, v.z);
            rot.z = DOT3(mat.m02, v.x, mat.m12, v.y, mat.m22, v.z);
            return rot;
        }

        /// <summary>
        /// The cross product v1 × v2, with each component built from one two-term difference in
        /// rCrossOp.
        /// </summary>
        private Vector3 Cross(Vector3 v1, Vector3 v2)
        {
            var cross = new Vector3();
            cross.x = rCrossOp(v1.y, v2.z, v1.z, v2.y);
            cross.y = rCrossOp(v1.z, v2.x, v1.x, v2.z);
            cross.z = rCrossOp(v1.x, v2.y, v1.y, v2.x);
            return cross;
        }
        private float DOT3(float a0, float b0, float a1, float b1, float a2, float b2)
        {
            return a0 * b0 + a1 * b1 + a2 * b2;
        }
        private float rCrossOp(float a1, float b1, float a2, float b2)
        {
            return a1 * b1 - a2 * b2;
        }

        /// <summary>
        /// Converts revolutions per minute to radians per second: 3000 × 2π / 60 ≈ 314.16.
        /// </summary>
        private float RPM_2_RADS(float X)
        {
            return RPS_2_RADS(X) / 60.0f;
        }
        
        private float RPS_2_RADS(float X)
        {
            return X * 2.0f * Mathf.PI;
        }
#endregion
    }
}
