/*
 * Holds one serializable flag, Show, which starts true. op_Assign copies the flag into an existing
 * instance in place, while Clone returns a new instance that carries the same value.
 */
using System;
using System.Runtime.Serialization;

namespace Projection.WrapperDirect.Parameter
{
    [DataContract]
    public class Preview : IDisposable
    {
        private bool show;

        /* Constructor */

        public Preview()
        {
            this.show = true;
        }

        /// <summary>
        /// Copies origin's flag straight into this instance and returns this, so calls can be
        /// chained. A null origin throws NullReferenceException.
        /// </summary>
        public Preview op_Assign(Preview origin)
        {
            this.show = origin.show;
            return this;
        }

        private void Prepare() { }

        private void Release() { }

        [DataMember(Name = "Show", Order = 1)]
        public bool Show
        {
            get { return this.show; }
            set { this.show = value; }
        }

        /* Methods */

        public Preview Clone()
        {
            Preview replica;
            replica = new Preview();
            replica.show = this.show;
            return replica;
        }

        private void Update(Preview origin)
        {
            this.show = origin.show;
        }

        #region " IDisposable support "

        /// <param name="disposing">true if object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion " IDisposable Support "

        #region " IDisposable "

        /// <summary>
        /// Calls the virtual Dispose(true) for derived classes to override, then suppresses
        /// finalization of this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion " IDisposable "
    }
}
