/*
 * Holds the shared state for one shot: the shot measurements, the carry and total positions
 * reported on each physics step, and a set of completion callbacks. Each group sits behind its own
 * lock. Shot data is cloned on the way in and on the way out. Carry and Run derive distances from
 * the stored positions.
 */
using Singleton;
using UnityEngine;

using Form.Windows.DLL.CBindings;

namespace Trajectory
{

    public class Manager : Template<Manager>
    {
        public delegate void DelegateComplete();

        private ShotData _shot_data = new ShotData();
        private readonly object _async_shot_data = new object();

        private Vector3 _carry_position = new Vector3();
        private Vector3 _total_position = new Vector3();


        protected readonly object _async_complete = new object();
        private DelegateComplete _complete = null;

        public void Initialize()
        {
            lock (this._async_shot_data) 
            {
                // The positions are reset as well, so Carry and Run read zero until new positions
                // arrive.
                this._shot_data = new ShotData();
                this._carry_position = new Vector3();
                this._total_position = new Vector3();
            }
        }
        public ShotData ShotData()
        {
            var shotData = new ShotData();
            lock (this._async_shot_data)
            {
                // Returns a clone, so a caller can change its copy without affecting the stored
                // data.
                shotData = this._shot_data.Clone();
            }
            return shotData;
        }
        public void ShotData(ShotData value)
        {
            lock (this._async_shot_data) 
            {
                this._shot_data = value.Clone();
            }
        }

        /// <summary>
        /// Total is set as well, so Run stays zero until the first TotalPosition call after
        /// touch-down.
        /// </summary>
        public void CarryPosition(Vector3 value)
        {
            lock (this._async_shot_data) 
            {
                this._carry_position = value;
                this._total_position = value;
            }
        }

        public void TotalPosition(Vector3 value)
        {
            lock (this._async_shot_data) 
            {
                this._total_position = value;
            }
        }

        public float Carry()
        {
            var value = 0.0f;
            lock (this._async_shot_data) 
            {
                // Distance from the coordinate origin: a carry position of (3, 4, 0) gives 5.
                value = (float)System.Math.Sqrt(System.Math.Pow(this._carry_position.x, 2) + System.Math.Pow(this._carry_position.y, 2) + System.Math.Pow(this._carry_position.z, 2));
            }
            return value;
        }
        public float Run()
        {
            var value = 0.0f;
            lock (this._async_shot_data)
            {
                // Distance from the carry point to the total point: carry (3, 4, 0) and total (6,
                // 8, 0) give 5.
                var position = this._total_position - this._carry_position;
                value = (float)System.Math.Sqrt(System.Math.Pow(position.x, 2) + System.Math.Pow(position.y, 2) + System.Math.Pow(position.z, 2));
            }
            return value;
        }

        public void AttachComplete(DelegateComplete value)
        {
            lock (this._async_complete) 
            {
                // Attaching the same delegate twice makes it run twice per call; each
                // DetachComplete removes one instance.
                this._complete += value;
            }
        }

        public void DetachComplete(DelegateComplete value)
        {
            lock (this._async_complete) 
            {
                this._complete -= value;
            }
        }

        public void CallComplete() 
        {
            lock (this._async_complete) 
            {
                if(null == this._complete)
                {
                    return;
                }
                // Handlers run while the lock is held, so Attach or Detach from another thread
                // waits until they return. On the same thread the lock is re-entrant.
                this._complete();
            }
        }
    }
}
