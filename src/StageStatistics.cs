using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="StageStatistics" />
    /// </summary>
    public class StageStatistics : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<StageStatistics> _update;
        public string StageName;
        public uint MaxVertexOverallDop;
        public uint AverageOfVertexMaxDops;
        public uint AverageOfVertexOverallDops;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "StageStatistics";

        /// <summary>
        /// Initializes a new instance of the <see cref="StageStatistics"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{StageStatistics}"/></param>
        public StageStatistics(IUpdateJob<StageStatistics> update)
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
