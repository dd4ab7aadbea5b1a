using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Wrapper.Logging
{
    /// <summary>
    /// 例外ログを保持する
    /// </summary>
    public class Derive : IDisposable
    {
        private Level m_level;
        private string m_message;

        /// <summary>
        /// ライブラリで設定された、ログに付随する情報レベル
        /// </summary>
        protected Level Level
        {
            get
            {
                return this.m_level;
            }
            set
            {
                this.m_level = value;
            }
        }
        /// <summary>
        /// 例外ログのメッセージ
        /// </summary>
        public string Message
        {
            get
            {
                return this.m_message;
            }
            set
            {
                this.m_message = value;
            }
        }

        /// <summary>
        /// Loggingクラスの新しいインスタンスを初期化します
        /// </summary>
        public Derive()
        {
            this.m_message = "";
            // Clear sets the level to Information and the message to an empty string, so a new
            // entry starts with a non-null message.
            this.Clear();
        }

        /// <summary>
        /// 複製を生成します
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Derive op_Assign(Derive @object)
        {
            // Copies the fields of the given entry into this instance and returns this instance,
            // so no new object is created and the argument is left unchanged.
            this.Update(@object);
            return this;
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
            this.m_level = Level.Information;
            this.m_message = "";
        }

        /// <summary>
        /// 更新します
        /// </summary>
        public void Update(Derive @object)
        {
            // Reads the other instance's fields directly, so a null argument throws
            // NullReferenceException. The message string reference is shared, which is harmless
            // because strings are immutable.
            this.m_level = @object.m_level;
            this.m_message = @object.m_message;
        }

        /// <summary>
        /// インスタンスが所有しているリソースを解放します
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
