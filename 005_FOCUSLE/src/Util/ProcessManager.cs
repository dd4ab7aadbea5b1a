/*
 * Wraps one external executable as a Process. The constructor checks the file exists and prepares
 * start options, Start launches it, Stop waits for it to end and kills it after a timeout, and
 * Dispose stops and releases it. Launch failures surface as ProcessManagerException, and the
 * process's exit is re-raised as OnExit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace FOCUSLE.Util
{
    public class ProcessManagerException : ApplicationException
    {
        public ProcessManagerException(string message) : base(message) { }
    }

    public class ProcessManagerFileNotFoundException : ProcessManagerException
    {
        public ProcessManagerFileNotFoundException(string exePath) : base(exePath + " not found") { }
    }

    public class ProcessManager : IProcessManager, IDisposable
    {
        private readonly Process process;
        private readonly int exitTimeoutMS;

        public event EventHandler OnExit;

        public ProcessManager(string exePath, List<string> args = null, int exit_timeout_ms = 1000)
        {
            string full_path = Path.GetFullPath(exePath);
            if (!File.Exists(full_path))
            {
                throw new ProcessManagerFileNotFoundException(full_path);
            }

            ProcessStartInfo start_info = new ProcessStartInfo
            {
                FileName = full_path,
                UseShellExecute = true,
                WorkingDirectory = Path.GetDirectoryName(full_path)
            };
            if (null != args)
            {
                // Arguments are joined with single spaces and no quoting, so the caller must quote
                // any argument that contains a space.
                start_info.Arguments = String.Join(" ", args);
            }

            process = new Process
            {
                StartInfo = start_info,
                EnableRaisingEvents = true
            };

            // Exited fires only because EnableRaisingEvents is set, and it arrives on a
            // thread-pool thread, so OnExit handlers must marshal to the UI themselves.
            process.Exited += OnProcessExit;
            exitTimeoutMS = exit_timeout_ms;
        }

        private void OnProcessExit(object sender, EventArgs e)
        {
            OnExit?.Invoke(this, e);
        }

        public void Start()
        {
            try
            {
                process.Start();
            }
            catch (Exception e)
            {
                throw new ProcessManagerException(e.Message);
            }
        }

        public void Stop()
        {
            if (process.HasExited)
            {
                return;
            }
            // Nothing asks the process to close; it gets exitTimeoutMS (1000 ms by default) to end
            // on its own before being killed. Start must have run first, since HasExited throws
            // when no process was started.
            if (!process.WaitForExit(exitTimeoutMS))
            {
                process.Kill();
            }
        }

        public void Dispose()
        {
            Stop();
            process.Close();
            process.Dispose();
        }
    }
}
