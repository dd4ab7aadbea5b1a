/*
 * Flies one shot for a ball. The coroutine's first pass turns the shared shot measurements into
 * launch velocity and spin. Every later pass, after each physics step, sends the rigid body's
 * current state to the Physics component's native calculation and applies the force, torque and
 * state it returns. Collision callbacks supply the contact flag, the ground normal and the switch
 * from carry to roll. FixedUpdate uses that switch to report positions to the trajectory Manager
 * and then fires its completion callbacks. The loop ends once the returned force is negligible,
 * and then the body is frozen.
 */
using Singleton;
using UnityEngine;

using Form.Windows.DLL.CBindings;

namespace Trajectory
{
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// Fetched in Start before the coroutine is launched; the coroutine reads and writes
        /// velocity and spin through it on every pass.
        /// </summary>
        private Rigidbody _ball_rigid_body = null;

        /// <summary>
        /// True from spawn until the first contact with the ground collider. Once cleared it is
        /// never set back, so FixedUpdate switches for good from reporting carry positions to
        /// reporting total positions.
        /// </summary>
        bool _is_carry = true;

        /// <summary>
        /// This is Trajectory.Physics, the wrapper in this namespace, not UnityEngine.Physics: the
        /// namespace's own type takes precedence over the using directive. It must be on the same
        /// GameObject, since Start fetches it with GetComponent.
        /// </summary>
        Physics _physics = null;

        /// <summary>
        /// Zero until the ball touches the ground collider, then the latest contact normal from it;
        /// sent to the native calculation every step.
        /// </summary>
        Vector3 GroundNormal;

        /// <summary>
        /// Set by any staying collision and cleared by any collision exit; sent to the native
        /// calculation as the contact flag.
        /// </summary>
        bool Contact = false;

        /// <summary>
        /// Taken from the native result when it is flagged valid and sent back unchanged in the
        /// next step's parameters, so it carries native state from step to step. It is zero until
        /// first returned.
        /// </summary>
        int ContactFilter;

        /// <summary>
        /// Start overwrites this with a value derived from the mesh bounds, so any inspector value
        /// is replaced.
        /// </summary>
        [Header("Constant Parameters")]

        public float BallRadius;

        Gradient Gradient;

        GradientColorKey[] ColorKey;

        GradientAlphaKey[] AlphaKey;

        TrailRenderer TrailRenderer;

        /// <summary>
        /// Set only after the coroutine's loop has ended and the body has been frozen.
        /// </summary>
        bool _is_stop = false;

        void Start()
        {
            var title = this.name + ".Ball.Start()";
            var info = "";
            var transferManager = Transfer.Manager.Instance;

            // Every reference fetched here is used by the coroutine started at the end of Start.
            // Its first pass runs inside StartCoroutine, before Start returns, so these must all
            // be set first.
            this._ball_rigid_body = this.GetComponent<Rigidbody>();
            info = "transform.localPosition:" + $"{this.transform.localPosition.x}" + $",{this.transform.localPosition.y}" + $",{this.transform.localPosition.z}";
            this._ball_rigid_body.transform.localPosition = this.transform.localPosition;
            transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);

            // Half the mean of the three bound extents: a sphere with 0.04 on each side gives
            // (0.04 + 0.04 + 0.04) / 6 = 0.02. Renderer bounds are in world space, so the radius
            // includes the object's scale.
            this.BallRadius = 
            (
                this.GetComponent<MeshRenderer>().bounds.size.x + 
                this.GetComponent<MeshRenderer>().bounds.size.y +
                this.GetComponent<MeshRenderer>().bounds.size.z
            ) / 6;

            this._physics = GetComponent<Physics>();

            // Must be fetched before StartCoroutine, because SetGradientValue writes to it on the
            // coroutine's first pass.
            this.TrailRenderer = this.gameObject.GetComponent<TrailRenderer>();
            
            this.GroundNormal = new Vector3(0, 0, 0);

            info = "StartCoroutine():" + "ApplyForceToBall()";
            StartCoroutine(ApplyForceToBall());
            transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);
        }
        /// <summary>
        /// Runs once per physics step. Before the first ground contact the position is stored as
        /// both carry and total; afterwards only total is updated. The Manager's Run therefore
        /// measures the roll from the touch-down point.
        /// </summary>
        void FixedUpdate()
        {
            var trajectoryManager = Manager.Instance;

            if(this._is_carry)
            {
                trajectoryManager.CarryPosition(this.transform.localPosition);
            }
            else
            {
                trajectoryManager.TotalPosition(this.transform.localPosition);
            }

            // The completion callbacks fire on every physics step, not only when the ball stops,
            // and they keep firing after the body is frozen.
            trajectoryManager.CallComplete();
        }
        /// <summary>
        /// Unity calls this on each physics step while a collider keeps touching. Only contacts
        /// whose other collider has exactly the name in the literal below count as ground.
        /// </summary>
        void OnCollisionStay(Collision collision)
        {
            this.Contact = true;

            foreach (var cp in collision.contacts)
            {
                if (cp.otherCollider.name == "背景")
                {
                    // With several ground contact points in one call, the last one in the array
                    // wins.
                    this.GroundNormal = cp.normal;
                    if (this._is_carry)
                    {
                        this._is_carry = false;
                    }
                }
            }
        }

        void OnCollisionExit(Collision collision)
        {
            // Any collider leaving clears the flag, even if another is still touching;
            // OnCollisionStay sets it again on the next step in that case.
            this.Contact = false;
        }


        /// <summary>
        /// Drives the flight one physics step at a time. The shot data is fetched from the Manager
        /// on every pass but used only on the first, where the native calculation is initialised.
        /// Later passes feed the body's current velocity and spin to the native side. The yield
        /// sits outside the try because C# does not allow yield return inside a try block that has
        /// a catch.
        /// </summary>
        private System.Collections.IEnumerator ApplyForceToBall()
        {
            var title = "Trajectory.Ball.ApplyForceToBall()";
            var info = "";
            var transferManager = Transfer.Manager.Instance;
            var trajectoryManager = Manager.Instance;

            // Selects the one-time launch branch. It is cleared only at the end of that branch, so
            // if the launch throws, the loop is left and the ball is frozen without launching.
            var firstFrame = true;

            // Kept across passes because the loop condition tests the force from the most recent
            // Calculate.
            var result = new CResult();

            this.SetGradientValue();

            do
            {
                try
                {
                    var cStartParamData = new CStartParam();
                    var cParameterData = new CParameter();
                    var shotData = trajectoryManager.ShotData();

                    if (firstFrame) 
                    {
                        info = "SetStartParamData()";
                        // A measurement missing from the shot leaves the matching field as the
                        // fresh CStartParam holds it.
                        SetStartParamData(shotData, ref cStartParamData);
                        info += "," + $"HAng:{cStartParamData.HAng}";
                        info += "," + $"VAng:{cStartParamData.VAng}";
                        info += "," + $"BallSpeed:{cStartParamData.BallSpeed}";
                        info += "," + $"BackSpin:{cStartParamData.BackSpin}";
                        info += "," + $"SideSpin:{cStartParamData.SideSpin}";
                        transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);

                        info = "Physics.CalculateVelocities()";
                        // Index 0 is the launch velocity and index 1 the angular velocity. Scale
                        // 1.0 keeps the speed as measured: with both angles zero, a speed of 50
                        // gives a velocity of length 50 along the configured aim axis.
                        Vector3[] velocityAndAngularVel = _physics.CalculateVelocities(
                            HAng          :  cStartParamData.HAng         ,
                            VAng          :  cStartParamData.VAng         ,
                            BallSpeedMPS  :  cStartParamData.BallSpeed    ,
                            BackSpin      :  cStartParamData.BackSpin     ,
                            SideSpin      :  cStartParamData.SideSpin     ,
                            scale         :  1.0f                        );
                        info += "," + $"VelocityAndAngularVel[0]:{velocityAndAngularVel[0].x}";
                        info += "," + $"{velocityAndAngularVel[0].y}";
                        info += "," + $"{velocityAndAngularVel[0].z}";
                        info += "," + $"VelocityAndAngularVel[1]:{velocityAndAngularVel[1].x}";
                        info += "," + $"{velocityAndAngularVel[1].y}";
                        info += "," + $"{velocityAndAngularVel[1].z}";

                        transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);

                        info = "SetParameterData()";
                        SetParameterData(velocityAndAngularVel, ref cParameterData);
                        info += "," + $"Velocity:{cParameterData.Velocity.x}";
                        info += "," + $"{cParameterData.Velocity.y}";
                        info += "," + $"{cParameterData.Velocity.z}";
                        info += "," + $"AngularVelocity:{cParameterData.AngularVelocity.x}";
                        info += "," + $"{cParameterData.AngularVelocity.y}";
                        info += "," + $"{cParameterData.AngularVelocity.z}";
                        transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);

                        // Unity clamps a rigid body's angular velocity to a finite default
                        // maximum, far below a 3000 rpm backspin (about 314 rad/s). Without this
                        // line the spin would be cut.
                        this._ball_rigid_body.maxAngularVelocity = Mathf.Infinity;
                        this._ball_rigid_body.velocity = cParameterData.Velocity;
                        this._ball_rigid_body.angularVelocity = cParameterData.AngularVelocity;

                        info = "Velocity:" + $"{cParameterData.Velocity.x}";
                        info += "," + $"{cParameterData.Velocity.y}";
                        info += "," + $"{cParameterData.Velocity.z}";
                        info += ",AngularVelocity:" + $"{cParameterData.AngularVelocity.x}";
                        info += "," + $"{cParameterData.AngularVelocity.y}";
                        info += "," + $"{cParameterData.AngularVelocity.z}";

                        info = "Physics.InitCalculation()";
                        // The native start parameters are loaded once, before the first Calculate
                        // of this flight.
                        _physics.InitCalculation(cStartParamData);

                        info = "Physics.Calculate()";
                        // This result is applied below like any later step's, so a valid velocity
                        // returned here replaces the launch velocity just assigned.
                        result = this._physics.Calculate(cParameterData);
                        info += ",Velocity:" + $"{result.Velocity.Valid}";
                        info += "," + $"{result.Velocity.Value.x}";
                        info += "," + $"{result.Velocity.Value.y}";
                        info += "," + $"{result.Velocity.Value.z}";
                        info += ",AngularVelocity:" + $"{result.AngularVelocity.Valid}";
                        info += "," + $"{result.AngularVelocity.Value.x}";
                        info += "," + $"{result.AngularVelocity.Value.y}";
                        info += "," + $"{result.AngularVelocity.Value.z}";
                        info += ",Force:" + $"{result.Force.Valid}";
                        info += "," + $"{result.Force.Value.x}";
                        info += "," + $"{result.Force.Value.y}";
                        info += "," + $"{result.Force.Value.z}";
                        transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);

                        firstFrame = false;
                    } 
                    else 
                    {
                        // From the second pass on, the input is whatever Unity's integration left
                        // in the body after the previous pass's changes.
                        Vector3[] velocityAndAngularVel = new Vector3[]
                        {
                            this._ball_rigid_body.velocity,
                            this._ball_rigid_body.angularVelocity
                        };

                        info = "VelocityAngular[0]:";
                        info += $"{velocityAndAngularVel[0].x}";
                        info += "," + $"{velocityAndAngularVel[0].y}";
                        info += "," + $"{velocityAndAngularVel[0].z}";
                        transferManager.Output(Transfer.Logging.Level.Debug, title + "," + info);
                        info = "VelocityAngular[1]:";
                        info += $"{velocityAndAngularVel[1].x}";
                        info += "," + $"{velocityAndAngularVel[1].y}";
                        info += "," + $"{velocityAndAngularVel[1].z}";
                        transferManager.Output(Transfer.Logging.Level.Debug, title + "," + info);

                        info = "SetParameterData()";
                        SetParameterData(velocityAndAngularVel, ref cParameterData);
                        info = "Velocity:" + $"{cParameterData.Velocity.x}";
                        info += "," + $"{cParameterData.Velocity.y}";
                        info += "," + $"{cParameterData.Velocity.z}";
                        info += ",AngularVelocity:" + $"{cParameterData.AngularVelocity.x}";
                        info += "," + $"{cParameterData.AngularVelocity.y}";
                        info += "," + $"{cParameterData.AngularVelocity.z}";
                        transferManager.Output(Transfer.Logging.Level.Debug, title + "," + info);

                        info = "Physics.Calculate()";
                        result = this._physics.Calculate(cParameterData);
                        info += ",Velocity:" + $"{result.Velocity.Valid}";
                        info += "," + $"{result.Velocity.Value.x}";
                        info += "," + $"{result.Velocity.Value.y}";
                        info += "," + $"{result.Velocity.Value.z}";
                        info += ",Torque:" + $"{result.Torque.Valid}";
                        info += "," + $"{result.Torque.Value.x}";
                        info += "," + $"{result.Torque.Value.y}";
                        info += "," + $"{result.Torque.Value.z}";
                        info += ",Force:" + $"{result.Force.Valid}";
                        info += "," + $"{result.Force.Value.x}";
                        info += "," + $"{result.Force.Value.y}";
                        info += "," + $"{result.Force.Value.z}";
                        transferManager.Output(Transfer.Logging.Level.Debug, title + "," + info);
                    }

                    // Each part is applied only when the native side flags it valid. Force goes
                    // through AddForce in its default mode, so Unity scales it by mass and step
                    // time. Torque is added straight to the angular velocity. A valid velocity or
                    // angular velocity then overwrites the body's value, so a valid angular
                    // velocity replaces the torque change made just before it.
                    if(result.Force.Valid)
                    {
                        this._ball_rigid_body.AddForce(result.Force.Value);
                    }
                    if(result.Torque.Valid)
                    {
                        this._ball_rigid_body.angularVelocity += result.Torque.Value;
                    }
                    if(result.Velocity.Valid)
                    {
                        this._ball_rigid_body.velocity = result.Velocity.Value;
                    }
                    if(result.AngularVelocity.Valid)
                    {
                        this._ball_rigid_body.angularVelocity = result.AngularVelocity.Value;
                    }
                    // Stored so that SetParameterData sends it back on the next pass.
                    if(result.ContactFilter.Valid)
                    {
                        this.ContactFilter = result.ContactFilter.Value;
                    }
                }
                catch(System.Exception exception)
                {
                    // info still holds the label of the last step begun, so the logged line shows
                    // where the failure happened.
                    info += "," + exception.Message;
                    transferManager.Output(Transfer.Logging.Level.Error, title + "," + info);
                    // Leaves the loop and falls through to the freezing code, so one failing step
                    // ends the flight.
                    break;
                }
                // Resumes after Unity's next physics step, so each pass covers one fixed time
                // step, the same step size that is sent to the native calculation.
                yield return new WaitForFixedUpdate();

                // The loop goes on while the last returned force is longer than 1e-10. The force's
                // value is tested whether or not it was flagged valid.
                info = "Force.Value.magnitude:" + $"{result.Force.Value.magnitude}";
                transferManager.Output(Transfer.Logging.Level.Debug, title + "," + info);
            }
            while (result.Force.Value.magnitude > Mathf.Pow(10, -10));

            // The motion is zeroed and then the body is made kinematic, so gravity and collisions
            // no longer move it; FixedUpdate keeps reporting this final position.
            this._ball_rigid_body.velocity = Vector3.zero;
            this._ball_rigid_body.angularVelocity = Vector3.zero;
            this._ball_rigid_body.isKinematic = true;
            info = "IsStop:true";
            this._is_stop = true;
            transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);
        }

        /// <summary>
        /// Both keys are blue and fully opaque, so the trail is one solid blue along its length.
        /// </summary>
        private void SetGradientValue()
        {
            this.Gradient = new Gradient();
            this.ColorKey = new GradientColorKey[2];
            this.ColorKey[0].color = Color.blue;
            this.ColorKey[0].time = 0.0f;
            this.ColorKey[1].color = Color.blue;
            this.ColorKey[1].time = 100.0f;
            this.AlphaKey = new GradientAlphaKey[2];
            this.AlphaKey[0].alpha = 1.0f;
            this.AlphaKey[0].time = 0.0f;
            this.AlphaKey[1].alpha = 1.0f;
            this.AlphaKey[1].time = 100.0f;
            this.Gradient.SetKeys(this.ColorKey, this.AlphaKey);
            
            this.TrailRenderer.colorGradient = this.Gradient;
        }
        /// <summary>
        /// Maps the shot measurements to launch parameters: LaunchAngle becomes VAng and SideAngle
        /// becomes HAng. Each value is copied only if its key is present. ClubSpeed and TotalRpm
        /// are not written here.
        /// </summary>
        private void SetStartParamData(ShotData shot_data, ref CStartParam cStartParamData)
        {
            if(shot_data.Measurements.ContainsKey((int)Result.Measurement.EnumCategory.BallSpeed))
            {
                cStartParamData.BallSpeed = shot_data.Measurements[(int)Result.Measurement.EnumCategory.BallSpeed].Numeric;
            }
            if(shot_data.Measurements.ContainsKey((int)Result.Measurement.EnumCategory.LaunchAngle))
            {
                cStartParamData.VAng = shot_data.Measurements[(int)Result.Measurement.EnumCategory.LaunchAngle].Numeric;
            }
            if(shot_data.Measurements.ContainsKey((int)Result.Measurement.EnumCategory.SideAngle))
            {
                cStartParamData.HAng = shot_data.Measurements[(int)Result.Measurement.EnumCategory.SideAngle].Numeric;
            }
            if(shot_data.Measurements.ContainsKey((int)Result.Measurement.EnumCategory.BackSpin))
            {
                cStartParamData.BackSpin = shot_data.Measurements[(int)Result.Measurement.EnumCategory.BackSpin].Numeric;
            }
            if(shot_data.Measurements.ContainsKey((int)Result.Measurement.EnumCategory.SideSpin))
            {
                cStartParamData.SideSpin = shot_data.Measurements[(int)Result.Measurement.EnumCategory.SideSpin].Numeric;
            }
            // Every shot gets a zero spin axis and has spin simulation switched on.
            cStartParamData.nAxisX = 0;
            cStartParamData.nAxisY = 0;
            cStartParamData.nAxisZ = 0;
            cStartParamData.SimulateSpin = true;
        }
        /// <summary>
        /// Builds one step's inputs from the body's current state and fixed constants. It is used
        /// for the launch step and every later step, always with velocity at index 0 and angular
        /// velocity at index 1.
        /// </summary>
        private void SetParameterData(Vector3[] velAndAngularVel, ref CParameter cParameterData)
        {
            cParameterData.InWater = false;
            // Contact, ContactFilter and GroundNormal are whatever the collision callbacks and the
            // previous Calculate left.
            cParameterData.Contact = Contact;
            cParameterData.ContactFilter = ContactFilter;
            cParameterData.Radius = BallRadius;
            cParameterData.Mass = this.transform.GetComponent<Rigidbody>().mass;
            // The ground coefficients are the same constants for every step and every shot.
            cParameterData.GroundCoeffContactVelreduce = 7.0f;
            cParameterData.GroundCoeffRollResistance = 3.0f;
            // One fixed physics step, for example 0.02 s at Unity's default fixed rate.
            cParameterData.StepSize = Time.fixedDeltaTime;
            // This is the world position, while FixedUpdate reports local positions to the
            // Manager.
            cParameterData.BallPos1 = this.transform.position;
            cParameterData.Wind = new Vector3(0, 0, 0);
            cParameterData.GroundNormal = this.GroundNormal;
            cParameterData.Velocity = velAndAngularVel[0];
            cParameterData.AngularVelocity = velAndAngularVel[1];
        }
    }
}
