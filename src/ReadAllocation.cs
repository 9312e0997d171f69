using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="ReadAllocation" />
    /// </summary>
    public class ReadAllocation : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<ReadAllocation> _update;
        public uint allocation;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "ReadAllocation";

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadAllocation"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{ReadAllocation}"/></param>
        public ReadAllocation(IUpdateJob<ReadAllocation> update)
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
