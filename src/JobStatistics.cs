using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="JobStatistics" />
    /// </summary>
    public class JobStatistics : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<JobStatistics> _update;
        public ulong IntermediateDataSize;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "JobStatistics";

        /// <summary>
        /// Initializes a new instance of the <see cref="JobStatistics"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{JobStatistics}"/></param>
        public JobStatistics(IUpdateJob<JobStatistics> update)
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
