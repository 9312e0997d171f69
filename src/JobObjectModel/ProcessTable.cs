using System;
using System.Collections.Generic;

namespace JobObjectModel
{
    /// <summary>
    ///     the job's processes by Guid, with the actions deferred until their process is added
    /// </summary>
    public class ProcessTable
    {
        private readonly Dictionary<Guid, Process> _processes = new Dictionary<Guid, Process>();
        private readonly Dictionary<Guid, List<Action<Process>>> _deferred = new Dictionary<Guid, List<Action<Process>>>();

        public Process this[Guid guid]
        {
            get { return this._processes[guid]; }
            set { this._processes[guid] = value; }
        }

        public bool ContainsKey(Guid guid)
        {
            return this._processes.ContainsKey(guid);
        }

        /// <returns>the stored process, else a new one with that Guid, stored</returns>
        public Process GetOrCreateProcessByGuid(Guid guid)
        {
            Process process;
            if (!this._processes.TryGetValue(guid, out process))
            {
                process = new Process() { Guid = guid };
                this._processes[guid] = process;
            }

            return process;
        }

        /// <summary>
        ///     stores the process, also over a key that is there, then runs the actions deferred for it
        /// </summary>
        public void Add(Guid guid, Process process)
        {
            this._processes[guid] = process;

            List<Action<Process>> actions;
            if (this._deferred.Remove(guid, out actions))
            {
                actions.ForEach(action => action(process));
            }
        }

        /// <summary>
        ///     runs the action on the stored process at once, else when Add stores it
        /// </summary>
        public void ExecuteDeferred(Guid guid, Action<Process> action)
        {
            Process process;
            if (this._processes.TryGetValue(guid, out process))
            {
                action(process);
                return;
            }

            List<Action<Process>> actions;
            if (!this._deferred.TryGetValue(guid, out actions))
            {
                actions = new List<Action<Process>>();
                this._deferred[guid] = actions;
            }

            actions.Add(action);
        }
    }
}
