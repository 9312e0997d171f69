/*
 * Wraps one parsed job-manager timing record and hands itself, with the job passed to Update, to
 * its updater.
 */
using JobObjectModel;

namespace ProfileStreamParser
{
    public class JobTiming : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<JobTiming> _update;
        public JobManagerServiceTiming JmTiming;

        public string EventName => "jmtiming";

        public JobTiming(IUpdateJob<JobTiming> update)
        {
            _update = update;
        }

        public void Update(IJob job)
        {
            _update.Update(job, this);
        }
    }
}
