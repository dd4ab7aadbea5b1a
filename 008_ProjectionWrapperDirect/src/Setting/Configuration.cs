/*
 * Groups setup values into one data contract whose ten members are serialized in Order 1 to 10:
 * two Calibrations, an Equipment, a display name and center, a Display, three Cameras and an
 * Arrangement. The constructor sets every field to null and then calls Default. Clone builds a new
 * Configuration, and op_Assign overwrites this one through Update. Both call Clone on each member
 * except DisplayName, whose string reference is copied.
 */
using System;
using System.Runtime.Serialization;
using Projection.WrapperDirect.Parameter;

namespace Projection.WrapperDirect.Setting
{
    [DataContract]
    public partial class Configuration : IDisposable
    {
        /// <summary>
        /// Two separate Calibration fields are held here. Clone and Update copy each with its own
        /// Clone call.
        /// </summary>
        private Calibration calibration;
        private Equipment equipment;
        private string displayName;
        private Point displayCenter;
        private Display display;
        private Camera mainCamera;
        private Camera trajectoryCamera;
        private Camera measurementCamera;
        private Arrangement arrangement;
        private Calibration calibrationDeviceAndPhysical;

        /* Constructor */

        public Configuration()
        {
            this.calibration = null;
            this.equipment = null;
            this.displayName = null;
            this.displayCenter = null;
            this.display = null;
            this.mainCamera = null;
            this.trajectoryCamera = null;
            this.measurementCamera = null;
            this.arrangement = null;
            this.calibrationDeviceAndPhysical = null;
            // Default runs last, after every field has been set to null.
            Default();
        }

        public Configuration op_Assign(Configuration origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        /// <summary>
        /// The Order values follow field declaration order, so the serialized elements appear in
        /// the same sequence as the fields.
        /// </summary>
        [DataMember(Name = "Calibration", Order = 1)]
        public Calibration Calibration
        {
            get { return this.calibration; }
            set { this.calibration = value; }
        }

        [DataMember(Name = "Equipment", Order = 2)]
        public Equipment Equipment
        {
            get { return this.equipment; }
            set { this.equipment = value; }
        }

        [DataMember(Name = "DisplayName", Order = 3)]
        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        [DataMember(Name = "DisplayCenter", Order = 4)]
        public Point DisplayCenter
        {
            get { return this.displayCenter; }
            set { this.displayCenter = value; }
        }

        [DataMember(Name = "Display", Order = 5)]
        public Display Display
        {
            get { return this.display; }
            set { this.display = value; }
        }

        [DataMember(Name = "MainCamera", Order = 6)]
        public Camera MainCamera
        {
            get { return this.mainCamera; }
            set { this.mainCamera = value; }
        }

        [DataMember(Name = "TrajectoryCamera", Order = 7)]
        public Camera TrajectoryCamera
        {
            get { return this.trajectoryCamera; }
            set { this.trajectoryCamera = value; }
        }

        [DataMember(Name = "MeasurementCamera", Order = 8)]
        public Camera MeasurementCamera
        {
            get { return this.measurementCamera; }
            set { this.measurementCamera = value; }
        }

        [DataMember(Name = "Arrangement", Order = 9)]
        public Arrangement Arrangement
        {
            get { return this.arrangement; }
            set { this.arrangement = value; }
        }

        [DataMember(Name = "CalibrationDeviceAndPhysical", Order = 10)]
        public Calibration CalibrationDeviceAndPhysical
        {
            get { return this.calibrationDeviceAndPhysical; }
            set { this.calibrationDeviceAndPhysical = value; }
        }

        /* Methods */

        public Configuration Clone()
        {
            Configuration replica;

            replica = new Configuration();

            // Every member except DisplayName is dereferenced here, so all nine must be non-null
            // or Clone throws NullReferenceException. The serializer does not run the constructor,
            // so a deserialized Configuration that lacks a member keeps that member null.
            replica.calibration = this.calibration.Clone();
            replica.equipment = this.equipment.Clone();
            // Strings are immutable, so sharing the DisplayName reference is enough to keep the
            // copy independent.
            replica.displayName = this.displayName;
            replica.displayCenter = this.displayCenter.Clone();
            replica.display = this.display.Clone();
            replica.mainCamera = this.mainCamera.Clone();
            replica.trajectoryCamera = this.trajectoryCamera.Clone();
            replica.measurementCamera = this.measurementCamera.Clone();
            replica.arrangement = this.arrangement.Clone();
            replica.calibrationDeviceAndPhysical = this.calibrationDeviceAndPhysical.Clone();

            return replica;
        }

        private void Update(Configuration origin)
        {
            // Members are replaced in declaration order. If one of origin's members is null, the
            // exception leaves the earlier members already replaced and the later ones untouched.
            this.calibration = origin.calibration.Clone();
            this.equipment = origin.equipment.Clone();
            this.displayName = origin.displayName;
            this.displayCenter = origin.displayCenter.Clone();
            this.display = origin.display.Clone();
            this.mainCamera = origin.mainCamera.Clone();
            this.trajectoryCamera = origin.trajectoryCamera.Clone();
            this.measurementCamera = origin.measurementCamera.Clone();
            this.arrangement = origin.arrangement.Clone();
            this.calibrationDeviceAndPhysical = origin.calibrationDeviceAndPhysical.Clone();
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        /// <summary>
        /// Forwards to the overridable Dispose(true), then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }
}
