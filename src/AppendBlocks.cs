/*
 * Carries a dropped-block count from the end-of-stream line and applies it to a job through its
 * updater, skipping the update when none was given.
 */
using JobObjectModel;

namespace ProfileStreamParser
{
    public class AppendBlocks : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<AppendBlocks> _update;
        public ulong Dropped;

        public string EventName => "AppendBlocks";

        public AppendBlocks(IUpdateJob<AppendBlocks> update)
        {
            _update = update;
        }

        public void Update(IJob job)
        {
            if (_update != null)
            {
                _update.Update(job, this);
            }
        }
    }
}
