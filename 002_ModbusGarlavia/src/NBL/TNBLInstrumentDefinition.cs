/*
 * Builds a full description of an instrument at construction: one data source definition per
 * eDataSourceID, in GetIDList order, which gives six entries including Invalid. ToString nests
 * each source's text one tab deeper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.NBL
{
    public class TNBLInstrumentDefinition
    {
        private IList<TNBLDataSource.TNBLDataSourceDefinition> m_DataSources;

        public TNBLInstrumentDefinition()
        {
            m_DataSources = new List<TNBLDataSource.TNBLDataSourceDefinition>();

            foreach (int item in TNBLDataSource.GetIDList())
            {
                this.m_DataSources.Add(TNBLDataSource.GetDefinition((TNBLDataSource.eDataSourceID)item));
            }
        }


        /// <summary>
        /// Returns the internal list itself, not a copy, so a caller that adds or removes entries
        /// changes this instance.
        /// </summary>
        public IList<TNBLDataSource.TNBLDataSourceDefinition> DataSourceDefinitions
        {
            get { return this.m_DataSources; }
        }

        public override string ToString()
        {
            string[] newLine = { "\r\n" };
            StringBuilder builder = new StringBuilder("DataSourceDefinitions:");

            foreach (var item in m_DataSources)
            {
                string[] temp = item.ToString().Split(newLine, StringSplitOptions.None);
                for (int i = 0; i < temp.Length; i++)
                {
                    builder.Append("\r\n\t");
                    builder.Append(temp[i]);
                }
                builder.Append("\r\n");
            }

            return builder.ToString();
        }
    }
}
