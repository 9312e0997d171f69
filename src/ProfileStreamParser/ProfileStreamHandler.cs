/*
 * Routes each comma-separated profile stream line to a parser chosen by the line's first field.
 * Default builds a handler with a fixed set of keyword-to-parser registrations, and AddParser can
 * extend that set. ParseProfileStreamLine splits the line, looks up the first field and returns
 * the chosen parser's result.
 */
using System;
using System.Collections.Generic;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    ///     register parsefunc for different head word.
    /// </summary>
    public class ProfileStreamHandler
    {
        /// <summary>
        ///     build default handler
        /// </summary>
        /// <returns>Default handler</returns>
        public static ProfileStreamHandler Default()
        {
            // Each call builds a new handler, so separate handlers never share a parser table.
            ProfileStreamHandler handler = new ProfileStreamHandler();
            handler.AddParser("graph", new ParseGraphInfo());
            handler.AddParser("creation", new ParseVertexCreation());
            handler.AddParser("inputUnavailable", new ParseInputUnavailable());
            handler.AddParser("vertexFailureDetails", new ParseFailureDetails());
            handler.AddParser("timing", new ParseApplyTiming());
            handler.AddParser("stagestats", new ParseStageStatistics());
            handler.AddParser("machine", new ParseMachineNameMap());
            handler.AddParser("allocation", new ParseReadAllocation());
            // This key contains a space, which still matches because lines are split only on
            // commas.
            handler.AddParser("object counts", new ParseObjectCount());
            handler.AddParser("graphGeneration", new ParseGraphGeneration());
            handler.AddParser("outputCreation", new ParseOutputCreation());
            handler.AddParser("stats", new ParseJobStatistics());
            handler.AddParser("EndOfFile", new ParseEOF());
            handler.AddParser("congestionControl", new ParseReadCongestionControl());
            handler.AddParser("jobYield", new ParseJobYield());
            handler.AddParser("runtimestats", new ParseRuntimeStats());
            handler.AddParser("jmtiming", new ParseJMTiming());
            handler.AddParser("algebra", new ParseAlgebra());
            handler.AddParser("jobError", new ParseJobError());

            return handler;
        }

        /// <param name="identifier"> id of parse </param>
        /// <param name="parser"> concrete parse class </param>
        public void AddParser(string identifier, IParseLine parser)
        {
            // Dictionary.Add throws on a repeated identifier, so a keyword can be registered only
            // once per handler.
            this._parseLines.Add(identifier, parser);
        }

        /// <param name="line"> one parse item </param>
        /// <returns>Concrete current parse element, if do not have parse, return null</returns>
        public IParseAction ParseProfileStreamLine(string line)
        {
            // Split always returns at least one element, so index 0 exists even for an empty line.
            // For example, "timing,a,b" becomes ["timing","a","b"] and is looked up under
            // "timing".
            var splitLine = line.Split(',');
            IParseLine parser;

            if (this._parseLines.TryGetValue(splitLine[0], out parser))
            {
                // The parser receives the whole array, keyword included at index 0.
                return parser.ParseLine(splitLine);
            }

            // Callers must handle null, which means no parser is registered for the first field.
            return null;
        }

        /// <summary>
        /// Uses the default ordinal comparer, so keyword matching is case-sensitive.
        /// </summary>
        private readonly Dictionary<string, IParseLine> _parseLines = new Dictionary<string, IParseLine>();
    }
}
