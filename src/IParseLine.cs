/*
 * Contract for turning one line, split into fields, into an event.
 */
using JobObjectModel;

namespace ProfileStreamParser
{
    public interface IParseLine
    {
        IParseAction ParseLine(string[] line);
    }
}
