using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Modbus.Garlavia.FS950.FileLog;

namespace Modbus.Garlavia.FS950.ExtensionMethods
{
    /// <summary>
    /// Serializes and deserializes file log records to xml strings.
    /// </summary>
    public static class XmlSerialization
    {
        /// <summary>
        /// Serializes an object to an Xml string.
        /// </summary>
        /// <param name="record">The record object.</param>
        /// <param name="formatProvider">The format provider of the string writer.</param>
        /// <returns>The Xml string.</returns>
        public static string ToXml(this IFileLogRecord record, IFormatProvider formatProvider)
        {
            // Serializes as the concrete FileLogRecord type. A record whose runtime type is some
            // other IFileLogRecord implementation makes Serialize throw.
            XmlSerializer serializer = new XmlSerializer(typeof(FileLogRecord));
            using (StringWriter writer = new StringWriter(formatProvider))
            using (XmlWriter xmlWriter = XmlWriter.Create(writer))
            {
                // This writes to the StringWriter, not to xmlWriter, so XmlWriter settings have no
                // effect. formatProvider only shapes the StringWriter.
                serializer.Serialize(writer, record);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Deserializes an Xml string to an object.
        /// </summary>
        /// <typeparam name="T">The type of object to deserialize.</typeparam>
        /// <param name="xml">The Xml string.</param>
        /// <returns>The deserialized object.</returns>
        public static T FromXml<T>(string xml)
            where T : FileLogRecord
        {
            // T is limited to FileLogRecord and its subclasses, so the XML root must match T's
            // serialized name.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(xml)))
                return (T)serializer.Deserialize(xmlReader);
        }
    }
}
