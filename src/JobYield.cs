using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="JobYield" />
    /// </summary>
    public class JobYield : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<JobYield> _update;
        public DateTime YieldStartTime;
        public DateTime YieldEndTime;
        public string Details;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "JobYield";

        /// <summary>
        /// Initializes a new instance of the <see cref="JobYield"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{JobYield}"/></param>
        public JobYield(IUpdateJob<JobYield> update)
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
