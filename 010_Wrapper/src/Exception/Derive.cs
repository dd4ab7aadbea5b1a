/*
 * An exception that carries a Type value and an integer Index alongside its message and optional
 * inner exception. The two identifier constructors set both values directly. The message-only
 * constructor resets them through Clear to Type.Unknown and -1. The class also implements
 * IDisposable: Dispose() takes the managed release path and then suppresses finalization, and both
 * release helpers have empty bodies.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Wrapper.Exception
{
    /// <summary>
    /// フレームワーク上の基礎例外を保持する
    /// </summary>
    public class Derive : System.Exception, IDisposable
    {
        private Type m_type;
        private int m_index;

        /// <summary>
        /// ライブラリ内で保持している任意の識別子
        /// </summary>
        public Type Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        /// <summary>
        /// ライブラリ内で保持している任意の識別子
        /// </summary>
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// Exceptionクラスの新しいインスタンスを初期化します
        /// </summary>
        public Derive(Type type, int index, string message, System.Exception innerException) : base(message, innerException)
        {
            this.Type = type;
            this.Index = index;
        }

        /// <summary>
        /// Exceptionクラスの新しいインスタンスを初期化します
        /// </summary>
        public Derive(Type type, int index, string message) : base(message)
        {
            this.Type = type;
            this.Index = index;
        }

        /// <summary>
        /// Exceptionクラスの新しいインスタンスを初期化します
        /// </summary>
        public Derive(string message) : base(message)
        {
            // No identifier is supplied on this path, so Clear sets the values an unidentified
            // exception keeps: Type.Unknown and Index -1.
            this.Clear();
        }

        private void ReleaseManaged()
        {
        }
        private void ReleaseUnmanaged()
        {
        }

        /// <summary>
        /// 初期化します
        /// </summary>
         public void Clear()
        {
            // Clear can also be called after construction, and it overwrites whatever identifier a
            // constructor set.
            this.Type = Type.Unknown;
            this.Index = -1;
        }

        /// <summary>
        /// インスタンスが所有しているリソースを解放します
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The early return makes the two paths exclusive: Dispose(true) calls only
            // ReleaseManaged, and ReleaseUnmanaged runs only when disposing is false.
            if (disposing)
            {
                this.ReleaseManaged();
                return;
            }
            this.ReleaseUnmanaged();
        }

        /// <summary>
        /// インスタンスが所有しているリソースを解放します
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // This runs after Dispose(true) so the runtime skips finalization of an instance that
            // has already been disposed.
            GC.SuppressFinalize(this);
        }
    }
}
