/*
 * Creates a process manager for an executable, optional arguments and exit timeout (default 1000).
 */
using System.Collections.Generic;

namespace FOCUSLE.Util
{
    public interface IProcessManagerFactory
    {
        IProcessManager CreateProcessManager(string exePath, List<string> args = null, int exit_timeout_ms = 1000);
    }
}
