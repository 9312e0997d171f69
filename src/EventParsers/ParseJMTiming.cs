/*
 * Builds a job-manager timing record from a split line: fields 2 to 5 are timestamps, 6 the host
 * name and 7 an optional application id.
 */
using System;
using JobObjectModel;

namespace ProfileStreamParser
{
    public class ParseJMTiming : IParseLine
    {
        private readonly IUpdateJob<JobTiming> _update = new UpdateJMTiming<JobTiming>();

        public IParseAction ParseLine(string[] line)
        {
            // A timestamp field reading "never" becomes DateTime.MaxValue; a line with only seven
            // fields leaves the application id null.
            var jmTiming = new JobManagerServiceTiming
            {
                JobAdmitted = Utilities.ParseCosmosDateTime(line[2], DateTime.MaxValue),
                GraphBuilt = Utilities.ParseCosmosDateTime(line[3], DateTime.MaxValue),
                OutputAvailable = Utilities.ParseCosmosDateTime(line[4], DateTime.MaxValue),
                JobFinished = Utilities.ParseCosmosDateTime(line[5], DateTime.MaxValue),
                Hostname = line[6],
                YarnApplicationId = (line.Length >= 8) ? line[7] : null
            };

            return new JobTiming(_update) { JmTiming = jmTiming };
        }
    }
}
