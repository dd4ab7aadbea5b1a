/*
 * Starts and stops an external process, exposes an OnExit event, and has Dispose.
 */
namespace FOCUSLE.Util
{
    /// <summary>
    /// プロセス管理用インターフェイス
    /// </summary>
    public interface IProcessManager
    {
        event System.EventHandler OnExit;

        void Start();

        void Stop();

        void Dispose();
    }

}
