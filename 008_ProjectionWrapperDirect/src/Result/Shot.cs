/*
 * Holds one shot's result data as a data contract: club identity, impact frame, frames, peak club
 * speed, measurements, labels, trajectory and display flags. The constructor sets starting values
 * and then calls Default(), which turns null strings into "" and null collections or objects into
 * new empty ones, so a freshly built Shot has no null members. Clone() and op_Assign (through
 * Update) copy every field, creating new containers and cloned Vector and Trajectory objects,
 * while list and dictionary elements are copied as they are rather than cloned.
 */
using Club = Projection.WrapperDirect.Club;
using Object = System.Object;

using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Projection.WrapperDirect.Result
{
	/// <summary>
	/// DataMember Order values leave gaps (1–4, 11, 21–25, 31–34, 41–42); members are written in
	/// ascending Order, so a new member can take a free number between groups without renumbering
	/// the others.
	/// </summary>
	[DataContract]
		public class Shot : System.IDisposable
	{
		/// <summary>
		/// Keys of the Labels dictionary; the numbering is split into 1–2 and 101–103, so casts
		/// from int must use exactly these values.
		/// </summary>
		public enum EnumLabel
		{	TrajectoryLeft				= 1
		,	TrajectoryRight				= 2

		,	Left						= 101
		,	Center						= 102
		,	Right						= 103
	}

		#region Shot :

		private Club.EnumCategory m_club_category;
		[DataMember(Order = 1, Name = "ClubCategory")]
		public Club.EnumCategory ClubCategory
		{	get
		{   return m_club_category;
		}
		set
		{   m_club_category = value;
		}
		}

		private string m_club_index_name;
		[DataMember(Order = 2, Name = "ClubIndexName")]
		public string ClubIndexName
		{	get
		{   return m_club_index_name;
		}
		set
		{   m_club_index_name = value;
		}
		}


		/// <summary>
		/// Starts at -1 rather than 0 after construction; Default() does not touch it.
		/// </summary>
		private int m_club_shot_no;
		[DataMember(Order = 3, Name = "ClubShotNo")]
		public int ClubShotNo
		{	get
		{   return m_club_shot_no;
		}
		set
		{   m_club_shot_no = value;
		}
		}

		private string m_club_color;
		[DataMember(Order = 4, Name = "ClubColor")]
		public string ClubColor
		{	get
		{   return m_club_color;
		}
		set
		{   m_club_color = value;
		}
		}

		/// <summary>
		/// Also -1 after construction; Clone and Update copy it unchanged, with no check against
		/// the Frames count.
		/// </summary>
		private int m_impact_frame;
		[DataMember(Order = 11, Name = "ImpactFrame")]
		public int ImpactFrame
		{	get
		{   return m_impact_frame;
		}
		set
		{   m_impact_frame = value;
		}
		}

		private System.Collections.Generic.List<Projection.WrapperDirect.Result.Frame> m_frames;
		[DataMember(Order = 21, Name = "Frames")]
		public System.Collections.Generic.List<Projection.WrapperDirect.Result.Frame> Frames
		{	get
		{   return m_frames;
		}
		set
		{   m_frames = value;
		}
		}

		private Projection.WrapperDirect.Vector m_club_speed_max;
		[DataMember(Order = 22, Name = "ClubSpeedMax")]
		public Projection.WrapperDirect.Vector ClubSpeedMax
		{	get
		{   return m_club_speed_max;
		}
		set
		{   m_club_speed_max = value;
		}
		}

		/// <summary>
		/// Keyed by int; construction and Default() leave an empty dictionary, which stays non-null
		/// unless a setter assigns null.
		/// </summary>
		private System.Collections.Generic.Dictionary<System.Int32, Measurement>	m_measurements;
		[DataMember(Order = 23, Name = "Measurements")]
		public System.Collections.Generic.Dictionary<System.Int32, Projection.WrapperDirect.Result.Measurement> Measurements
		{	get
		{   return m_measurements;
		}
		set
		{   m_measurements = value;
		}
		}

		private System.Collections.Generic.Dictionary<Shot.EnumLabel, System.Int32> m_labels;
		[DataMember(Order = 24, Name = "Labels")]
		public System.Collections.Generic.Dictionary<Projection.WrapperDirect.Result.Shot.EnumLabel, System.Int32> Labels
		{	get
		{   return m_labels;
		}
		set
		{   m_labels = value;
		}
		}

		private Projection.WrapperDirect.Result.Trajectory m_trajectory;
		[DataMember(Order = 25, Name = "Trajectory")]
		public Projection.WrapperDirect.Result.Trajectory Trajectory
		{	get
		{   return m_trajectory;
		}
		set
		{   m_trajectory = value;
		}
		}

		/// <summary>
		/// The bool accessors carry MarshalAs U1 so each flag marshals as a single byte when passed
		/// to native code.
		/// </summary>
		private bool m_show_club_path;
		[DataMember(Order = 31, Name = "ShowClubPath")]
		public bool ShowClubPath
		{	[return: MarshalAs(UnmanagedType.U1)]	get
		{   return m_show_club_path;
		}
		[param: MarshalAs(UnmanagedType.U1)]	set
		{   m_show_club_path = value;
		}
		}

		private bool m_show_face;
		[DataMember(Order = 32, Name = "ShowFace")]
		public bool ShowFace
		{ [return: MarshalAs(UnmanagedType.U1)] get
		{   return m_show_face;
		}
		[param: MarshalAs(UnmanagedType.U1)]	set
		{   m_show_face = value;
		}
		}

		private bool m_show_shaft;
		[DataMember(Order = 33, Name = "ShowShaft")]
		public bool ShowShaft
		{	[return: MarshalAs(UnmanagedType.U1)]	get
		{   return m_show_shaft;
		}
		[param: MarshalAs(UnmanagedType.U1)]	set
		{   m_show_shaft = value;
		}
		}

		private bool m_show_logo;
		[DataMember(Order = 34, Name = "ShowLogo")]
		public bool ShowLogo
		{	[return: MarshalAs(UnmanagedType.U1)]	get
		{   return m_show_logo;
		}
		[param: MarshalAs(UnmanagedType.U1)]	set
		{   m_show_logo = value;
		}
		}

		private bool m_valid_animation;
		[DataMember(Order = 41, Name = "ValidAnimation")]
		public bool ValidAnimation
		{	[return: MarshalAs(UnmanagedType.U1)]	get
		{   return m_valid_animation;
		}
		[param: MarshalAs(UnmanagedType.U1)]	set
		{   m_valid_animation = value;
		}
		}

		private bool m_nice_shot;
		[DataMember(Order = 42, Name = "NiceShot")]
		public bool NiceShot
		{	[return: MarshalAs(UnmanagedType.U1)]	get
		{   return m_nice_shot;
		}
		[param: MarshalAs(UnmanagedType.U1)]	set
		{   m_nice_shot = value;
		}
		}

		/// <summary>
		/// DataContractSerializer does not run this constructor when deserializing, so members
		/// absent from the data stay null or zero unless Default() is called afterwards.
		/// </summary>
		public Shot()
		{	m_club_category  = Club.EnumCategory.Unknown;
			m_club_index_name  = null;
			m_club_shot_no  = -1;
			m_club_color  = null;
			m_impact_frame  = -1;
			// These null assignments are replaced by the Default() call below, which allocates the
			// empty containers and objects.
			m_frames  = null;
			m_club_speed_max  = null;
			m_measurements  = null;
			m_labels  = null;
			m_trajectory  = null;

			m_show_club_path = false;
			m_show_face = false;
			m_show_shaft = false;
			// ShowLogo is the only display flag that starts true.
			m_show_logo = true;
			m_valid_animation = false;
			m_nice_shot = false;

			Default();
		}

		#endregion


		/// <summary>
		/// With SpecialName, op_Assign acts as an assignment operator: it copies origin into this
		/// instance through Update and returns this, so the object keeps its identity while its
		/// contents change.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public Shot op_Assign(Shot origin)
		{	Update(origin);

			return this;
		}


		#region

		private void InitializeAll()
		{
		}

		private void DisposeAll()
		{
		}

		#endregion

		#region  Shot :

		/// <summary>
		/// Fills only what is missing: null or empty strings become "", and a null list,
		/// dictionary, Vector or Trajectory gets a fresh instance; members already set are left
		/// alone, so calling it again changes nothing.
		/// </summary>
		public void Default() 
		{
			#region

			if(string.IsNullOrEmpty(m_club_index_name))
			{	m_club_index_name = "";
			}

			if(string.IsNullOrEmpty(m_club_color))
			{	m_club_color = "";
			}

			if(m_frames == null)
			{	m_frames = new System.Collections.Generic.List<Projection.WrapperDirect.Result.Frame>();
			}
	
			if(m_club_speed_max == null)
			{	m_club_speed_max = new Vector();
			}

			if(m_measurements == null)
			{	m_measurements = new System.Collections.Generic.Dictionary<System.Int32, Projection.WrapperDirect.Result.Measurement>();
			}
	
			if(m_labels == null)
			{	m_labels = new System.Collections.Generic.Dictionary<Projection.WrapperDirect.Result.Shot.EnumLabel, System.Int32>();
			}

			if(m_trajectory == null)
			{	m_trajectory = new Trajectory();
			}
			#endregion
		}

		public Shot Clone()
		{
			// new Shot() already runs Default(), whose empty containers are then replaced by the
			// copies below.
			Shot s = new Shot();
		
			s.m_club_category  = m_club_category;
			s.m_club_index_name  = m_club_index_name;
			s.m_club_shot_no  = m_club_shot_no;
			s.m_club_color  = m_club_color;
			s.m_impact_frame  = m_impact_frame;
			// Requires the source's list, dictionaries, Vector and Trajectory to be non-null; a
			// null assigned through a property makes these collection constructors throw
			// ArgumentNullException or the Clone calls throw NullReferenceException.
			s.m_frames  = new System.Collections.Generic.List<Projection.WrapperDirect.Result.Frame>(m_frames);
			s.m_club_speed_max  = m_club_speed_max.Clone();
			// The dictionary copies use the default key comparer and hold the same Measurement
			// values as the source, not clones of them.
			s.m_measurements  = new System.Collections.Generic.Dictionary<System.Int32, Projection.WrapperDirect.Result.Measurement>(m_measurements);
			s.m_labels  = new System.Collections.Generic.Dictionary<Projection.WrapperDirect.Result.Shot.EnumLabel, System.Int32>(m_labels);
			s.m_trajectory  = m_trajectory.Clone();
		
			s.m_show_club_path  = m_show_club_path;
			s.m_show_face  = m_show_face;
			s.m_show_shaft  = m_show_shaft;
			s.m_show_logo  = m_show_logo;
			s.m_valid_animation  = m_valid_animation;
			s.m_nice_shot  = m_nice_shot;

			return s;
		}

		/// <summary>
		/// Performs the same field-by-field copy as Clone, but into this instance: existing fields
		/// are replaced, not merged, and origin needs non-null containers for the same reasons.
		/// </summary>
		private void Update(Shot origin)
		{	m_club_category  = origin.m_club_category;
			m_club_index_name  = origin.m_club_index_name;
			m_club_shot_no  = origin.m_club_shot_no;
			m_club_color  = origin.m_club_color;
			m_impact_frame  = origin.m_impact_frame;
			m_frames  = new System.Collections.Generic.List<Projection.WrapperDirect.Result.Frame>(origin.m_frames);
			m_club_speed_max  = origin.m_club_speed_max.Clone();
			m_measurements  = new System.Collections.Generic.Dictionary<System.Int32, Projection.WrapperDirect.Result.Measurement>(origin.m_measurements);
			m_labels  = new System.Collections.Generic.Dictionary<Projection.WrapperDirect.Result.Shot.EnumLabel, System.Int32>(origin.m_labels);
			m_trajectory  = origin.m_trajectory.Clone();
		
			m_show_club_path = origin.m_show_club_path;
			m_show_face = origin.m_show_face;
			m_show_shaft = origin.m_show_shaft;
			m_show_logo = origin.m_show_logo;
			m_valid_animation = origin.m_valid_animation;
			m_nice_shot = origin.m_nice_shot;
		}
		#endregion

		//=============================================================================

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Shot declares no finalizer, so in this class only Dispose() below reaches here,
			// always with disposing true.
			if(disposing) 
			{   DisposeAll();
			}
		}

		public void Dispose()
		{   Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
