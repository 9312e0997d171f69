using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="OutputCreation" />
    /// </summary>
    public class OutputCreation : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<OutputCreation> _update;
        public DateTime StartTime;
        public DateTime EndTime;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "OutputCreation";

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputCreation"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{OutputCreation}"/></param>
        public OutputCreation(IUpdateJob<OutputCreation> update)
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
