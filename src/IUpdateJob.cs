/*
 * Applies a parsed event of type T to a job.
 */
using JobObjectModel;

namespace ProfileStreamParser
{
    public interface IUpdateJob<T>
    {
        void Update(IJob job, T action);
    }
}
