/*
 * Sets up and tears down a Core instance. The constructor starts it with no exception delegate and
 * a new object in m_async_exception. Dispose() calls Dispose(true), which runs Destroy, and then
 * suppresses finalization. Dispose(false) releases nothing.
 */
using System;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Wrapper.Transfer
{
    /// <summary>
    /// ライブラリのアクセスを容易にし、標準機能を提供する
    /// </summary>
    public partial class Core : IDisposable
    {
        private GCHandle _gc_exception;

        /// <summary>
        /// 例外が送信された際のデリゲートを保持する
        /// </summary>
        public delegate void DelegateException(System.Exception @object);

        private Core.DelegateException TransferException;
        private object m_async_exception;

        /// <summary>
        /// Coreのクラスの新しいインスタンスを初期化します
        /// </summary>
        public Core()
        {
            // Null means no exception delegate has been assigned yet.
            TransferException = null;
            // Each Core gets its own fresh object here, so the field's identity is distinct per
            // instance.
            m_async_exception = new object();
        }

        private void ReleaseManaged()
        {
            this.Destroy();
        }
        private void ReleaseUnmanaged()
        {
        }

        /// <summary>
        /// インスタンスが所有しているリソースを解放します。
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Destroy is reached only from this branch, so a call with disposing false leaves
            // everything in place.
            if (disposing)
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// インスタンスが所有しているリソースを解放します
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
