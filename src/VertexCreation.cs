using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="VertexCreation" />
    /// </summary>
    public class VertexCreation : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<VertexCreation> _update;
        public DateTime createTime;
        public string createdVertex;
        public string parentGuid;
        public string stageName;
        public bool useParentEndTime;
        public int currentProcessRunningCount;
        public string reason;
        public string machine;
        public string guid;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "VertexCreation";

        /// <summary>
        /// Initializes a new instance of the <see cref="VertexCreation"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{VertexCreation}"/></param>
        public VertexCreation(IUpdateJob<VertexCreation> update)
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
