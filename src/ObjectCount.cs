using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="ObjectCount" />
    /// </summary>
    public class ObjectCount : IParseAction, IJmEvent
    {
        public string Tag;
        public ulong VertexCount;
        public ulong EdgeCount;
        public ulong ExecutionRecordCount;

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "ObjectCount";

        /// <summary>
        /// The Update
        /// </summary>
        /// <param name="job">The job<see cref="IJob"/></param>
        public void Update(IJob job)
        {
        }
    }
}
