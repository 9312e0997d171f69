/*
 * Reads the dropped-block count from field 2 of the end-of-stream line into an AppendBlocks event.
 */
using System;
using System.Text.RegularExpressions;
using JobObjectModel;

namespace ProfileStreamParser
{
    public class ParseEOF : IParseLine
    {
        /// <summary>
        ///   The <see cref="_droppedBlocksExp" />
        /// </summary>
        static readonly Regex _droppedBlocksExp = new Regex(" (\\d+) ", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private readonly IUpdateJob<AppendBlocks> _update = new UpdateProfileComplete<AppendBlocks>();

        public IParseAction ParseLine(string[] line)
        {
            // The first space-bounded number is taken: for "dropped 12 blocks" the match " 12 "
            // converts to 12, and with no such number the empty match makes the conversion throw.
            return new AppendBlocks(_update) { Dropped = Convert.ToUInt64(_droppedBlocksExp.Match(line[2]).Groups[0].ToString(), System.Globalization.CultureInfo.InvariantCulture) };
        }
    }
}
