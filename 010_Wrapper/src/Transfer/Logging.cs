namespace Wrapper.Transfer
{
    /// <summary>
    /// 転送するログを保持する
    /// </summary>
    public class Logging : Wrapper.Logging.Derive
    {
        /// <summary>
        /// ログの情報レベル (Wrapper.Logging.Level と同じ値の並び)
        /// </summary>
        public LoggingLevel Target
        {
            get
            {
                return (LoggingLevel)this.Level;
            }
        }

        /// <summary>
        /// 情報レベルを更新します
        /// </summary>
        public void Update(LoggingLevel level)
        {
            this.Level = (Wrapper.Logging.Level)level;
        }
    }
}
