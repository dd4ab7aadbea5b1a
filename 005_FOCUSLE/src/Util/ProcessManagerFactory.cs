/*
 * Creates a new ProcessManager for each request, letting callers depend on IProcessManagerFactory;
 * creation throws if the executable does not exist.
 */
using System.Collections.Generic;

namespace FOCUSLE.Util
{
    public class ProcessManagerFactory : IProcessManagerFactory
    {
        public IProcessManager CreateProcessManager(string exePath, List<string> args = null, int exit_timeout_ms = 1000)
            => new ProcessManager(exePath, args, exit_timeout_ms);
    }
}
