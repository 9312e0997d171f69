/*
 * Holds one job error message and passes it to its updater, which applies it to the job given to
 * Update.
 */
using JobObjectModel;

namespace ProfileStreamParser
{
    public class JobError : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<JobError> _update;
        public string Error;

        public string EventName => "jobError";

        public JobError(IUpdateJob<JobError> update)
        {
            _update = update;
        }

        public void Update(IJob job)
        {
            _update.Update(job, this);
        }
    }
}
