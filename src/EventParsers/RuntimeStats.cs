using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="RuntimeStats" />
    /// </summary>
    public class RuntimeStats : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<RuntimeStats> _update;
        public Guid ProcessGuid;
        public string Stats;

        public string EventName => "runtimestats";

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeStats"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{RuntimeStats}"/></param>
        public RuntimeStats(IUpdateJob<RuntimeStats> update)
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
