/*
 * Stores the reference Standard and the list of recorded shots under two separate locks, so each
 * can be used without waiting on the other.
 */
using System.Collections.Generic;

using UnityEngine;

using Coordinate;
using Transfer;

namespace Result
{
    class Manager : Singleton.Template<Manager>
    {
        protected readonly object _async_standard = new object();
        private Standard _standard = new Standard();
        protected readonly object _async_shots = new object();
        private List<Shot> _shots = new List<Shot>();

        /// <summary>
        /// Both getter and setter clone, so a caller never holds the stored instance.
        /// </summary>
        public Standard GetStandard()
        {
            Standard result = new Standard();
            lock (_async_standard) {
                result = _standard.Clone();
            }
            return result;
        }
        public void SetStandard(Standard origin)
        {
            lock (_async_standard) {
                _standard = origin.Clone();
            }
        }
        public void ClearShots()
        {
            lock (_async_shots) {
                _shots.Clear();
            }
        }
        /// <summary>
        /// Returns a new list, so later adds or clears do not change it, but the Shot objects in it
        /// are shared with the store.
        /// </summary>
        public List<Shot> Shots()
        {
            var result = new List<Shot>();
            lock (_async_shots) {
                result = new List<Shot>(_shots);
            }
            return result;
        }
        /// <summary>
        /// The shot is stored as given, not cloned.
        /// </summary>
        public void AdditionShot(Shot origin)
        {
            lock (_async_shots) {
                _shots.Add(origin);
            }
        }
     }
}
