using System.Collections.Generic;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="GraphInfo" />
    /// </summary>
    public class GraphInfo : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<GraphInfo> _update;
        public int derivationCount;
        public List<string> dependencies;
        public string vertexName;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "GraphInfo";

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphInfo"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{GraphInfo}"/></param>
        public GraphInfo(IUpdateJob<GraphInfo> update)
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
