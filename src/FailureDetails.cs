using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="FailureDetails" />
    /// </summary>
    public class FailureDetails : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<FailureDetails> _update;
        public string guid;
        public string status;
        public string failureType;
        public string exitCode;
        public string errorString;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "FailureDetails";

        /// <summary>
        /// Initializes a new instance of the <see cref="FailureDetails"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{FailureDetails}"/></param>
        public FailureDetails(IUpdateJob<FailureDetails> update)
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
