/*
 * Builds a RuntimeStats event from the process GUID in field 3 and the stats text in field 4; a
 * malformed GUID throws.
 */
using JobObjectModel;
using System;

namespace ProfileStreamParser
{
    public class ParseRuntimeStats : IParseLine
    {
        private readonly IUpdateJob<RuntimeStats> _update = new UpdateRuntimeStats<RuntimeStats>();

        public IParseAction ParseLine(string[] line)
        {
            return new RuntimeStats(_update) { ProcessGuid = Guid.Parse(line[3]), Stats = line[4] };
        }
    }
}
