/*
 * Lists the places data can come from, the logger itself and four sensor ports, along with the
 * sensor types each can carry. GetDefinition pairs GetName with one TNBLSensorTypes definition for
 * each entry of GetSensorTypeList. GetIDList enumerates every source id so that a whole instrument
 * can be described, as TNBLInstrumentDefinition does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.NBL
{
    public static class TNBLDataSource
    {
        /// <summary>
        /// Invalid sits at 255, apart from the real sources 0 to 4, yet Enum.GetValues still
        /// includes it. GetIDList therefore returns six ids, in the order 0, 1, 2, 3, 4, 255.
        /// </summary>
        public enum eDataSourceID
        {
            Logger = 0,
            Port1 = 1,
            Port2 = 2,
            Port3 = 3,
            Port4 = 4,

            Invalid = 255,
        }

        public struct TNBLDataSourceDefinition
        {
            public eDataSourceID DataSourceID;
            public string Name;
            public IList<TNBLSensorTypes.TNBLSensorTypeDefinition> SensorDefinitions;

            /// <summary>
            /// Uses the same split-and-tab scheme as the parameter definition: each sensor
            /// definition's lines are indented one tab under the header. Nesting this output in
            /// TNBLInstrumentDefinition adds a further tab per level.
            /// </summary>
            public override string ToString()
            {
                string[] newLine = { "\r\n" };
                StringBuilder builder = new StringBuilder();

                builder.AppendFormat("DataSourceID: {0}", DataSourceID);
                builder.AppendFormat("\r\nName: '{0}'", Name);

                builder.Append("\r\nSensorDefinitions:");
                if (SensorDefinitions != null)
                {
                    foreach (var item in SensorDefinitions)
                    {
                        string[] temp = item.ToString().Split(newLine, StringSplitOptions.None);
                        for (int i = 0; i < temp.Length; i++)
                        {
                            builder.Append("\r\n\t");
                            builder.Append(temp[i]);
                        }
                        builder.Append("\r\n");
                    }
                }

                return builder.ToString();
            }
        }

        public static IList<int> GetIDList()
        {
            IList<int> list = new List<int>();

            foreach (int item in Enum.GetValues(typeof(eDataSourceID)))
            {
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Sensor definitions follow GetSensorTypeList's order. Invalid gets its name but an empty
        /// sensor list.
        /// </summary>
        public static TNBLDataSourceDefinition GetDefinition(eDataSourceID dataSourceID)
        {
            TNBLDataSourceDefinition definition = new TNBLDataSourceDefinition();
            definition.DataSourceID = dataSourceID;
            definition.Name = GetName(dataSourceID);

            definition.SensorDefinitions = new List<TNBLSensorTypes.TNBLSensorTypeDefinition>();
            foreach (TNBLSensorTypes.eSensorTypeID item in GetSensorTypeList(dataSourceID))
            {
                definition.SensorDefinitions.Add(TNBLSensorTypes.GetDefinition(item));
            }

            return definition;
        }

        public static string GetName(eDataSourceID dataSourceID)
        {
            switch (dataSourceID)
            {
                case eDataSourceID.Logger: return "Logger";
                case eDataSourceID.Port1: return "Sensor Port 1";
                case eDataSourceID.Port2: return "Sensor Port 2";
                case eDataSourceID.Port3: return "Sensor Port 3";
                case eDataSourceID.Port4: return "Sensor Port 4";

                case eDataSourceID.Invalid: return "Invalid";

                // Reached only by an integer cast to eDataSourceID that matches no member.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// The four ports share an identical six-entry list, while Logger lists only the logger's
        /// own sensor type. Any other value, including Invalid, returns an empty list.
        /// </summary>
        public static IList<TNBLSensorTypes.eSensorTypeID> GetSensorTypeList(eDataSourceID dataSourceID)
        {
            List<TNBLSensorTypes.eSensorTypeID> list = new List<TNBLSensorTypes.eSensorTypeID>();

            switch (dataSourceID)
            {
                case eDataSourceID.Logger:
                    list.Add(TNBLSensorTypes.eSensorTypeID.Logger);
                    break;

                case eDataSourceID.Port1:
                case eDataSourceID.Port2:
                case eDataSourceID.Port3:
                case eDataSourceID.Port4:
                    list.Add(TNBLSensorTypes.eSensorTypeID.FloDar);
                    list.Add(TNBLSensorTypes.eSensorTypeID.Tote3);
                    list.Add(TNBLSensorTypes.eSensorTypeID.SVS);
                    list.Add(TNBLSensorTypes.eSensorTypeID.Ancho);
                    list.Add(TNBLSensorTypes.eSensorTypeID.IM9001);
                    list.Add(TNBLSensorTypes.eSensorTypeID.US9000);
                    break;
            }

            return list;
        }
    }
}
