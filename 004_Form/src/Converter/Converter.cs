/*
 * Manager is a process-wide single instance that fronts one Worker and takes the same private lock
 * for every call, so that handler registration, start, stop, enqueue and dispose from different
 * threads happen one at a time. Start hands the worker a SynchronizationContext before starting
 * it. ExitArgs and DisplayArgs are empty event payloads with shallow Clone helpers. Signal raises
 * a named, machine-wide kernel event so that another process waiting on that name is released.
 */
using System;
using System.Threading;

namespace Converter
{
    using Event;
    
    /// <summary>
    /// Each public member is a thin wrapper that forwards its argument unchanged to the matching
    /// Worker method while holding _async_worker, so Manager adds only serialization around the
    /// worker.
    /// </summary>
    public class Manager : Singleton.Template<Manager>, IDisposable
    {
        /// <summary>
        /// A private lock object, rather than this, keeps outside code from taking the same lock
        /// and blocking the manager.
        /// </summary>
        readonly Object _async_worker = new Object();
        readonly Worker _worker = new Worker();

        public Manager() {  }
        /// <summary>
        /// Runs under the lock, so it waits for any Start, Stop or Enqueue already in progress
        /// before disposing the worker.
        /// </summary>
        public void Dispose()
        {
            lock (_async_worker)
            {
                this._worker.Dispose();
            }
        }

        /// <summary>
        /// The Register/Release and Attach/Detach methods below come in pairs that take the same
        /// delegate type and only forward it to the worker.
        /// </summary>
        public void RegisterExitHandler(EventHandler<ExitArgs> origin)
        {
            lock (_async_worker)
            {
                this._worker.RegisterExitHandler(origin);
            }
        }
        public void ReleaseExitHandler(EventHandler<ExitArgs> origin)
        {
            lock (_async_worker)
            {
                this._worker.ReleaseExitHandler(origin);
            }
        }

        public void RegisterDisplayHandler(EventHandler<DisplayArgs> origin)
        {
            lock (_async_worker)
            {
                this._worker.RegisterDisplayHandler(origin);
            }
        }
        public void ReleaseDisplayHandler(EventHandler<DisplayArgs> origin)
        {
            lock (_async_worker)
            {
                this._worker.ReleaseDisplayHandler(origin);
            }
        }

        public void AttachCamera(Worker.DelegateCamera value)
        {
            lock (_async_worker)
            {
                this._worker.AttachCamera(value);
            }
        }
        public void DetachCamera(Worker.DelegateCamera value)
        {
            lock (_async_worker)
            {
                this._worker.DetachCamera(value);
            }
        }
        
        public void AttachEquipment(Worker.DelegateEquipment value)
        {
            lock (_async_worker)
            {
                this._worker.AttachEquipment(value);
            }
        }
        public void DetachEquipment(Worker.DelegateEquipment value)
        {
            lock (_async_worker)
            {
                this._worker.DetachEquipment(value);
            }
        }        

        public void AttachActive(Worker.DelegateActive origin)
        {
            lock (_async_worker)
            {
                this._worker.AttachActive(origin);
            }
        }
        public void DetachActive(Worker.DelegateActive origin)
        {
            lock (_async_worker)
            {
                this._worker.DetachActive(origin);
            }
        }

        public void AttachArrangement(Worker.DelegateArrangement origin)
        {
            lock(_async_worker)
            {
                this._worker.AttachArrangement(origin);
            }
        }
        public void DetachArrangement(Worker.DelegateArrangement origin)
        {
            lock (_async_worker)
            {
                this._worker.DetachArrangement(origin);
            }
        }

        public void AttachStandard (Worker.DelegateStandard origin)
        {
            lock(_async_worker)
            {
                this._worker.AttachStandard(origin);
            }
        }
        public void DetachStandard(Worker.DelegateStandard origin)
        {
            lock (_async_worker)
            {
                this._worker.DetachStandard(origin);
            }
        }

        public void AttachResultClear(Worker.DelegateResultClear value)
        {
            lock (_async_worker)
            {
                this._worker.AttachResultClear(value);
            }
        }
        public void DetachResultClear(Worker.DelegateResultClear value)
        {
            lock (_async_worker)
            {
                this._worker.DetachResultClear(value);
            }
        }

        public void AttachResultUpdate(Worker.DelegateResultUpdate value)
        {
            lock (_async_worker)
            {
                this._worker.AttachResultUpdate(value);
            }
        }
        public void DetachResultUpdate(Worker.DelegateResultUpdate value)
        {
            lock (_async_worker)
            {
                this._worker.DetachResultUpdate(value);
            }
        }

        public void AttachNoticeEcoMode(Worker.DelegateNoticeEcoMode value)
        {
            lock (_async_worker)
            {
                this._worker.AttachNoticeEcoMode(value);
            }
        }
        public void DetachNoticeEcoMode(Worker.DelegateNoticeEcoMode value)
        {
            lock (_async_worker)
            {
                this._worker.DetachNoticeEcoMode(value);
            }
        }

        public void AttachNoticeAiClubChange(Worker.DelegateNoticeAiClubChange value)
        {
            lock (_async_worker)
            {
                this._worker.AttachNoticeAiClubChange(value);
            }
        }
        public void DetachNoticeAiClubChange(Worker.DelegateNoticeAiClubChange value)
        {
            lock (_async_worker)
            {
                this._worker.DetachNoticeAiClubChange(value);
            }
        }
        
        /// <summary>
        /// Context is assigned before Start inside one lock, so the worker already has the context
        /// when it starts and no other call can slip in between the two steps.
        /// </summary>
        public void Start(SynchronizationContext context)
        {
            lock (_async_worker)
            {
                this._worker.Context = context;
                this._worker.Start();
            }
        }
        public void Stop()
        {
            lock (_async_worker)
            {
                this._worker.Stop();
            }
        }
        /// <summary>
        /// The same array reference is passed on without a copy, so a caller that changes the array
        /// afterwards changes what the worker holds.
        /// </summary>
        public void Enqueue(byte[] value)
        {
            lock (_async_worker)
            {
                this._worker.Enqueue(value);
            }
        }
    }
}

namespace Converter
{
    /// <summary>
    /// Names of the signals the converter sets for the processing side.
    /// </summary>
    public enum Control
    {
        ProjectorManagerStart,
    }
}

namespace Converter.Event
{
    public class ExitArgs : EventArgs
    {
        public ExitArgs() { }

        /// <summary>
        /// MemberwiseClone makes a shallow copy; since the class declares no fields, the clone is
        /// just a new empty instance of the same type.
        /// </summary>
        public ExitArgs Clone() => (ExitArgs)this.MemberwiseClone();
    }
    public class DisplayArgs : EventArgs
    {
        public DisplayArgs() { }

        public DisplayArgs Clone() => (DisplayArgs)this.MemberwiseClone();
    }

    // ---------------------------------------------------------------------------------
    // Signal
    // - process간 통신을 위한 도구 중 하나입니다.
    // ---------------------------------------------------------------------------------
    class Signal
    {
        /// <summary>
        /// The Global\ prefix puts the event in the machine-wide namespace, so processes in other
        /// sessions that use the same name see the same kernel object.
        /// </summary>
        const string ConstHandleTitle = @"Global\";

        public Signal()
        {
        }

        public void Set (string name)
        {
            // If an event with this name already exists it is opened, and the initial state false
            // only matters when the event is newly created. The constructor throws if the name
            // belongs to a different kind of object or access is denied.
            EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.ManualReset, Signal.ConstHandleTitle + name);
            // Manual reset keeps the event signaled after Set, so every process waiting on the
            // name is released, and later waiters also pass while the event stays set.
            handle.Set();
        }
    }
}
