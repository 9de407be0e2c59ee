/*
 * Describes each sensor type an instrument can report: its display name and the data parameters it
 * supplies. GetDefinition combines GetName and GetDataParameterList, then turns each parameter ID
 * into a full definition through TNBLDataParamTypes.GetDefinition. The result is a self-contained
 * value. The class keeps no state, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.NBL
{
    /// <summary>
    /// Provides sensor type identifiers.
    /// </summary>
    static public class TNBLSensorTypes
    {
        /// <summary>
        /// Values are implicit and start at 0 in declaration order, so InProcessOfDetecting is 0
        /// and US9000 is 9. Inserting or reordering a member shifts the integers returned by
        /// GetIDList and by any cast.
        /// </summary>
        public enum eSensorTypeID
        {
            InProcessOfDetecting,
            NotDetected,
            Unknown,
            Logger,
            FloDar,
            Tote3,
            SVS,
            Ancho,
            IM9001,
            US9000
        }

        /// <summary>
        /// As a struct, copying a definition copies the reference to DataParamDefinitions rather
        /// than the list itself. Two copies share one list.
        /// </summary>
        public struct TNBLSensorTypeDefinition
        {
            public eSensorTypeID SensorTypeID;
            public string Name;
            public IList<TNBLDataParamTypes.TNBLDataParamTypeDefinition> DataParamDefinitions;

            /// <summary>
            /// Builds a multi-line report. Each parameter definition's own text is nested beneath
            /// the "DataParamDefinitions:" header, one tab deeper.
            /// </summary>
            public override string ToString()
            {
                int j;
                // Separator array used by Split, so that multi-line output from each parameter
                // definition can be re-indented line by line.
                string[] rn = new string[] { "\r\n" };
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("SensorTypeID: {0}", this.SensorTypeID);
                sb.AppendFormat("\r\nName: '{0}'", this.Name);

                sb.Append("\r\nDataParamDefinitions:");
                // A null list still produces the header line, just with nothing under it.
                if (DataParamDefinitions != null)
                {
                    foreach (TNBLDataParamTypes.TNBLDataParamTypeDefinition definition in DataParamDefinitions)
                    {
                        // StringSplitOptions.None keeps empty segments, so a blank line inside a
                        // definition survives as a tab-only line. For example, "A\r\nB" becomes
                        // "\r\n\tA\r\n\tB".
                        string[] lines = definition.ToString().Split(rn, StringSplitOptions.None);
                        for (j = 0; j < lines.Length; j++)
                        {
                            sb.Append("\r\n\t");
                            sb.Append(lines[j]);
                        }
                        // The trailing CRLF after each definition leaves a blank line between
                        // consecutive definitions in the output.
                        sb.Append("\r\n");
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets the list of sensor type identifiers.
        /// </summary>
        /// <returns></returns>
        public static IList<int> GetIDList()
        {
            // Enum.GetValues returns members sorted by value, which here matches declaration
            // order. The list is therefore 0 through 9, ten entries, including the three
            // detection-state members that are not real sensors.
            IList<int> list = new List<int>();
            foreach (eSensorTypeID id in Enum.GetValues(typeof(eSensorTypeID)))
            {
                list.Add((int)id);
            }

            return list;
        }

        /// <summary>
        /// Gets the definition for the specified sensor type.
        /// </summary>
        /// <param name="sensorTypeID"></param>
        /// <returns>Sensor type definition structure.</returns>
        public static TNBLSensorTypeDefinition GetDefinition(eSensorTypeID sensorTypeID)
        {
            // A fresh definition and a fresh parameter list are built on every call, so a caller
            // that edits the returned list does not affect later calls.
            TNBLSensorTypeDefinition definition = new TNBLSensorTypeDefinition();

            definition.SensorTypeID = sensorTypeID;
            definition.Name = GetName(sensorTypeID);

            definition.DataParamDefinitions = new List<TNBLDataParamTypes.TNBLDataParamTypeDefinition>();
            // For InProcessOfDetecting, NotDetected and Unknown the parameter list is empty, so
            // DataParamDefinitions is an empty list rather than null.
            foreach (TNBLDataParamTypes.eDataParamID paramID in GetDataParameterList(sensorTypeID))
            {
                definition.DataParamDefinitions.Add(TNBLDataParamTypes.GetDefinition(paramID));
            }

            return definition;
        }

        /// <summary>
        /// Gets the name of the specified sensor type.
        /// </summary>
        /// <param name="sensorTypeID"></param>
        /// <returns>Sensor type name.</returns>
        public static string GetName(eSensorTypeID sensorTypeID)
        {
            // The display name can differ from the member name, as with Ancho, which shows as
            // "AV9000". An integer cast to this enum that matches no member falls to default and
            // yields an empty string.
            switch (sensorTypeID)
            {
                case eSensorTypeID.InProcessOfDetecting: return "In Process Of Detecting";
                case eSensorTypeID.NotDetected: return "Not Detected";
                case eSensorTypeID.Unknown: return "Unknown";
                case eSensorTypeID.Logger: return "Logger";
                case eSensorTypeID.FloDar: return "FLO-DAR";
                case eSensorTypeID.Tote3: return "FLO-TOTE 3";
                case eSensorTypeID.SVS: return "SVS";
                case eSensorTypeID.Ancho: return "AV9000";
                case eSensorTypeID.IM9001: return "IM9001";
                case eSensorTypeID.US9000: return "US9000";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Gets the list of all data parameter type IDs supported by the specified sensor.
        /// </summary>
        /// <param name="sensorTypeID"></param>
        /// <returns></returns>
        public static IList<TNBLDataParamTypes.eDataParamID> GetDataParameterList(eSensorTypeID sensorTypeID)
        {
            // Each sensor's parameters are added in a fixed order, and that order carries through
            // to DataParamDefinitions and to ToString output. Some parameters, such as Level, Flow
            // and Temperature, appear under several sensors.
            IList<TNBLDataParamTypes.eDataParamID> list = new List<TNBLDataParamTypes.eDataParamID>();

            switch (sensorTypeID)
            {
                // Logger is the only sensor without Level. Its list holds PowerSupply, modem
                // signal readings and Rain.
                case eSensorTypeID.Logger:
                    list.Add(TNBLDataParamTypes.eDataParamID.PowerSupply);
                    list.Add(TNBLDataParamTypes.eDataParamID.ModemSignalStrength);
                    list.Add(TNBLDataParamTypes.eDataParamID.ModemSignalQuality);
                    list.Add(TNBLDataParamTypes.eDataParamID.Rain);
                    break;

                case eSensorTypeID.FloDar:
                    list.Add(TNBLDataParamTypes.eDataParamID.Level);
                    list.Add(TNBLDataParamTypes.eDataParamID.Velocity);
                    list.Add(TNBLDataParamTypes.eDataParamID.Flow);
                    list.Add(TNBLDataParamTypes.eDataParamID.Temperature);
                    list.Add(TNBLDataParamTypes.eDataParamID.SurfaceVelocity);
                    list.Add(TNBLDataParamTypes.eDataParamID.Distance);
                    list.Add(TNBLDataParamTypes.eDataParamID.MinDistance);
                    list.Add(TNBLDataParamTypes.eDataParamID.MaxDistance);
                    list.Add(TNBLDataParamTypes.eDataParamID.DistanceReadingCount);
                    list.Add(TNBLDataParamTypes.eDataParamID.SurchargeLevel);
                    list.Add(TNBLDataParamTypes.eDataParamID.PMR);
                    list.Add(TNBLDataParamTypes.eDataParamID.NOS);
                    break;

                case eSensorTypeID.Tote3:
                    list.Add(TNBLDataParamTypes.eDataParamID.Level);
                    list.Add(TNBLDataParamTypes.eDataParamID.Velocity);
                    list.Add(TNBLDataParamTypes.eDataParamID.Flow);
                    list.Add(TNBLDataParamTypes.eDataParamID.Temperature);
                    list.Add(TNBLDataParamTypes.eDataParamID.Conductivity);
                    break;

                case eSensorTypeID.SVS:
                    list.Add(TNBLDataParamTypes.eDataParamID.SurchargeVelocity);
                    list.Add(TNBLDataParamTypes.eDataParamID.Conductivity);
                    break;

                case eSensorTypeID.Ancho:
                    list.Add(TNBLDataParamTypes.eDataParamID.Level);
                    list.Add(TNBLDataParamTypes.eDataParamID.Velocity);
                    list.Add(TNBLDataParamTypes.eDataParamID.Flow);
                    list.Add(TNBLDataParamTypes.eDataParamID.Temperature);
                    list.Add(TNBLDataParamTypes.eDataParamID.Gain);
                    list.Add(TNBLDataParamTypes.eDataParamID.MeasurementFlag);
                    list.Add(TNBLDataParamTypes.eDataParamID.RawLevel);
                    list.Add(TNBLDataParamTypes.eDataParamID.BestScale);
                    list.Add(TNBLDataParamTypes.eDataParamID.Quality);
                    break;

                case eSensorTypeID.IM9001:
                    list.Add(TNBLDataParamTypes.eDataParamID.Level);
                    list.Add(TNBLDataParamTypes.eDataParamID.Velocity);
                    list.Add(TNBLDataParamTypes.eDataParamID.Flow);
                    list.Add(TNBLDataParamTypes.eDataParamID.Temperature);
                    list.Add(TNBLDataParamTypes.eDataParamID.PH_ORP);
                    list.Add(TNBLDataParamTypes.eDataParamID.InputChanA);
                    list.Add(TNBLDataParamTypes.eDataParamID.InputChanB);
                    list.Add(TNBLDataParamTypes.eDataParamID.InputChanC);
                    list.Add(TNBLDataParamTypes.eDataParamID.InputChanD);
                    list.Add(TNBLDataParamTypes.eDataParamID.InputChanE);
                    list.Add(TNBLDataParamTypes.eDataParamID.InputChanF);
                    list.Add(TNBLDataParamTypes.eDataParamID.InputChanG);
                    list.Add(TNBLDataParamTypes.eDataParamID.PowerSupply);
                    break;

                case eSensorTypeID.US9000:
                    list.Add(TNBLDataParamTypes.eDataParamID.Level);
                    list.Add(TNBLDataParamTypes.eDataParamID.Flow);
                    list.Add(TNBLDataParamTypes.eDataParamID.Temperature);
                    list.Add(TNBLDataParamTypes.eDataParamID.Distance);
                    break;

                // The detection states and Unknown share the default branch, so they, like any
                // undefined value, return an empty list rather than throwing.
                case eSensorTypeID.InProcessOfDetecting:
                case eSensorTypeID.NotDetected:
                case eSensorTypeID.Unknown:
                default:
                    break;
            }

            return list;
        }
    }
}
