/*
 * Base for chunk parsers. It holds the text encoding and byte order given at construction, which
 * Parse uses, and XmlIgnore keeps both out of the XML output.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Modbus.Garlavia.BL9000.Diagnostics
{
    public abstract class RiffChunk
    {
        protected const short MaxLabelLength = 20;

        abstract internal void Parse(BinaryReader reader, uint chunkSize);
        abstract internal void Clear();

        [XmlIgnore]
        public Encoding Encoding_ { get; set; }

        [XmlIgnore]
        public bool BigEndian { get; set; }

        internal RiffChunk(Encoding enc, bool bigEndian)
        {
            Encoding_ = enc;
            BigEndian = bigEndian;
        }
    }
}
