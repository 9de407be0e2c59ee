/*
 * Holds one labelled float statistic. It writes itself to XML as Value and Label elements and
 * reads them back in the same order, with en-US number formatting.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.BL9000.Diagnostics
{
    public class StatRecord : IXmlSerializable
    {
        public float Value { get; set; }
        public string Label { get; set; }

        internal StatRecord()
        {
            Value = 0;
            Label = String.Empty;
        }

        internal StatRecord(float value, String label)
        {
            Value = value;
            Label = label;
        }

        #region XML methods

        public XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(XmlReader reader)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement("StatRecord");
            if (!isEmpty)
            {
                // Parsing with en-US reads a value such as 2.5 the same way under any current
                // culture; text that is not a number makes float.Parse throw.
                Value = float.Parse(reader.ReadElementString("Value"), culture);
                Label = reader.ReadElementString("Label");
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("Value", Value.ToString(culture));
            writer.WriteElementString("Label", Label);
        }
        #endregion
    }
}
