/*
 * Turns the XML held in field 2 of a line into an Algebra event whose content is the same document
 * re-indented with tabs and newline characters.
 */
using JobObjectModel;
using System.IO;
using System.Text;
using System.Xml;

namespace ProfileStreamParser
{
    public class ParseAlgebra : IParseLine
    {
        /// <summary>
        /// One updater instance is shared by every Algebra this parser creates.
        /// </summary>
        private readonly IUpdateJob<Algebra> _update = new UpdateAlgebra<Algebra>();

        public IParseAction ParseLine(string[] line)
        {
            var sb = new StringBuilder();

            // External resolution is off and DTDs are ignored, so loading reads only the given
            // text; malformed XML throws here.
            var doc = new XmlDocument {XmlResolver = null};
            var settings = new XmlReaderSettings {XmlResolver = null, DtdProcessing = DtdProcessing.Ignore};
            using (var reader = XmlReader.Create(new StringReader(line[2]), settings))
            {
                doc.Load(reader);
            }

            var xmlWriterSettings = new XmlWriterSettings { Indent = true, IndentChars = "\t", NewLineChars = "\n", NewLineHandling = NewLineHandling.Replace };
            using (var xmlWriter = XmlWriter.Create(sb, xmlWriterSettings))
            {
                doc.Save(xmlWriter);
            }
            var rawXml = sb.ToString();
            return new Algebra(_update) { AlgebraContent = rawXml };
        }
    }
}
