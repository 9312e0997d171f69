using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="GraphGeneration" />
    /// </summary>
    public class GraphGeneration : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<GraphGeneration> _update;
        public DateTime StartTime;
        public DateTime EndTime;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "GraphGeneration";

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphGeneration"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{GraphGeneration}"/></param>
        public GraphGeneration(IUpdateJob<GraphGeneration> update)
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
