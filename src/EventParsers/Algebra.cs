using JobObjectModel;

namespace ProfileStreamParser
{
    public class Algebra : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<Algebra> _update;
        public string AlgebraContent;

        /// <summary>
        /// Get the event name for this type of event
        /// </summary>
        public string EventName => "algebra";

        public Algebra(IUpdateJob<Algebra> update)
        {
            _update = update;
        }

        public void Update(IJob job)
        {
            _update.Update(job, this);
        }
    }
}
