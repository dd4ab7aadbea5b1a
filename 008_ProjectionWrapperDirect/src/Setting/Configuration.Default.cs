/*
 * Replaces each null member with a new empty object, or with an empty string for displayName.
 * Members that are already set are left as they are, so the method keeps the loaded values and a
 * second call changes nothing.
 */
using Projection.WrapperDirect.Parameter;

namespace Projection.WrapperDirect.Setting
{
    public partial class Configuration
    {
        /// <summary>
        /// Creates every member still null, so Clone and Update find all ten.
        /// </summary>
        public void Default()
        {
            if (this.calibration == null) this.calibration = new Calibration();
            if (this.equipment == null) this.equipment = new Equipment();
            // displayName is the only string member, so it gets "" rather than an object.
            if (this.displayName == null) this.displayName = "";
            if (this.displayCenter == null) this.displayCenter = new Point();
            if (this.display == null) this.display = new Display();
            if (this.mainCamera == null) this.mainCamera = new Camera();
            if (this.trajectoryCamera == null) this.trajectoryCamera = new Camera();
            if (this.measurementCamera == null) this.measurementCamera = new Camera();
            if (this.arrangement == null) this.arrangement = new Arrangement();
            // This is a second Calibration, kept separate from calibration, for the
            // device-to-floor corner pairs.
            if (this.calibrationDeviceAndPhysical == null) this.calibrationDeviceAndPhysical = new Calibration();
        }
    }
}
