using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="CongestionController" />
    /// </summary>
    public class CongestionController : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<CongestionController> _update;
        public DateTime SampleTime;
        public uint TargetDoP;
        public bool BackoffDOPInsideWindow;
        public bool BackoffDOPOutsideWindow;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "CongestionController";

        /// <summary>
        /// Initializes a new instance of the <see cref="CongestionController"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{CongestionController}"/></param>
        public CongestionController(IUpdateJob<CongestionController> update)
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
