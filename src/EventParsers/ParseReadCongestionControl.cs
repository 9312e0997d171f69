/*
 * Builds a congestion sample from a split line: time from field 1, target degree of parallelism
 * from field 4, and a back-off flag from field 6.
 */
using JobObjectModel;
using System;
using System.Globalization;

namespace ProfileStreamParser
{
    public class ParseReadCongestionControl : IParseLine
    {
        private readonly IUpdateJob<CongestionController> _update = new UpdateCongestionControl<CongestionController>();

        public IParseAction ParseLine(string[] line)
        {
            // Exact, case-sensitive match; any other action text leaves both flags false, and at
            // most one of them can be true.
            bool backOffDopInsideWindow = (line[6].Equals("BackOffDOPInsideWindow"));
            bool backOffDopOutsideWindow = (line[6].Equals("BackOffDOPOutsideWindow"));
            return new CongestionController(_update)
            {
                SampleTime = Utilities.ParseCosmosDateTime(line[1]),
                TargetDoP = UInt32.Parse(line[4], CultureInfo.InvariantCulture),
                BackoffDOPInsideWindow = backOffDopInsideWindow,
                BackoffDOPOutsideWindow = backOffDopOutsideWindow
            };
        }
    }
}
