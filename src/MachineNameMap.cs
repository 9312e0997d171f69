using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    public class MachineNameMap : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<MachineNameMap> _update;
        public string Guid;
        public string Machine;
        public string YarnContainerId;
        public string VertexName;
        public string VertexVersion;
        public string YarnContainerInstanceId;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "MachineNameMap";

        /// <summary>
        /// Initializes a new instance of the <see cref="MachineNameMap"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{MachineNameMap}"/></param>
        public MachineNameMap(IUpdateJob<MachineNameMap> update)
        {
            _update = update;
        }

        /// <summary>
        /// The Update
        /// </summary>
        /// <param name="job">The job<see cref="IJob"/></param>
        public void Update(IJob job)
        {
            _update.Update(job, this);
        }
    }
}
