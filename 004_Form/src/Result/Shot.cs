/*
 * Serializable record of one club shot: club identity, impact frame, per-frame data, peak club
 * speed, keyed measurements, labels and a trajectory, plus flags for what to draw. Clone builds a
 * copy whose lists and vectors are separate containers, so adding to or replacing entries on the
 * copy leaves the source alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Coordinate;
using Utility;

namespace Result
{
    [DataContract]
    public class Shot
    {
        [DataMember(Name = "ClubCategory", Order = 1)]
        public int ClubCategory { get; set; }
        [DataMember(Name = "ClubIndexName", Order = 2)]
        public string ClubIndexName { get; set; }
        [DataMember(Name = "ClubShotNo", Order = 3)]
        public int ClubShotNo { get; set; }
        [DataMember(Name = "ClubColor", Order = 4)]
        public string ClubColor { get; set; }

        /// <summary>
        /// ImpactFrame and all six flags are not set in the constructor, so they start at 0 and
        /// false.
        /// </summary>
        [DataMember(Name = "ImpactFrame", Order = 11)]
        public ulong ImpactFrame { get; set; }
        [DataMember(Name = "Frames", Order = 21)]
        public List<Frame> Frames { get; set; }
        [DataMember(Name = "ClubSpeedMax", Order = 22)]
        public Vector ClubSpeedMax { get; set; }
        /// <summary>
        /// Lists of pairs allow repeated keys and keep their order, which a dictionary would not.
        /// </summary>
        [DataMember(Name = "Measurements", Order = 23)]
        public List<KeyValuePair<int, Measurement> > Measurements { get; set; }
        [DataMember(Name = "Labels", Order = 24)]
        public List<KeyValuePair<EnumLabel, int> > Labels { get; set; }
        [DataMember(Name = "Trajectory", Order = 25)]
        public Trajectory Trajectory { get; set; }

        [DataMember(Name = "ShowClubPath", Order = 31)]
        public bool ShowClubPath { get; set; }
        [DataMember(Name = "ShowFace", Order = 32)]
        public bool ShowFace { get; set; }
        [DataMember(Name = "ShowShaft", Order = 33)]
        public bool ShowShaft { get; set; }
        [DataMember(Name = "ShowLogo", Order = 34)]
        public bool ShowLogo { get; set; }

        [DataMember(Name = "ValidAnimation", Order = 41)]
        public bool ValidAnimation { get; set; }
        [DataMember(Name = "NiceShot", Order = 42)]
        public bool NiceShot { get; set; }

        /// <summary>
        /// Two ranges: Invalid is 0, with TrajectoryLeft 1 and TrajectoryRight 2, while Left starts
        /// a second run at 101, giving Center 102 and Right 103.
        /// </summary>
        public enum EnumLabel
        {
            Invalid = 0,
            TrajectoryLeft,
            TrajectoryRight,
            Left = 101,
            Center,
            Right,
        }
        public Shot()
        {
            ClubCategory = 0;
            ClubIndexName = "";
            ClubShotNo = 0;
            ClubColor = "";

            Frames = new List<Frame>();
            ClubSpeedMax = new Coordinate.Vector();
            Measurements = new List<KeyValuePair<int, Measurement> >();
            Labels = new List<KeyValuePair<EnumLabel, int> >();
            Trajectory = new Trajectory();
        }
        public Shot Clone()
        {
            // Scalars and strings are copied through the initializer; the fresh lists and objects
            // from the constructor are replaced below.
            Shot result = new Shot() {
                ClubCategory = this.ClubCategory,
                ClubIndexName = this.ClubIndexName,
                ClubShotNo = this.ClubShotNo,
                ClubColor = this.ClubColor,
                ImpactFrame = this.ImpactFrame,
                ShowClubPath = this.ShowClubPath,
                ShowFace = this.ShowFace,
                ShowShaft = this.ShowShaft,
                ShowLogo = this.ShowLogo,
                ValidAnimation = this.ValidAnimation,
                NiceShot = this.NiceShot,
            };

            // A null or empty list on the source is swapped for a new empty one, so the copy
            // always gets a non-null list; the new list holds the same Frame references.
            if ((Frames == null) || (Frames.Count <= 0)) {
                Frames = new List<Frame>();
            }
            result.Frames = new List<Frame>(Frames);

            if (ClubSpeedMax == null) {
                ClubSpeedMax = new Vector();
            }
            result.ClubSpeedMax = ClubSpeedMax.Clone();

            // Pairs are copied into a new list, but any reference held as the value, such as a
            // Measurement object, is still shared.
            if ((Measurements == null) || (Measurements.Count <= 0)) {
                Measurements = new List<KeyValuePair<int, Measurement> >();
            }
            result.Measurements = new List<KeyValuePair<int, Measurement> >(Measurements);

            if ((Labels == null) || (Labels.Count <= 0)) {
                Labels = new List<KeyValuePair<EnumLabel, int> >();
            }
            result.Labels = new List<KeyValuePair<EnumLabel, int> >(Labels);

            if (Trajectory == null) {
                Trajectory = new Trajectory();
            }
            // Trajectory is copied through its own Clone, like ClubSpeedMax above, after a null
            // one is replaced on the source.
            result.Trajectory = Trajectory.Clone();

            return result;
        }
    }
}
