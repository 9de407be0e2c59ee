/*
 * Base for binary chunk parsers, holding the text encoding used for tags and the byte order that
 * subclasses pass to IOHelper while parsing.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Modbus.Garlavia.AV9000.Diagnostics
{
    public abstract class RiffChunk
    {
        protected const short MaxLabelLength = 20;

        internal abstract void Parse(BinaryReader reader, UInt32 chunkSize);
        internal abstract void Clear();

        /// <summary>
        /// XmlIgnore keeps these settings out of serialized XML.
        /// </summary>
        [XmlIgnore]
        public System.Text.Encoding Encoding_ { get; set; }

        [XmlIgnore]
        public bool BigEndian { get; set; }

        internal RiffChunk(Encoding enc, bool bigEndian)
        {
            Encoding_ = enc;
            BigEndian = bigEndian;
        }
    }
}
