using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="InputUnavailable" />
    /// </summary>
    public class InputUnavailable : IParseAction, IJmEvent
    {
        private readonly IUpdateJob<InputUnavailable> _update;
        public string guid;
        public string stream;
        public string message;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "InputUnavailable";

        /// <summary>
        /// Initializes a new instance of the <see cref="InputUnavailable"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{InputUnavailable}"/></param>
        public InputUnavailable(IUpdateJob<InputUnavailable> update)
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
