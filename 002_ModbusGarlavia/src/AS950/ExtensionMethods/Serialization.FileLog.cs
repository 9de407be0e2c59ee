/*
 * Converts file log records to and from XML text with XmlSerializer. ToXml serializes an
 * IFileLogRecord as a FileLogRecord into a string, using the given format provider. FromXml parses
 * a string back into FileLogRecord or the subclass chosen by T.
 */
namespace Modbus.Garlavia.AS950.ExtensionMethods
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    using Modbus.Garlavia.AS950.FileLog;

    public static class XmlSerialization
    {
        public static string ToXml(this IFileLogRecord record ,IFormatProvider formatProvider)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FileLogRecord));
            using (var textWriter = new StringWriter(formatProvider))
            using (XmlWriter.Create(textWriter))
            {
                serializer.Serialize(textWriter, record);
                return textWriter.ToString();
            }
        }

        public static T FromXml<T>(string xml)
            where T : FileLogRecord
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StringReader stringReader = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(stringReader))
            {
                // The cast holds because the serializer was built for typeof(T); malformed XML
                // makes Deserialize throw InvalidOperationException.
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
