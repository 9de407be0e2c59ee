/*
 * Holds one measurement channel: a type code, a label and its samples as boxed values.
 * Measurements.Parse fills the internal list directly from the binary file. ReadXml and WriteXml
 * convert the samples to and from one space-separated text element with en-US formatting, and the
 * type code chooses the CLR type each value is parsed into.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.BL9000.Diagnostics
{
    public class MeasRecord : IXmlSerializable
    {
        /// <summary>
        /// Internal so Measurements can add parsed samples and read them for its text output. When
        /// it is filled by Parse or ReadXml with a known type code, each entry is boxed as the CLR
        /// type that matches DataType.
        /// </summary>
        internal List<object> m_Data = new List<object>();

        public eDataType DataType { get; set; }
        public String  Label   { get; set; }
        public int      DataCount { get { return m_Data.Count; } }
        public object[] GetDataArray() { return m_Data.ToArray(); }
        public object   GetData(int index)  { return m_Data[index]; }
        public IList<object> DataList { get { return m_Data.AsReadOnly(); } }


        internal void Clear()
        {
            DataType = eDataType.eInt16;
            Label = string.Empty;

            m_Data.Clear();
        }

        /// <summary>
        /// Codes outside the five listed ones map to object.
        /// </summary>
        private static System.Type GetType(eDataType dataType)
        {
            switch (dataType)
            {
                case eDataType.eInt16:
                     return typeof(Int16);
                case eDataType.eInt32:
                     return typeof(Int32);
                case eDataType.eUInt16:
                     return typeof(UInt16);
                case eDataType.eUInt32:
                     return typeof(UInt32);
                case eDataType.eFloat32:
                     return typeof(Single);
            }
            return typeof(object);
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
            reader.ReadStartElement("MeasRecord");
            if (!isEmpty)
            {
                // DataType is stored as its integer code, so a code with no enum name is still
                // written back unchanged.
                DataType = (eDataType) Int32.Parse(reader.ReadElementString("DataType"), culture);
                Label = reader.ReadElementString("Label");

                reader.MoveToContent();
                isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement("DataRecords");
                if (!isEmpty)
                {
                    Type dataType = GetType(DataType);
                    // Splitting on single spaces and dropping empty entries makes repeated spaces
                    // harmless. An item that does not parse as the mapped type makes
                    // Convert.ChangeType throw.
                    foreach (String item in reader.ReadString().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        m_Data.Add(Convert.ChangeType(item, dataType, culture));
                    }
                    reader.ReadEndElement();
                }
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("DataType", ((int)DataType).ToString(culture));
            writer.WriteElementString("Label", Label);

            writer.WriteStartElement("DataRecords");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < m_Data.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(" ");
                }
                // With en-US formatting, a Single 1.5 is written as 1.5, never 1,5, which matches
                // what ReadXml parses.
                sb.Append(Convert.ToString(m_Data[i], culture));
            }
            writer.WriteString(sb.ToString());
            writer.WriteEndElement();
        }
        #endregion
    }
}
