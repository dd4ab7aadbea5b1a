/*
 * Defines data-contract result types that build on one another: Frame holds a Ball, a Face and a
 * Shaft, and Trajectory maps float keys to Ball samples, while Reset, Standard and Measurement
 * stand alone. Each constructor sets field defaults and, where the type has reference members,
 * ends by calling Default to fill any that are null, so a freshly constructed object has no null
 * members. op_Assign overwrites the current instance through the private Update, and Clone builds
 * a new instance; both call Clone on nested members, so copying a Frame cascades down to Vector
 * and Line. Trajectory is the exception, because its copies share Ball objects.
 */
using System;
using System.Runtime.Serialization;

namespace Projection.WrapperDirect.Result
{
    /// <summary>
    /// Holds two independent flags, both false on construction. It has no reference members, so
    /// Clone and Update are plain field copies and need no Default step.
    /// </summary>
    [DataContract]
    public class Reset : IDisposable
    {

        private bool standard;
        private bool shot;

        /* Constructor */

        public Reset()
        {
            this.standard = false;
            this.shot = false;
        }

        /// <summary>
        /// Overwrites this instance through Update and returns it for chaining. origin must not be
        /// null, or Update throws NullReferenceException.
        /// </summary>
        public Reset op_Assign(Reset origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        /// <summary>
        /// Order values fix the sequence in which DataContractSerializer writes the members, so
        /// renumbering them changes the serialized layout.
        /// </summary>
        [DataMember(Name = "Standard", Order = 1)]
        public bool Standard
        {
            get { return this.standard; }
            set { this.standard = value; }
        }

        [DataMember(Name = "Shot", Order = 2)]
        public bool Shot
        {
            get { return this.shot; }
            set { this.shot = value; }
        }

        /* Methods */

        public Reset Clone()
        {
            Reset replica;
            replica = new Reset();
            replica.standard = this.standard;
            replica.shot = this.shot;
            return replica;
        }

        private void Update(Reset origin)
        {
            this.standard = origin.standard;
            this.shot = origin.shot;
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            // Forwards to the overridable Dispose(true) and then suppresses finalization. Every
            // class in this file follows the same pattern.
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }

    [DataContract]
    public class Standard : IDisposable
    {

        /// <summary>
        /// Show starts true and Find starts false. Center and Degree are left to Default so that
        /// both exist before the constructor returns.
        /// </summary>
        private bool show;
        private bool find;
        private Vector center;
        private Vector degree;

        /* Constructor */

        public Standard()
        {
            this.show = true;
            this.find = false;
            this.center = null;
            this.degree = null;
            // Default runs after both vectors are set to null, so it always creates two fresh
            // Vector objects here. Clone and Update rely on that, because they dereference both
            // vectors.
            Default();
        }

        public Standard op_Assign(Standard origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        /// <summary>
        /// DataContractSerializer does not run the constructor when it reads, so if Show is absent
        /// from the data it stays false instead of taking the constructor's true.
        /// </summary>
        [DataMember(Name = "Show", Order = 1)]
        public bool Show
        {
            get { return this.show; }
            set { this.show = value; }
        }

        [DataMember(Name = "Find", Order = 2)]
        public bool Find
        {
            get { return this.find; }
            set { this.find = value; }
        }

        /// <summary>
        /// Order jumps from 2 to 11, and only relative order matters to the serializer, so the
        /// vectors are written after both flags.
        /// </summary>
        [DataMember(Name = "Center", Order = 11)]
        public Vector Center
        {
            get { return this.center; }
            // The setter accepts null. A null Center makes Clone and Update throw until Default
            // runs or a new Vector is assigned.
            set { this.center = value; }
        }

        [DataMember(Name = "Degree", Order = 12)]
        public Vector Degree
        {
            get { return this.degree; }
            set { this.degree = value; }
        }

        /* Methods */

        public void Default()
        {
            // Fills only members that are null, so calling it on a populated instance keeps the
            // existing vectors. Call it after deserialization, or after setting a vector to null,
            // to restore the non-null state that Clone needs.
            if (this.center == null) { this.center = new Vector(); }
            if (this.degree == null) { this.degree = new Vector(); }
        }

        public Standard Clone()
        {
            Standard replica;

            replica = new Standard();
            replica.show = this.show;
            replica.find = this.find;

            // The Vectors that the constructor's Default created are replaced here by whatever
            // Vector.Clone returns for this instance's members.
            replica.center = this.center.Clone();
            replica.degree = this.degree.Clone();

            return replica;
        }

        private void Update(Standard origin)
        {
            this.show = origin.show;
            this.find = origin.find;

            // The fields are reassigned rather than written into. A caller that kept the old
            // Center or Degree object does not see it change after op_Assign.
            this.center = origin.center.Clone();
            this.degree = origin.degree.Clone();
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }

    [DataContract]
    public partial class Ball : IDisposable
    {

        /// <summary>
        /// Ball and Face share one shape: a Valid flag that starts true, plus Location and Degree
        /// vectors that Default keeps non-null.
        /// </summary>
        private bool valid;
        private Vector location;
        private Vector degree;

        /* Constructor */

        public Ball()
        {
            this.valid = true;
            this.location = null;
            this.degree = null;
            // Default comes after the null assignments, so a new Ball always ends with two new
            // vectors.
            Default();
        }

        public Ball op_Assign(Ball origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        [DataMember(Name = "Valid", Order = 1)]
        public bool Valid
        {
            get { return this.valid; }
            set { this.valid = value; }
        }

        [DataMember(Name = "Location", Order = 11)]
        public Vector Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        [DataMember(Name = "Degree", Order = 12)]
        public Vector Degree
        {
            get { return this.degree; }
            set { this.degree = value; }
        }

        /* Methods */

        public void Default()
        {
            if (this.location == null) { this.location = new Vector(); }
            if (this.degree == null) { this.degree = new Vector(); }
        }

        public Ball Clone()
        {
            Ball replica;

            replica = new Ball();
            replica.valid = this.valid;

            // Location and Degree must be non-null here, or Clone throws NullReferenceException.
            // After deserializing data that lacks them, call Default first.
            replica.location = this.location.Clone();
            replica.degree = this.degree.Clone();

            return replica;
        }

        private void Update(Ball origin)
        {
            this.valid = origin.valid;

            // Valid is copied before the vectors. If origin.location is null, the exception leaves
            // this instance with origin's Valid but its own old vectors.
            this.location = origin.location.Clone();
            this.degree = origin.degree.Clone();
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }
    [DataContract]
    public class Face : IDisposable
    {

        private bool valid;
        private Vector location;
        private Vector degree;

        /* Constructor */

        public Face()
        {
            this.valid = true;
            this.location = null;
            this.degree = null;
            // As in Ball, Default runs last, so the Face always ends up with two new vectors.
            Default();
        }

        public Face op_Assign(Face origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        [DataMember(Name = "Valid", Order = 1)]
        public bool Valid
        {
            get { return this.valid; }
            set { this.valid = value; }
        }

        [DataMember(Name = "Location", Order = 11)]
        public Vector Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        [DataMember(Name = "Degree", Order = 12)]
        public Vector Degree
        {
            get { return this.degree; }
            set { this.degree = value; }
        }

        /* Methods */

        public void Default()
        {
            if (this.location == null) { this.location = new Vector(); }
            if (this.degree == null) { this.degree = new Vector(); }
        }

        public Face Clone()
        {
            Face replica;
            replica = new Face();
            replica.valid = this.valid;

            // Both vectors are dereferenced, so setting Location or Degree to null through the
            // setters makes this call throw.
            replica.location = this.location.Clone();
            replica.degree = this.degree.Clone();

            return replica;
        }

        private void Update(Face origin)
        {
            this.valid = origin.valid;

            // The vectors are replaced rather than mutated, so references taken earlier from
            // Location or Degree keep their old values.
            this.location = origin.location.Clone();
            this.degree = origin.degree.Clone();
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }
    [DataContract]
    public class Shaft : IDisposable
    {

        private bool valid;
        /// <summary>
        /// Holds a single Line member, which Default keeps non-null in the same way the vectors in
        /// Ball are kept.
        /// </summary>
        private Line line;

        /* Constructor */

        public Shaft()
        {
            this.valid = true;
            this.line = null;
            Default();
        }

        public Shaft op_Assign(Shaft origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        [DataMember(Name = "Valid", Order = 1)]
        public bool Valid
        {
            get { return this.valid; }
            set { this.valid = value; }
        }

        [DataMember(Name = "Line", Order = 11)]
        public Line Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        /* Methods */

        public void Default()
        {
            if (this.line == null) { this.line = new Line(); }
        }

        public Shaft Clone()
        {
            Shaft replica;

            replica = new Shaft();
            replica.valid = this.valid;

            // The replica's Line comes from Line.Clone. If Line was set to null, this line throws.
            replica.line = this.line.Clone();

            return replica;
        }

        private void Update(Shaft origin)
        {
            this.valid = origin.valid;

            // Valid is assigned first, so a null origin.line leaves the flag updated and the old
            // Line in place.
            this.line = origin.line.Clone();
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }

    [DataContract]
    public partial class Frame : IDisposable
    {
        /// <summary>
        /// Default fills any null part, and each new part runs its own Default, so a new Frame has
        /// a complete tree of vectors and a line.
        /// </summary>
        private Ball ball;
        private Face face;
        private Shaft shaft;

        /* Constructor */

        public Frame()
        {
            this.ball = null;
            this.face = null;
            this.shaft = null;
            Default();
        }

        public Frame op_Assign(Frame origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        [DataMember(Name = "Ball", Order = 1)]
        public Ball Ball
        {
            get { return this.ball; }
            set { this.ball = value; }
        }

        [DataMember(Name = "Face", Order = 2)]
        public Face Face
        {
            get { return this.face; }
            set { this.face = value; }
        }

        [DataMember(Name = "Shaft", Order = 3)]
        public Shaft Shaft
        {
            get { return this.shaft; }
            set { this.shaft = value; }
        }

        /* Methods */

        public void Default()
        {
            if (this.ball == null) { this.ball = new Ball(); }
            if (this.face == null) { this.face = new Face(); }
            if (this.shaft == null) { this.shaft = new Shaft(); }
        }

        public Frame Clone()
        {
            Frame replica;

            replica = new Frame();

            // Frame has no fields of its own to copy. The copy goes through the Clone of Ball,
            // Face and Shaft down to their Vector and Line members.
            replica.ball = this.ball.Clone();
            replica.face = this.face.Clone();
            replica.shaft = this.shaft.Clone();

            return replica;
        }

        private void Update(Frame origin)
        {
            // The three parts are replaced with clones instead of being written through their
            // op_Assign. A Ball read earlier from Frame.Ball is therefore left unchanged and
            // detached from this Frame.
            this.ball = origin.ball.Clone();
            this.face = origin.face.Clone();
            this.shaft = origin.shaft.Clone();
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }

    [DataContract]
    public partial class Measurement : IDisposable
    {


        /// <summary>
        /// Valid starts true, Numeric starts at 0, and Coefficient and Digits both start at 1.
        /// </summary>
        private bool valid;
        private string name;
        private float numeric;
        private float coefficient;
        private float digits;
        private string unit;
        private string format;

        /* Constructor */

        public Measurement()
        {
            this.valid = true;
            this.name = null;
            this.numeric = 0f;
            this.coefficient = 1f;
            this.digits = 1f;
            this.unit = null;
            this.format = null;
            // Default runs after the null assignments, so a new Measurement has an empty Name and
            // Unit and a Format of "--".
            Default();
        }

        public Measurement op_Assign(Measurement origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        [DataMember(Name = "Valid", Order = 1)]
        public bool Valid
        {
            get { return this.valid; }
            set { this.valid = value; }
        }

        [DataMember(Name = "Name", Order = 11)]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [DataMember(Name = "Numeric", Order = 12)]
        public float Numeric
        {
            get { return this.numeric; }
            set { this.numeric = value; }
        }

        [DataMember(Name = "Coefficient", Order = 13)]
        public float Coefficient
        {
            get { return this.coefficient; }
            set { this.coefficient = value; }
        }

        [DataMember(Name = "Digits", Order = 14)]
        public float Digits
        {
            get { return this.digits; }
            set { this.digits = value; }
        }

        [DataMember(Name = "Unit", Order = 15)]
        public string Unit
        {
            get { return this.unit; }
            set { this.unit = value; }
        }

        /// <summary>
        /// Order 21 places Format after the five value members numbered 11 to 15.
        /// </summary>
        [DataMember(Name = "Format", Order = 21)]
        public string Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        /* Methods */

        public void Default()
        {
            // Null and empty are treated alike: Name and Unit become empty strings and Format
            // becomes "--". A Format set to an empty string is therefore replaced the next time
            // Default runs.
            if (string.IsNullOrEmpty(this.name)) { this.name = ""; };
            if (string.IsNullOrEmpty(this.unit)) { this.unit = ""; };
            if (string.IsNullOrEmpty(this.format)) { this.format = "--"; };
        }

        public Measurement Clone()
        {
            Measurement replica;

            replica = new Measurement();

            replica.valid = this.valid;
            // Strings are immutable, so copying references gives the replica independent values.
            // No member is dereferenced, so Clone works even when the strings are null.
            replica.name = this.name;
            replica.numeric = this.numeric;
            replica.coefficient = this.coefficient;
            replica.digits = this.digits;
            replica.unit = this.unit;
            replica.format = this.format;

            return replica;
        }

        private void Update(Measurement origin)
        {
            this.valid = origin.valid;
            this.name = origin.name;
            this.numeric = origin.numeric;
            this.coefficient = origin.coefficient;
            this.digits = origin.digits;
            this.unit = origin.unit;
            this.format = origin.format;
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }
    [DataContract]
    public class Trajectory : IDisposable
    {

        /// <summary>
        /// Stores Ball samples under float keys, and SortedDictionary keeps them in ascending key
        /// order. Each key occurs only once: Add with an existing key throws ArgumentException,
        /// whereas the indexer replaces the entry.
        /// </summary>
        private System.Collections.Generic.SortedDictionary<float, Ball> balls;

        /* Constructor */

        public Trajectory()
        {
            this.balls = null;
            Default();
        }

        public Trajectory op_Assign(Trajectory origin)
        {
            Update(origin);
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        [DataMember(Name = "Balls", Order = 1)]
        public System.Collections.Generic.SortedDictionary<float, Ball> Balls

        {
            get { return this.balls; }
            set { this.balls = value; }
        }

        /* Methods */

        public void Default()
        {
            // Creates the dictionary only when it is null, so a second call keeps the samples
            // already stored.
            if (this.balls == null)
            {
                this.balls = new System.Collections.Generic.SortedDictionary<float, Ball>();
            }
        }

        public Trajectory Clone()
        {
            Trajectory replica;
            replica = new Trajectory();

            // The copy constructor builds a new dictionary with the same keys, but each value is
            // the same Ball object. Changing a Ball through the replica changes it here too, while
            // adding or removing entries affects only one side. A null balls throws
            // ArgumentNullException.
            replica.balls = new System.Collections.Generic.SortedDictionary<float, Ball>(this.balls);

            return replica;
        }

        private void Update(Trajectory origin)
        {
            System.Collections.Generic.SortedDictionary<float, Ball> c;
            // Same sharing as Clone: origin and this refer to the same Ball objects after the
            // copy. The copy is made first, so origin's samples survive the Clear below even when
            // origin is this or shares its dictionary.
            c = new System.Collections.Generic.SortedDictionary<float, Ball>(origin.balls);

            // Clearing the old dictionary also empties it for anyone who still holds it, such as a
            // caller that kept the result of the Balls getter.
            this.balls.Clear();
            this.balls = c;
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }
}
