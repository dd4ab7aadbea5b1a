/*
 * Shot holds one shot's club details, ball vector, frames, measurements, labels, trajectory and
 * display flags. The constructor sets the fields to null and then calls Default, which replaces
 * each null with an empty string, collection or object. Clone and op_Assign, through Update, copy
 * another Shot. Ball and Trajectory are cloned, while Frames, Measurements and Labels become new
 * containers holding the same entries. Disposing a Shot changes no state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Projection.WrapperIndirection.Club;
using Projection.WrapperIndirection.Measurement;

namespace Projection.WrapperIndirection.Result
{
	public class Shot : IDisposable
	{
		public Club.EnumCategory ClubCategory { get; set; }

		public string ClubIndexName { get; set; }

		public int ClubShotNo { get; set; }

		public string ClubColor { get; set; }

		public Vector Ball { get; set; }

		public List<Frame> Frames { get; set; }

		public Dictionary<Measurement.EnumCategory, float> Measurements { get; set; }

		public Dictionary<Label.EnumCategory, Label> Labels { get; set; }

		public Trajectory Trajectory { get; set; }

		public bool ShowClubPath { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

		public bool ShowFace { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

		public bool ShowLogo { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

		public int ImpactFrame { get; set; }

		public bool RightStance { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

		/// <summary>
		/// After the Default call, Ball, Frames, Measurements, Labels and Trajectory are non-null
		/// and RightStance is true, while ClubShotNo and ImpactFrame start at -1.
		/// </summary>
		public Shot()
		{
			this.ClubCategory = Club.EnumCategory.Driver;
			this.ClubIndexName = null;
			this.ClubShotNo = -1;
			this.ClubColor = null;
			this.Ball = null;
			this.Frames = null;
			this.Measurements = null;
			this.Labels = null;
			this.Trajectory = null;
			this.ShowClubPath = true;
			this.ShowFace = true;
			this.ShowLogo = false;
			this.ImpactFrame = -1;
			this.Default();
		}

		/// <summary>
		/// Overwrites this Shot from origin through Update and returns this, so origin must meet
		/// Update's non-null requirements.
		/// </summary>
		public Shot op_Assign(Shot origin)
		{
			this.Update(origin);
			return this;
		}

		/// <summary>
		/// Fills only members that are null or empty and keeps existing ones, but RightStance is
		/// reset to true every time, so calling Default after a copy overwrites the copied stance.
		/// </summary>
		public void Default()
		{
			if (string.IsNullOrEmpty(this.ClubIndexName))
			{
				this.ClubIndexName = "";
			}
			if (string.IsNullOrEmpty(this.ClubColor))
			{
				this.ClubColor = "";
			}
			if (this.Ball == null)
			{
				this.Ball = new Vector();
			}
			if (this.Frames == null)
			{
				this.Frames = new List<Frame>();
			}
			if (this.Measurements == null)
			{
				this.Measurements = new Dictionary<Measurement.EnumCategory, float>();
			}
			if (this.Labels == null)
			{
				this.Labels = new Dictionary<Label.EnumCategory, Label>();
			}
			if (this.Trajectory == null)
			{
				this.Trajectory = new Trajectory();
			}
			this.RightStance = true;
		}

		/// <summary>
		/// The initializer runs after the constructor's Default, so every copied value replaces a
		/// default. It throws if Ball, Frames, Measurements, Labels or Trajectory has been set to
		/// null through a setter.
		/// </summary>
		public Shot Clone()
		{
			return new Shot
			{
				ClubCategory = this.ClubCategory,
				ClubIndexName = this.ClubIndexName,
				ClubShotNo = this.ClubShotNo,
				ClubColor = this.ClubColor,
				Ball = this.Ball.Clone(),
				Frames = new List<Frame>(this.Frames),
				Measurements = new Dictionary<Measurement.EnumCategory, float>(this.Measurements),
				Labels = new Dictionary<Label.EnumCategory, Label>(this.Labels),
				Trajectory = this.Trajectory.Clone(),
				ShowClubPath = this.ShowClubPath,
				ShowFace = this.ShowFace,
				ShowLogo = this.ShowLogo,
				ImpactFrame = this.ImpactFrame,
				RightStance = this.RightStance
			};
		}

		/// <summary>
		/// Needs origin and its Ball, Frames, Measurements, Labels and Trajectory non-null. The
		/// dictionaries are copied before the clears, so origin may be this.
		/// </summary>
		private void Update(Shot origin)
		{
			this.ClubCategory = origin.ClubCategory;
			this.ClubIndexName = origin.ClubIndexName;
			this.ClubShotNo = origin.ClubShotNo;
			this.ClubColor = origin.ClubColor;
			this.Ball = origin.Ball.Clone();
			this.Frames = new List<Frame>(origin.Frames);
			var measurements = new Dictionary<Measurement.EnumCategory, float>(origin.Measurements);
			var labels = new Dictionary<Label.EnumCategory, Label>(origin.Labels);
			// Clear empties the old dictionary object itself, so any other holder of that
			// reference, such as a shallow copy's source, sees it empty.
			this.Measurements.Clear();
			this.Measurements = measurements;
			this.Labels.Clear();
			this.Labels = labels;
			this.Trajectory = origin.Trajectory.Clone();
			this.ShowClubPath = origin.ShowClubPath;
			this.ShowFace = origin.ShowFace;
			this.ShowLogo = origin.ShowLogo;
			this.ImpactFrame = origin.ImpactFrame;
			this.RightStance = origin.RightStance;
		}

		/// <summary>
		/// The body is empty, so Dispose only suppresses finalization.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
