/*
 * Defines data-contract parameter objects whose members serialize under explicit names and orders.
 * Composite objects nest: Calibration owns four SymmetryPosition corners, each corner owns an
 * ideal and an actual Point, and Camera and Arrangement hold Vectors. Each class follows one
 * pattern. The constructor sets plain defaults, and a Default method, where present, replaces null
 * reference members. Clone builds a new instance and copies the fields, cloning nested objects.
 * op_Assign overwrites the current instance in place from another one and returns it. Dispose runs
 * an empty virtual hook and then suppresses finalization.
 */
using System;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Projection.WrapperDirect.Parameter
{
	/// <summary>
	/// Carries six strings and an integer timeout. Three members share Order 1; data contract
	/// serialization sorts members with equal Order alphabetically, so they come out as
	/// ActivationCode, SoftwareName, SoftwareVersion, followed by Address, ProjectorManager,
	/// Timeout and RestApiURL.
	/// </summary>
	[DataContract]
	public class Initialize : IDisposable
	{
		private string _activation_code;
		private string _software_name;
		private string _software_version;
		private string _address;
		private string _manager;
		private int _timeout;
		private string _rest_api_url;

		#region Property

		[DataMember(Name = "ActivationCode", Order = 1)]
		public string ActivationCode
		{
			get { return _activation_code; }
			set { _activation_code = value; }
		}

		[DataMember(Name = "SoftwareName", Order = 1)]
		public string SoftwareName
		{
			get { return _software_name; }
			set { _software_name = value; }
		}

		[DataMember(Name = "SoftwareVersion", Order = 1)]
		public string SoftwareVersion
		{
			get { return _software_version; }
			set { _software_version = value; }
		}

		[DataMember(Name = "Address", Order = 2)]
		public string Address
		{
			get { return _address; }
			set { _address = value; }
		}

		[DataMember(Name = "ProjectorManager", Order = 3)]
		public string ProjectorManager
		{
			get { return _manager; }
			set { _manager = value; }
		}

		[DataMember(Name = "Timeout", Order = 4)]
		public int Timeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}

		[DataMember(Name = "RestApiURL", Order = 5)]
		public string RestApiURL
		{
			get { return _rest_api_url; }
			set { _rest_api_url = value; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The three members that Default normalizes start null here and end up as empty strings.
		/// The name, version and URL start as empty strings directly, and the timeout starts at
		/// 10000.
		/// </summary>
		public Initialize()
		{
			_activation_code = null;
			_software_name = "";
			_software_version = "";
			_address = null;
			_manager = null;
			_timeout = 10000;
			_rest_api_url = "";

			Default();
		}

		#endregion

		#region Operator

		[SpecialName]
		public Initialize op_Assign(Initialize origin)
		{
			Update(origin);

			return this;
		}

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}
		
		#endregion

		#region default

		/// <summary>
		/// Replaces a null or empty activation code, address or manager with an empty string, so
		/// readers can call string methods on them without checking for null. The data contract
		/// serializers do not run constructors, so members missing from the input stay null until
		/// this is called again. Software name, version and URL are not covered, so a null assigned
		/// to them through their setters stays null.
		/// </summary>
		public void Default()
		{
			if (string.IsNullOrEmpty(_activation_code))
			{
				_activation_code = "";
			}

			if (string.IsNullOrEmpty(_address))
			{
				_address = "";
			}

			if (string.IsNullOrEmpty(_manager))
			{
				_manager = "";
			}
			
		}

		#endregion

        #region Function

	    /// <summary>
	    /// Copies every field over the constructor's defaults, including nulls, so a null address
	    /// in the source stays null in the clone. String references are shared, which is harmless
	    /// because strings are immutable.
	    /// </summary>
	    public Initialize Clone()
	    {
	        Initialize retValue = new Initialize();

	        retValue._activation_code = _activation_code;
	        retValue._address = _address;
	        retValue._manager = _manager;
	        retValue._timeout = _timeout;
	        retValue._software_name = _software_name;
	        retValue._software_version = _software_version;
	        retValue._rest_api_url = _rest_api_url;

	        return retValue;
	    }

	    /// <summary>
	    /// Does the same field-by-field copy as Clone, but into this instance; origin must not be
	    /// null.
	    /// </summary>
	    private void Update(Initialize origin)
	    {
	        _activation_code = origin._activation_code;
            _address = origin._address;
	        _manager = origin._manager;
	        _timeout = origin._timeout;
	        _software_name = origin._software_name;
	        _software_version = origin._software_version;
	        _rest_api_url = origin._rest_api_url;
        }

        #endregion

		#region Dispose

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	/// <summary>
	/// Carries only a timeout, which starts at 5000.
	/// </summary>
	[DataContract]
	public class Destroy : IDisposable
	{
		private int _timeout;

		#region Property

		[DataMember(Name = "Timeout", Order = 1)]
		public int Timeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}

		#endregion

		#region Constructor

		public Destroy()
		{
			_timeout = 5000;
		}

		#endregion

		#region Operator

		[SpecialName]
		public Destroy op_Assign(Destroy origin)
		{
			// Copies the single field directly rather than calling Update; the two have the same
			// effect.
			_timeout = origin._timeout;

			return this;
		}

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}
		
		#endregion

        #region Function

	    public Destroy Clone()
	    {
	        Destroy retValue = new Destroy();

	        retValue._timeout = _timeout;

	        return retValue;
	    }

	    private void Update(Destroy origin)
	    {
	        _timeout = origin._timeout;
	    }

	    #endregion

		#region Dispose

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	/// <summary>
	/// Pairs an ideal Point with an actual Point. The constructor leaves both allocated.
	/// </summary>
	[DataContract]
	public class SymmetryPosition : IDisposable
	{
		private Point _ideal;
		private Point _actual;

		#region Property

		[DataMember(Name = "Ideal", Order = 1)]
		public Point Ideal
		{
			get { return _ideal; }
			set { _ideal = value; }
		}

		[DataMember(Name = "Actual", Order = 2)]
		public Point Actual
		{
			get { return _actual; }
			set { _actual = value; }
		}

		#endregion

        #region Constructor

        /// <summary>
        /// Both points start null so that Default allocates them. Default leaves any point that is
        /// already set.
        /// </summary>
        public SymmetryPosition()
        {
            _ideal = null;
            _actual = null;
            Default();
        }

		#endregion

		#region Operator

		[SpecialName]
		public SymmetryPosition op_Assign(SymmetryPosition origin)
		{
			Update(origin);

			return this;
		}		

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}
        
		#endregion

        #region Default

        public void Default()
        {
            if (_ideal == null)
            {
                _ideal = new Point();
            }

            if (_actual == null)
            {
                _actual = new Point();
            }
        }


        #endregion

        #region Function

	    public SymmetryPosition Clone()
	    {
	        SymmetryPosition retValue = new SymmetryPosition();

	        retValue._ideal = _ideal.Clone();
	        retValue._actual = _actual.Clone();

	        return retValue;
	    }

	    private void Update(SymmetryPosition origin)
	    {
	        // Cloning both points means this instance never shares Point objects with origin. For
	        // example, setting origin.Ideal.X to 5 afterwards leaves this.Ideal.X unchanged.
	        _ideal = origin._ideal.Clone();
	        _actual = origin._actual.Clone();
	    }

	    #endregion

		#region Dispose

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	/// <summary>
	/// Holds four corner pairs, ordered clockwise from the top-left. Order 1 to 4 follows the same
	/// sequence, so the serialized output lists LeftTop, RightTop, RightBottom, LeftBottom.
	/// </summary>
	[DataContract]
	public class Calibration : IDisposable
	{
		private SymmetryPosition _left_top;
		private SymmetryPosition _right_top;
		private SymmetryPosition _right_bottom;
		private SymmetryPosition _left_bottom;

		#region Property

		[DataMember(Name = "LeftTop", Order = 1)]
		public SymmetryPosition LeftTop
		{
			get { return _left_top; }
			set { _left_top = value; }
		}

		[DataMember(Name = "RightTop", Order = 2)]
		public SymmetryPosition RightTop
		{
			get { return _right_top; }
			set { _right_top = value; }
		}

		[DataMember(Name = "RightBottom", Order = 3)]
		public SymmetryPosition RightBottom
		{
			get { return _right_bottom; }
			set { _right_bottom = value; }
		}

		[DataMember(Name = "LeftBottom", Order = 4)]
		public SymmetryPosition LeftBottom
		{
			get { return _left_bottom; }
			set { _left_bottom = value; }
		}

		#endregion

        #region Constructor

        public Calibration()
        {
            _left_top = null;
            _right_top = null;
            _right_bottom = null;
            _left_bottom = null;

            // Default creates a SymmetryPosition for each corner, and each of those creates its
            // own two Points. A new Calibration therefore holds four independent pairs, eight
            // Points in all.
            Default();
        }

		#endregion

		#region Operator

		[SpecialName]
		public Calibration op_Assign(Calibration origin)
		{
			// Replaces all four corners with clones of origin's corners. The previous corner
			// objects are dropped rather than modified, so other code that still holds them sees
			// no change.
			Update(origin);

			return this;
		}

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}
        
		#endregion

        #region Default

        public void Default()
        {
            if (_left_top == null)
            {
                _left_top = new SymmetryPosition();
            }

            if (_right_top == null)
            {
                _right_top = new SymmetryPosition();
            }

            if (_right_bottom == null)
            {
                _right_bottom = new SymmetryPosition();
            }

            if (_left_bottom == null)
            {
                _left_bottom = new SymmetryPosition();
            }
        }


        #endregion

        #region Function

	    public Calibration Clone()
	    {
	        // The four default corners this constructor allocates are discarded and replaced by
	        // deep copies: each corner is cloned through SymmetryPosition.Clone, which in turn
	        // clones its Points.
	        Calibration retValue = new Calibration();

	        retValue._left_top = _left_top.Clone();
	        retValue._right_top = _right_top.Clone();
	        retValue._right_bottom = _right_bottom.Clone();
	        retValue._left_bottom = _left_bottom.Clone();

	        return retValue;
	    }

	    private void Update(Calibration origin)
	    {
	        _left_top = origin._left_top.Clone();
	        _right_top = origin._right_top.Clone();
	        _right_bottom = origin._right_bottom.Clone();
	        _left_bottom = origin._left_bottom.Clone();
	    }

	    #endregion

		#region Dispose

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	/// <summary>
	/// Holds a visibility flag plus an integer rectangle. Show's accessors marshal it as a one-byte
	/// value. X to Height use Orders 11 to 14 after Show's 1; the gap does not matter, because only
	/// relative order counts.
	/// </summary>
	[DataContract]
	public class Display : IDisposable
	{
		private bool _show;
		private int _x;
		private int _y;
		private int _width;
		private int _height;

		#region Property

		[DataMember(Name = "Show", Order = 1)]
		public bool Show
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _show; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _show = value; }
		}

		[DataMember(Name = "X", Order = 11)]
		public int X
		{
			get { return _x; }
			set { _x = value; }
		}

		[DataMember(Name = "Y", Order = 12)]
		public int Y
		{
			get { return _y; }
			set { _y = value; }
		}

		[DataMember(Name = "Width", Order = 13)]
		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}

		[DataMember(Name = "Height", Order = 14)]
		public int Height
		{
			get { return _height; }
			set { _height = value; }
		}

		#endregion

        #region Constructor

        /// <summary>
        /// Starts visible with a zero-sized rectangle at the origin. The class has no Default
        /// method because no member is a reference type.
        /// </summary>
        public Display()
        {
            _show = true;
            _x = 0;
            _y = 0;
            _width = 0;
            _height = 0;
        }

		#endregion

		#region Operator

		[SpecialName]
		public Display op_Assign(Display origin)
		{
			Update(origin);

			return this;
		}

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}
        
		#endregion
        		
        #region Function

	    public Display Clone()
	    {
	        Display retValue = new Display();

	        retValue._show = _show;
	        retValue._x = _x;
	        retValue._y = _y;
	        retValue._width = _width;
	        retValue._height = _height;

	        return retValue;
	    }

	    private void Update(Display origin)
	    {
	        // Copies all five value fields, so nothing is shared with origin afterwards.
	        _show = origin._show;
	        _x = origin._x;
	        _y = origin._y;
	        _width = origin._width;
	        _height = origin._height;
	    }        

        #endregion

		#region Dispose

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	/// <summary>
	/// Holds position and rotation Vectors plus a float field of view that starts at 15.0.
	/// </summary>
	[DataContract]
	public class Camera : IDisposable
	{
		private Vector _position;
		private Vector _rotation;
		private float _fov;

		#region Property

		[DataMember(Name = "Position", Order = 1)]
		public Vector Position
		{
			get { return _position; }
			set { _position = value; }
		}

		[DataMember(Name = "Rotation", Order = 2)]
		public Vector Rotation
		{
			get { return _rotation; }
			set { _rotation = value; }
		}

		[DataMember(Name = "FieldOfView", Order = 3)]
		public float FieldOfView
		{
			get { return _fov; }
			set { _fov = value; }
		}

		#endregion

        #region Constructor

        public Camera()
        {
            _position = null;
            _rotation = null;
            _fov = 15.0f;

            Default();
        }

		#endregion

		#region Operator

		[SpecialName]
		public Camera op_Assign(Camera origin)
		{
			Update(origin);

			return this;
		}		

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}
        		
		#endregion

		#region default

		/// <summary>
		/// Allocates only the Vectors that are null and keeps any already assigned. The method is
		/// virtual, so when the constructor calls it, an override in a derived class runs instead.
		/// </summary>
		public virtual void Default()
		{
			if (_position == null)
			{
				_position = new Vector();
			}

			if (_rotation == null)
			{
				_rotation = new Vector();
			}
		}

		#endregion

        #region Function

	    public Camera Clone()
	    {
	        Camera retValue = new Camera();

	        retValue._position = _position.Clone();
	        retValue._rotation = _rotation.Clone();
	        retValue._fov = _fov;

	        return retValue;
	    }

	    private void Update(Camera origin)
	    {
	        // Clones both Vectors so this camera never shares them with origin; the float is
	        // copied by value.
	        _position = origin._position.Clone();
	        _rotation = origin._rotation.Clone();
	        _fov = origin._fov;

	    }        

        #endregion

		#region Dispose

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	/// <summary>
	/// Holds a language resource name and two flags whose accessors marshal as one-byte values.
	/// </summary>
	[DataContract]
	public class Equipment : IDisposable
	{
		private string _language;
		private bool _left_origin;
		private bool _flip_side_up;

		#region Property

		[DataMember(Name = "Language", Order = 1)]
		public string Language
		{
			get { return _language; }
			set { _language = value; }
		}

		[DataMember(Name = "LeftOrigin", Order = 11)]
		public bool LeftOrigin
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _left_origin; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _left_origin = value; }
		}

		[DataMember(Name = "FlipSideUp", Order = 12)]
		public bool FlipSideUp
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _flip_side_up; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _flip_side_up = value; }
		}

		#endregion

		#region Constructor

		public Equipment()
		{
			_language = null;
			_left_origin = false;
			_flip_side_up = false;

			// Default turns the null language into the default file name, so a new Equipment never
			// has a null or empty Language.
			Default();
		}

		#endregion

		#region Operator

		[SpecialName]
		public Equipment op_Assign(Equipment origin)
		{
			Update(origin);

			return this;
		}		

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}

		#endregion

		#region default
		
		/// <summary>
		/// Fills in the default file name only when the language is null or empty. An empty string
		/// assigned through the setter later stays until Default runs again.
		/// </summary>
		public void Default()
		{
			if (string.IsNullOrEmpty(_language))
			{
				_language = "localizedText_en-US.json";
			}
		}

		#endregion

        #region Function

	    public Equipment Clone()
	    {
	        Equipment retValue = new Equipment();

	        // Shares the language string reference, which is harmless because strings are
	        // immutable; the flags are copied by value.
	        retValue._language = _language;
	        retValue._left_origin = _left_origin;
	        retValue._flip_side_up = _flip_side_up;

	        return retValue;
	    }

	    private void Update(Equipment origin)
	    {
	        _language = origin._language;
	        _left_origin = origin._left_origin;
	        _flip_side_up = origin._flip_side_up;
	    }        

        #endregion

		#region Dispose

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	[DataContract]
	public partial class Arrangement : IDisposable
	{
		private bool _show;
		private Vector _driver;
		private Vector _iron;
		private Vector _iron_scale;

		#region Property

		[DataMember(Name = "Show", Order = 1)]
		public bool Show
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _show; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _show = value; }
		}

		[DataMember(Name = "Driver", Order = 11)]
		public Vector Driver
		{
			get { return _driver; }
			set { _driver = value; }
		}

		[DataMember(Name = "Iron", Order = 12)]
		public Vector Iron
		{
			get { return _iron; }
			set { _iron = value; }
		}

		[DataMember(Name = "IronScale", Order = 13)]
		public Vector IronScale
		{
			get { return _iron_scale; }
			set { _iron_scale = value; }
		}

		#endregion

        #region Constructor

        public Arrangement()
        {
            _show = true;
            _driver = null;
            _iron = null;

            Default();
        }

		#endregion
		
		#region Operator

		[SpecialName]
		public Arrangement op_Assign(Arrangement origin)
		{
			Update(origin);

			return this;
		}

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}
        
		#endregion
        		
        #region Function

	    /// <summary>
	    /// Copies the flag and clones all three Vectors, so each Vector member of this instance
	    /// must be non-null when Clone is called.
	    /// </summary>
	    public Arrangement Clone()
	    {
	        Arrangement retValue = new Arrangement();

	        retValue._show = _show;
	        retValue._driver = _driver.Clone();
	        retValue._iron = _iron.Clone();
	        retValue._iron_scale = _iron_scale.Clone();

	        return retValue;
	    }

	    private void Update(Arrangement origin)
	    {
	        _show = origin._show;
	        // Each Vector is cloned, so later edits to origin's vectors do not reach this
	        // instance, and this instance's previous Vector objects are left untouched.
	        _driver = origin._driver.Clone();
	        _iron = origin._iron.Clone();
	        _iron_scale = origin._iron_scale.Clone();
	    }        

        #endregion

		#region Dispose

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }

	/// <summary>
	/// Wraps a single EnumCategory value. A new Scene starts at Run, the enum's zero value, which
	/// is also the value the field holds when a serializer skips the constructor.
	/// </summary>
	[DataContract]
	public class Scene : IDisposable
	{
		/// <summary>
		/// These numeric values are what ProjectorManager reads as Scene.Category. Renumbering
		/// changes how sent and read values correspond.
		/// </summary>
		public enum EnumCategory : int
		{
			Run = 0,
			ProjectorPosition = 1,
			CameraTransform = 2,
			ProjectionTransform = 3,
			Quit = 4
		}

		private EnumCategory _category;

		#region Property

		[DataMember(Name = "Category", Order = 1)]
		public EnumCategory Category
		{
			get { return _category; }
			set { _category = value; }
		}

		#endregion

        #region Constructor

        public Scene()
        {
            _category = EnumCategory.Run;
        }

		#endregion

		#region Operator

		[SpecialName]
		public Scene op_Assign(Scene origin)
		{
			// Copies the single field directly rather than calling Update; the two have the same
			// effect.
			_category = origin._category;

			return this;
		}

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}

		#endregion

        #region Function

	    public Scene Clone()
	    {
	        Scene retValue = new Scene();

	        retValue._category = _category;

	        return retValue;
	    }

	    private void Update(Scene origin)
	    {
	        _category = origin._category;
	    }

	    #endregion

		#region Dispose

        /// <summary>
        /// The virtual hook does nothing here. A derived class can override it to release its own
        /// resources, and the public Dispose still calls it before suppressing finalization.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion
    }
}
