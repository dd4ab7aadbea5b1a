/*
 * Holds the file name, the stored configuration and its lock for Setting.Manager, and defines
 * Configuration, the serialized settings: a log target address, port and level plus equipment,
 * display, three camera and arrangement parameters. Construction and deserialization both end in
 * Default, which fills each missing value, so the six parameter objects are non-null unless a
 * caller later sets one to null, and Clone relies on that.
 */
using System;
using System.Runtime.Serialization;

namespace Setting
{
    public partial class Manager
    {
        private const string FileName = "configuration.json";

        private Configuration _configuration { get; set; }
        /// <summary>
        /// Every read or write of _configuration in Manager takes this lock.
        /// </summary>
        private readonly object _async_configuration = new object();

        [Serializable]
        [DataContract]
        public class Configuration
        {
            [DataMember(Name = "TransferAddress", Order = 1)]
            public string TransferAddress { get; set; }

            [DataMember(Name = "TransferPort", Order = 2)]
            public int TransferPort { get; set; }

            [DataMember(Name = "TransferLevel", Order = 3)]
            public Transfer.Logging.Level TransferLevel { get; set; }

            [DataMember(Name = "Equipment", Order = 11)]
            public Parameter.Equipment Equipment { get; set; }

            [DataMember(Name = "Display", Order = 12)]
            public Parameter.Display Display { get; set; }

            [DataMember(Name = "MainCamera", Order = 13)]
            public Parameter.Camera MainCamera { get; set; }

            [DataMember(Name = "TrajectoryCamera", Order = 14)]
            public Parameter.Camera TrajectoryCamera { get; set; }

            [DataMember(Name = "MeasurementCamera", Order = 15)]
            public Parameter.Camera MeasurementCamera { get; set; }

            [DataMember(Name = "Arrangement", Order = 16)]
            public Parameter.Arrangement Arrangement { get; set; }

            public Configuration()
            {
                // These nulls are placeholders; Default below replaces each with a concrete value.
                TransferAddress = null;
                TransferPort = 55031;
                TransferLevel = Transfer.Logging.Level.Information;

                Equipment = null;
                Display = null;
                MainCamera = null;
                TrajectoryCamera = null;
                MeasurementCamera = null;
                Arrangement = null;

                Default();
            }

            /// <summary>
            /// The data contract serializer does not run the constructor, so members absent from
            /// the JSON arrive as null or 0; this hook repairs them.
            /// </summary>
            [OnDeserialized]
            public void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
            {
                Default();
            }

            public void Default()
            {
                if (string.IsNullOrEmpty(TransferAddress))
                {
                    TransferAddress = "127.0.0.1";
                }

                // A port of 1024 or below, including 0 from a missing member, falls back to 55031
                // and also resets the level: a file with port 0 and level Error loads as port
                // 55031, level Information.
                if (TransferPort <= 1024)
                {
                    TransferPort = 55031;
                    TransferLevel = Transfer.Logging.Level.Information;
                }

                if (Equipment == null)
                    Equipment = new Parameter.Equipment();

                if (Display == null)
                    Display = new Parameter.Display();

                // Each camera gets its defaults only when absent; a camera present in the file
                // keeps all its values.
                if (MainCamera == null)
                {
                    MainCamera = new Parameter.Camera();
                    MainCamera.Position.Y = 3.0f;
                    MainCamera.Rotation.X = 90.0f;
                    MainCamera.FieldOfView = 18.0f;
                }

                if (TrajectoryCamera == null)
                {
                    TrajectoryCamera = new Parameter.Camera();
                    // The trajectory camera sits at Y 1300 against 3 for the other two, with field
                    // of view 17 like the measurement camera and unlike the main camera's 18.
                    TrajectoryCamera.Position.Y = 1300.0f;
                    TrajectoryCamera.Rotation.X = 90.0f;
                    TrajectoryCamera.FieldOfView = 17.0f;
                }

                if (MeasurementCamera == null)
                {
                    MeasurementCamera = new Parameter.Camera();
                    MeasurementCamera.Position.Y = 3.0f;
                    MeasurementCamera.Rotation.X = 90.0f;
                    MeasurementCamera.FieldOfView = 17.0f;
                }

                if (Arrangement == null)
                    Arrangement = new Parameter.Arrangement();
            }

            public Configuration Clone()
            {
                // MemberwiseClone copies the address string, port and level; each parameter object
                // is cloned separately, and a null one throws here.
                Configuration ret = (Configuration)this.MemberwiseClone();

                ret.Equipment = this.Equipment.Clone();
                ret.Display = this.Display.Clone();
                ret.MainCamera = this.MainCamera.Clone();
                ret.TrajectoryCamera = this.TrajectoryCamera.Clone();
                ret.MeasurementCamera = this.MeasurementCamera.Clone();
                ret.Arrangement = this.Arrangement.Clone();

                return ret;
            }
        }
    }
}
