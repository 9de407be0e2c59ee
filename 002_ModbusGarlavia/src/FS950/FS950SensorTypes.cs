/*
 * Describes each sensor kind: its display name and the ordered set of channels it reports.
 * GetDataParameterList picks the channels for a SensorType. GetDefinition then turns each channel
 * into a full channel definition through FS950DataParamTypes.GetDefinition, so the name, label and
 * unit rules of that class apply unchanged. Detection states and sensor values without a case
 * yield an empty channel list rather than null.
 */
namespace Modbus.Garlavia.FS950
{
    using System.Collections.Generic;
    using System.Text;

    using Modbus.Garlavia.FS950.Enumerations;

    public static class FS950SensorTypes
    {
        #region Public Structs

        /// <summary>
        /// Sensor description built by GetDefinition. DataParamDefinitions follows the order of
        /// GetDataParameterList.
        /// </summary>
        public struct FS950SensorTypeDefinition
        {
            #region Public Fields

            public IList<FS950DataParamTypes.FS950DataParamTypeDefinition> DataParamDefinitions;
            public string Name;
            public SensorType SensorTypeId;

            #endregion

            #region Public Methods and Operators

            /// <summary>
            /// Writes the sensor fields, then nests each channel's own ToString output one tab
            /// deeper by splitting it on CRLF and re-prefixing every piece.
            /// </summary>
            public override string ToString()
            {
                var newLineArray = new[] { "\r\n" };
                var sb = new StringBuilder();
                sb.AppendFormat("SensorTypeID: {0}", this.SensorTypeId);
                sb.AppendFormat("\r\nName: '{0}'", this.Name);
                sb.Append("\r\nDataParamDefinitions:");
                if (this.DataParamDefinitions != null)
                {
                    foreach (FS950DataParamTypes.FS950DataParamTypeDefinition dataParamTypeDefinition in
                        this.DataParamDefinitions)
                    {
                        // A channel text with a non-null unit list ends in CRLF, so the split
                        // yields a trailing empty element that becomes a line holding only a tab.
                        // Unit lines already begin with a tab, so they end up two tabs deep.
                        string[] lines = dataParamTypeDefinition.ToString().Split(newLineArray, System.StringSplitOptions.None);
                        for (int index = 0; index < lines.Length; index++)
                        {
                            sb.Append("\r\n\t");
                            sb.Append(lines[index]);
                        }
                        // Ends each channel block with CRLF, so the next block's "\r\n\t" prefix
                        // leaves a blank line between them.
                        sb.Append("\r\n");
                    }
                }

                return sb.ToString();
            }

            #endregion
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Numeric values of every SensorType member from Enum.GetValues. Unboxing each value to
        /// int requires SensorType's underlying type to be int.
        /// </summary>
        public static IList<int> GetIDList()
        {
            IList<int> ids = new List<int>();
            foreach (int val in System.Enum.GetValues(typeof(SensorType)))
            {
                ids.Add(val);
            }

            return ids;
        }

        /// <summary>
        /// For example, Svs yields Name "SVS" and two channel definitions, SurchargeVelocity then
        /// Conductivity. Detection states give an empty, non-null DataParamDefinitions.
        /// </summary>
        public static FS950SensorTypeDefinition GetDefinition(SensorType sensorTypeId)
        {
            FS950SensorTypeDefinition melmedorSensorType = new FS950SensorTypeDefinition
            {
                SensorTypeId = sensorTypeId,
                Name = GetName(sensorTypeId),
                DataParamDefinitions = new List<FS950DataParamTypes.FS950DataParamTypeDefinition>()
            };
            foreach (var dataParamDef in GetDataParameterList(sensorTypeId))
            {
                melmedorSensorType.DataParamDefinitions.Add(
                    FS950DataParamTypes.GetDefinition(dataParamDef));
            }

            return melmedorSensorType;
        }

        /// <summary>
        /// Display names; FloTote reads "FLO-TOTE 3" and the detection states get descriptive text.
        /// Values without a case return string.Empty.
        /// </summary>
        public static string GetName(SensorType sensorTypeID)
        {
            switch (sensorTypeID)
            {
                case SensorType.DetectInProgress:
                    return "In Process Of Detecting";
                case SensorType.NotDetected:
                    return "Not Detected";
                case SensorType.UnknownSensor:
                    return "Unknown";
                case SensorType.Logger:
                    return "Logger";
                case SensorType.FloDar:
                    return "FLO-DAR";
                case SensorType.FloTote:
                    return "FLO-TOTE 3";
                case SensorType.Svs:
                    return "SVS";
                case SensorType.Av9000:
                    return "AV9000";
                case SensorType.Us9000:
                    return "US9000";
                case SensorType.pH:
                    return "pH";
                case SensorType.Bl9000:
                    return "BL9000";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Fixed channel list per sensor, built new on each call, with no channel repeated within
        /// one sensor. The same channel can belong to several sensors; Temperature, for example, is
        /// listed for FloDar, FloTote, Av9000, Us9000 and pH.
        /// </summary>
        public static IList<ChannelType> GetDataParameterList(SensorType sensorTypeID)
        {
            IList<ChannelType> paramTypeList = new List<ChannelType>();

            switch (sensorTypeID)
            {
                // Logger includes ModemSignalQuality, which FS950DataParamTypes gives an empty
                // name and abbreviation and base unit Empty.
                case SensorType.Logger:
                    paramTypeList.Add(ChannelType.PowerSupply);
                    paramTypeList.Add(ChannelType.ModemSignalStrength);
                    paramTypeList.Add(ChannelType.ModemSignalQuality);
                    paramTypeList.Add(ChannelType.Rain);
                    break;
                case SensorType.FloDar:
                    paramTypeList.Add(ChannelType.Level);
                    paramTypeList.Add(ChannelType.Velocity);
                    paramTypeList.Add(ChannelType.Flow);
                    paramTypeList.Add(ChannelType.Temperature);
                    paramTypeList.Add(ChannelType.SurfaceVelocity);
                    paramTypeList.Add(ChannelType.Distance);
                    paramTypeList.Add(ChannelType.MinimumDistance);
                    paramTypeList.Add(ChannelType.MaximumDistance);
                    paramTypeList.Add(ChannelType.DistanceReadingsCount);
                    paramTypeList.Add(ChannelType.SurchargeLevel);
                    paramTypeList.Add(ChannelType.Pmr);
                    paramTypeList.Add(ChannelType.Nos);
                    break;
                case SensorType.FloTote:
                    paramTypeList.Add(ChannelType.Level);
                    paramTypeList.Add(ChannelType.Velocity);
                    paramTypeList.Add(ChannelType.Flow);
                    paramTypeList.Add(ChannelType.Temperature);
                    paramTypeList.Add(ChannelType.Conductivity);
                    break;
                case SensorType.Svs:
                    paramTypeList.Add(ChannelType.SurchargeVelocity);
                    paramTypeList.Add(ChannelType.Conductivity);
                    break;
                case SensorType.Av9000:
                    paramTypeList.Add(ChannelType.Level);
                    paramTypeList.Add(ChannelType.Velocity);
                    paramTypeList.Add(ChannelType.Flow);
                    paramTypeList.Add(ChannelType.Temperature);
                    paramTypeList.Add(ChannelType.Gain);
                    paramTypeList.Add(ChannelType.MeasurementFlag);
                    paramTypeList.Add(ChannelType.RawLevel);
                    paramTypeList.Add(ChannelType.BestScale);
                    paramTypeList.Add(ChannelType.Bins);
                    break;
                case SensorType.Us9000:
                    paramTypeList.Add(ChannelType.Level);
                    paramTypeList.Add(ChannelType.Flow);
                    paramTypeList.Add(ChannelType.Temperature);
                    paramTypeList.Add(ChannelType.Distance);
                    break;
                case SensorType.pH:
                    paramTypeList.Add(ChannelType.pHOrp);
                    paramTypeList.Add(ChannelType.Temperature);
                    break;
                case SensorType.Bl9000:
                    paramTypeList.Add(ChannelType.Level);
                    paramTypeList.Add(ChannelType.Flow);
                    break;
                // Detection states, and any value without a case, leave the list empty.
                case SensorType.DetectInProgress:
                case SensorType.NotDetected:
                case SensorType.UnknownSensor:
                    break;
            }

            return paramTypeList;
        }

        #endregion
    }
}
