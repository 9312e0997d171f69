/*
 * Builds a JobYield from start and end times in fields 2 and 3 and details in field 4; both times
 * use the strict parse, which rejects "never".
 */
using JobObjectModel;

namespace ProfileStreamParser
{
    public class ParseJobYield : IParseLine
    {
        private readonly IUpdateJob<JobYield> _update = new UpdateJobYield<JobYield>();

        public IParseAction ParseLine(string[] line)
        {
            return new JobYield(_update) { YieldStartTime = Utilities.ParseCosmosDateTime(line[2]), YieldEndTime = Utilities.ParseCosmosDateTime(line[3]), Details = line[4] };
        }
    }
}
