/*
 * Wraps field 2 of a line, unchanged, as the message of a JobError event.
 */
using JobObjectModel;

namespace ProfileStreamParser
{
    public class ParseJobError : IParseLine
    {
        private readonly IUpdateJob<JobError> _update = new UpdateJobError<JobError>();

        public IParseAction ParseLine(string[] line)
        {
            return new JobError(_update) { Error = line[2] };
        }
    }
}
