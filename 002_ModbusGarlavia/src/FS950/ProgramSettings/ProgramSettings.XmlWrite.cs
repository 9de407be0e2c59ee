/*
 * Builds a single XML text snapshot of the site settings held by this partial class and returns it
 * as a string. The properties are walked in a fixed order. One XmlTextWriter writes into a
 * StringWriter, nesting SiteParameters and Site around a FileHeader element and a UserParameters
 * element. UserParameters holds the units, log channels, alarms, recipients, per-port sensor
 * groups, flows, I/O, sampler pacing, totalizer and port assignments. Numbers are formatted with
 * the caller's CultureInfo and coded values are cast to integral types, so the text carries
 * numeric codes in culture-specific formats. Repeated items are numbered from 1, and the recipient
 * lists and 60-row tables always yield a fixed number of elements.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public partial class ProgramSettings: IProgramSettings
    {
        #region Load/Save Site Parameters

        /// <summary>
        /// Serializes the program settings to an XML string.
        /// </summary>
        /// <param name="cInfo">Culture information of the current user.</param>
        /// <returns>XML representation of the object.</returns>
        public String GetXMLString(CultureInfo cInfo)
        {
            // The culture is handed to the StringWriter as its format provider, but most values
            // below also pass cInfo to their own ToString call. That per-value argument decides
            // the decimal separator. With a culture such as de-DE, a value of 1.5 is written as
            // "1,5", so the text reads back correctly only when parsed with the same culture.
            using (StringWriter textWriter = new StringWriter(cInfo))
            {
                // XmlTextWriter takes its encoding declaration from the underlying TextWriter. A
                // StringWriter reports UTF-16, so the declaration in the returned string names
                // UTF-16 regardless of how the caller later stores the text.
                using (XmlTextWriter writer = new XmlTextWriter(textWriter))
                {
                    // Indentation only adds whitespace between elements and leaves attribute
                    // values untouched. A reader that ignores insignificant whitespace sees the
                    // same data either way.
                    writer.Formatting = Formatting.Indented;

                    // Emits the XML declaration with standalone="yes". It has to come before the
                    // first element, because the writer rejects a declaration once content has
                    // started.
                    writer.WriteStartDocument(true);

                    // SiteParameters and Site stay open for the whole method, and every later
                    // group sits inside them until the closing calls at the end.
                    writer.WriteStartElement("SiteParameters");
                    writer.WriteStartElement("Site");

                    // FileHeader is closed before UserParameters opens, so it sits beside the
                    // settings group inside Site rather than within it.
                    writer.WriteStartElement("FileHeader");
                    writer.WriteAttributeString("FileVersion", this.Version.ToString(cInfo));
                    // Unlike the version, the manufacturer and instrument IDs use the
                    // parameterless ToString, so they are formatted with the thread's current
                    // culture rather than cInfo.
                    writer.WriteAttributeString("ManufactureID", this.ManufacturerId.ToString());
                    writer.WriteAttributeString("InstrumentID", this.InstrumentId.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("UserParameters");

                    // Each unit is cast to an integral type before formatting; if these properties
                    // are enumerations, the cast is what makes the number appear instead of the
                    // member name. UnitSystem is cast to Int16 and every other unit to Byte. In
                    // the default unchecked context a Byte cast keeps only the low eight bits, so
                    // a code of 258 would be written as 2.
                    writer.WriteStartElement("UnitPreferences");
                    writer.WriteAttributeString("UnitSystem", ((Int16)this.UnitSystem).ToString(cInfo));
                    writer.WriteAttributeString("UnitsPowerSupply", ((Byte)this.PowerSupplyUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsRain", ((Byte)this.RainUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsFlow", ((Byte)this.FlowUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsFlowVolume", ((Byte)this.FlowVolumeUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsLevel", ((Byte)this.LevelUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsVelocity", ((Byte)this.VelocityUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsTemperature", ((Byte)this.TemperatureUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsSurfaceVelocity", ((Byte)this.SurfaceVelocityUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsDistance", ((Byte)this.DistanceUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsMinimumDistance", ((Byte)this.MinimumDistanceUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsMaximumDistance", ((Byte)this.MaximumDistanceUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsDistanceCounts", ((Byte)this.DistanceCountsUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsSurchargeLevel", ((Byte)this.SurchargeLevelUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsPmr", ((Byte)this.PmrUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsNos", ((Byte)this.NosUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsConductivity", ((Byte)this.ConductivityUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsSurchargeVelocity", ((Byte)this.SurchargeVelocityUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsGain", ((Byte)this.GainUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsMeasurementFlag", ((Byte)this.MeasurementFlagUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsRawLevel", ((Byte)this.RawLevelUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitspH", ((Byte)this.pHUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsBestScale", ((Byte)this.BestScaleUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsBins", ((Byte)this.BinsUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsAnalogInputA", ((Byte)this.AnalogInputAUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsAnalogInputB", ((Byte)this.AnalogInputBUnit).ToString(cInfo));
                    writer.WriteAttributeString("UnitsAnalogInputOnBoard", ((Byte)this.AnalogInputOnBoardUnit).ToString(cInfo));
                    writer.WriteEndElement();

                    // One LogChannel element is written per index from 0 to LogChannelCount - 1,
                    // each read through GetLogChannel. With a count of zero the LogChannels
                    // element is still written, just empty.
                    writer.WriteStartElement("LogChannels");
                    for (int i = 0; i < LogChannelCount; i++)
                    {
                        var logChannel = GetLogChannel(i);

                        writer.WriteStartElement("LogChannel");

                        // ChanNum is one-based: index 0 is written as "1" and index 3 as "4". A
                        // reader mapping back to GetLogChannel must subtract one.
                        writer.WriteAttributeString("ChanNum", ((Int16) (i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("DataSourceID", ((Byte) logChannel.LogChannelSource).ToString(cInfo));
                        // The data source is narrowed to Byte, while the sensor, parameter and
                        // both intervals are narrowed to Int16. In the default unchecked context
                        // an interval of 40000 would be written as -25536.
                        writer.WriteAttributeString("SensorTypeID",
                            ((Int16) logChannel.LogChannelSensor).ToString(cInfo));
                        writer.WriteAttributeString("DataParamID",
                            ((Int16) logChannel.LogChannelParameter).ToString(cInfo));
                        writer.WriteAttributeString("PrimaryInterval",
                            ((Int16) logChannel.LogChannelPrimaryInterval).ToString(cInfo));
                        writer.WriteAttributeString("SecondaryInterval",
                            ((Int16) logChannel.LogChannelSecondaryInterval).ToString(cInfo));

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    // Channel alarms are read from the ChannelAlarms indexer up to
                    // ChannelAlarmCount, so that collection must hold at least that many entries.
                    // Otherwise the indexer throws partway through, the writers are disposed, and
                    // no string is returned.
                    writer.WriteStartElement("ChAlarms");
                    for (int i = 0; i < ChannelAlarmCount; i++)
                    {
                        var alarmParms = ChannelAlarms[i];

                        writer.WriteStartElement("ChAlarm");

                        writer.WriteAttributeString("AlarmNum", ((Int16) (i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("MeasSrc", ((Byte) alarmParms.AlarmSource).ToString(cInfo));
                        writer.WriteAttributeString("TrigType", ((Byte) alarmParms.AlarmTriggerType).ToString(cInfo));
                        // The trigger value, deadband and rate-of-change minutes are written
                        // without casts. Their text is whatever their own ToString(cInfo) gives,
                        // including the culture's decimal separator.
                        writer.WriteAttributeString("TrigVal", alarmParms.AlarmTriggerValue.ToString(cInfo));
                        writer.WriteAttributeString("DBand", alarmParms.AlarmDeadbandValue.ToString(cInfo));
                        writer.WriteAttributeString("TimePeriod", alarmParms.AlarmRateOfChangeMinutes.ToString(cInfo));
                        // Actions is cast to UInt32 rather than Byte, so the full 32-bit value is
                        // kept in the text.
                        writer.WriteAttributeString("Actions", ((UInt32) alarmParms.AlarmActionType).ToString(cInfo));

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("SysAlarms");

                    // SystemAlarms is enumerated rather than indexed, so this counter supplies the
                    // one-based AlarmNum. It is incremented only after the attributes are written,
                    // so the first alarm gets 1.
                    int count = 0;
                    foreach (var sysAlarm in SystemAlarms)
                    {
                        writer.WriteStartElement("SysAlarm");

                        // The byte cast makes numbering wrap past 255 entries: for the 256th
                        // alarm, count + 1 is 256, which becomes 0.
                        writer.WriteAttributeString("AlarmNum", ((byte)(count + 1)).ToString(cInfo));
                        writer.WriteAttributeString("AlarmSrc", ((Byte)sysAlarm.AlarmSource).ToString(cInfo));
                        writer.WriteAttributeString("Actions", ((UInt32) sysAlarm.AlarmAction).ToString(cInfo));
                        count++;

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    // Exactly five Email slots are written, however many recipients are set. Each
                    // slot's Data is whatever GetEmailRecipient returns for that index, so the
                    // recipient store has to answer for indexes 0 through 4.
                    writer.WriteStartElement("EmailRecipients");

                    for (int i = 0; i < 5; i++)
                    {
                        writer.WriteStartElement("Email");

                        writer.WriteAttributeString("EmailNum", ((Int16) (i + 1)).ToString(cInfo));

                        // The writer escapes attribute text, so characters such as & or a double
                        // quote in a recipient are stored as entities and come back unchanged when
                        // the XML is parsed.
                        writer.WriteAttributeString("Data", AlarmRecipients.GetEmailRecipient(i));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // This mirrors the email loop for the same AlarmRecipients object: five Mobile
                    // slots, numbered 1 to 5, each filled from GetMobileRecipient.
                    writer.WriteStartElement("MobileRecipients");

                    for (int i = 0; i < 5; i++)
                    {
                        writer.WriteStartElement("Mobile");

                        writer.WriteAttributeString("MobileNum", ((Int16) (i + 1)).ToString(cInfo));

                        writer.WriteAttributeString("Data", AlarmRecipients.GetMobileRecipient(i));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // A second EmailRecipients element follows, with the same name as the first
                    // but filled from SystemAlarmRecipients. The two recipient pairs can only be
                    // told apart by position, so this pair must stay after the AlarmRecipients
                    // pair and a reader must rely on that order.
                    writer.WriteStartElement("EmailRecipients");

                    for (int i = 0; i < 5; i++)
                    {
                        writer.WriteStartElement("Email");

                        writer.WriteAttributeString("EmailNum", ((Int16) (i + 1)).ToString(cInfo));

                        writer.WriteAttributeString("Data", SystemAlarmRecipients.GetEmailRecipient(i));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // This is the second MobileRecipients element, again from
                    // SystemAlarmRecipients, and it is told apart from the earlier one only by
                    // coming after the second EmailRecipients.
                    writer.WriteStartElement("MobileRecipients");

                    for (int i = 0; i < 5; i++)
                    {
                        writer.WriteStartElement("Mobile");

                        writer.WriteAttributeString("MobileNum", ((Int16) (i + 1)).ToString(cInfo));

                        writer.WriteAttributeString("Data", SystemAlarmRecipients.GetMobileRecipient(i));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // Each sensor group from here on writes one Port element per index up to
                    // PortCount, reading its settings array at the same index. Every such array
                    // must therefore hold at least PortCount entries. PortNum is one-based and
                    // cast to byte.
                    writer.WriteStartElement("FloDarSettings");

                    for (int i = 0; i < PortCount; i++)
                    {
                        IFloDarSettings settings = FloDarSettings[i];

                        // All Port attributes have to be written before the Surcharge child is
                        // opened. Once an element has content, XmlTextWriter throws on any further
                        // attribute for it, so a new Port field must be added above the Surcharge
                        // start.
                        writer.WriteStartElement("Port");

                        writer.WriteAttributeString("PortNum", ((byte)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("VelMethod", ((Byte) settings.VelocityMethod).ToString(cInfo));
                        writer.WriteAttributeString("VelMultiplier", settings.SiteMultiplier.ToString(cInfo));
                        writer.WriteAttributeString("USonicSensorType", ((Byte) settings.UltrasonicSensor).ToString(cInfo));
                        writer.WriteAttributeString("SensorHeight", settings.SensorHeight.ToString(cInfo));
                        writer.WriteAttributeString("Sediment", settings.SedimentHeight.ToString(cInfo));
                        writer.WriteAttributeString("LevCal", settings.LevelCalibration.ToString(cInfo));
                        writer.WriteAttributeString("MinFFTLimit", settings.MinimumFftLimit.ToString(cInfo));
                        writer.WriteAttributeString("MaxFFTLimit", settings.MaximumFftLimit.ToString(cInfo));

                        // Surcharge and QualityParams are children of this Port, each closed
                        // before the next opens. The Port itself is closed only after
                        // QualityParams.
                        writer.WriteStartElement("Surcharge");

                        writer.WriteAttributeString("SVSDataSourceID", ((Byte) settings.SvsSource).ToString(cInfo));
                        // Flags here are written as "1" or "0" explicitly. Formatting a bool with
                        // ToString would give "True" or "False" instead.
                        writer.WriteAttributeString("SVSReversed", settings.IsSvsSensorReversed ? "1" : "0");
                        writer.WriteAttributeString("AutoCalEnabled", settings.IsSurchargeLevelAutoCalibrationEnabled ? "1" : "0");
                        writer.WriteAttributeString("SurchLevCal", settings.SurchargeLevelCalibration.ToString(cInfo));
                        writer.WriteAttributeString("StabilityVariance", settings.SurchargeLevelStabilityVariance.ToString(cInfo));
                        writer.WriteAttributeString("TriggerCount", settings.SurchargeLevelTriggerCount.ToString(cInfo));
                        writer.WriteAttributeString("AutoCalMin", settings.SurchargeLevelAutoCalMinimum.ToString(cInfo));
                        writer.WriteAttributeString("AutoCalMax", settings.SurchargeLevelAutoCalMaximum.ToString(cInfo));
                        writer.WriteAttributeString("DistTurnOn", settings.SvsTurnOnDistance.ToString(cInfo));
                        writer.WriteAttributeString("DistSwitchOver", settings.SvsSwitchoverDistance.ToString(cInfo));
                        writer.WriteAttributeString("SurchLevTrigger", settings.SurchargeLevelTrigger.ToString(cInfo));
                        writer.WriteAttributeString("CondTrigger", settings.SvsConductivityTrigger.ToString(cInfo));
                        writer.WriteAttributeString("SurchVelMultiplier", settings.SurchargeVelocityMultiplier.ToString(cInfo));
                        
                        writer.WriteEndElement();

                        writer.WriteStartElement("QualityParams");

                        writer.WriteAttributeString("PMR1Min", settings.Pmr1Minimum.ToString(cInfo));
                        writer.WriteAttributeString("PMR1Max", settings.Pmr1Maximum.ToString(cInfo));
                        writer.WriteAttributeString("NOS1Min", settings.Nos1Minimum.ToString(cInfo));
                        writer.WriteAttributeString("NOS1Max", settings.Nos1Maximum.ToString(cInfo));
                        writer.WriteAttributeString("PMR2Min", settings.Pmr2Minimum.ToString(cInfo));
                        writer.WriteAttributeString("PMR2Max", settings.Pmr2Maximum.ToString(cInfo));
                        writer.WriteAttributeString("NOS2Min", settings.Nos2Minimum.ToString(cInfo));
                        writer.WriteAttributeString("NOS2Max", settings.Nos2Maximum.ToString(cInfo));
                        writer.WriteAttributeString("NOH", settings.Noh.ToString(cInfo));
                        writer.WriteAttributeString("NOL", settings.Nol.ToString(cInfo));
                        // The two median filter sizes use the parameterless ToString, so they
                        // follow the thread's current culture instead of cInfo.
                        writer.WriteAttributeString("MedianVSize", settings.VelocityMedianFilter.ToString());
                        writer.WriteAttributeString("MedianLSize", settings.LevelMedianFilter.ToString());
                        writer.WriteAttributeString("MinVelCutout", settings.MinimumVelocityCutout.ToString(cInfo));
                        writer.WriteAttributeString("MaxVelCutout", settings.MaximumVelocityCutout.ToString(cInfo));
                        writer.WriteAttributeString("LowLevCutout", settings.LowLevelCutout.ToString(cInfo));
                        writer.WriteAttributeString("SubstituteVelocity", settings.SubstituteVelocity.ToString(cInfo));

                        writer.WriteEndElement();

                        // This closes the Port. The three end calls in this loop body (Surcharge,
                        // QualityParams, Port) must balance its three starts, or every later
                        // element lands at the wrong depth.
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // Each Bl9000 Port is a flat element with no children. BubblerRate is cast to
                    // Byte, purge is a "1"/"0" flag, and the remaining values use their own
                    // ToString(cInfo).
                    writer.WriteStartElement("Bl9000Settings");

                    for (int i = 0; i < PortCount; i++)
                    {
                        IBl9000Settings settings = Bl9000Settings[i];

                        writer.WriteStartElement("Port");

                        writer.WriteAttributeString("PortNum", ((byte)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("BubblerRate", ((Byte)settings.BubblerRate).ToString(cInfo));
                        writer.WriteAttributeString("IsPurgeEnabled", settings.IsPurgeEnabled ? "1" : "0");
                        writer.WriteAttributeString("PurgeRate", settings.PurgeRate.ToString(cInfo));
                        writer.WriteAttributeString("SensorOffset", settings.SensorOffset.ToString(cInfo));
                        writer.WriteAttributeString("LevelCalibration", settings.LevelCalibration.ToString(cInfo));
                        writer.WriteAttributeString("LevelAdjust", settings.LevelAdjust.ToString(cInfo));
                        writer.WriteAttributeString("Sediment", settings.Sediment.ToString(cInfo));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // FloTote3 ports follow the FloDar layout but have a single QualityParams
                    // child. As there, every Port attribute must be written before that child
                    // starts.
                    writer.WriteStartElement("FloTote3Settings");

                    for (int i = 0; i < PortCount; i++)
                    {
                        IFloTote3Settings settings = FloTote3Settings[i];

                        writer.WriteStartElement("Port");

                        writer.WriteAttributeString("PortNum", ((byte)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("SampleCount", settings.NumberOfSamples.ToString(cInfo));
                        writer.WriteAttributeString("SiteCoeff", settings.SiteCoefficient.ToString(cInfo));
                        writer.WriteAttributeString("LevOffset", settings.SensorOffset.ToString(cInfo));
                        writer.WriteAttributeString("LevCalibration", settings.LevelCalibration.ToString(cInfo));
                        writer.WriteAttributeString("Sediment", settings.SedimentHeight.ToString(cInfo));

                        writer.WriteStartElement("QualityParams");

                        writer.WriteAttributeString("LowLevCutout", settings.LowLevelCutout.ToString(cInfo));
                        writer.WriteAttributeString("BadVelMin", settings.BadVelocityMinimum.ToString(cInfo));
                        writer.WriteAttributeString("BadVelMax", settings.BadVelocityMaximum.ToString(cInfo));
                        writer.WriteAttributeString("SubstituteVelocity", settings.SubstituteVelocity.ToString(cInfo));
                        writer.WriteAttributeString("MedianVSize", settings.VelocityMedianFilter.ToString());
                        writer.WriteAttributeString("MedianLSize", settings.LevelMedianFilter.ToString());

                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // The element is named AnchoSettings while its values come from
                    // Av9000Settings, so a reader has to look for AnchoSettings to find these
                    // values.
                    writer.WriteStartElement("AnchoSettings");

                    for (int i = 0; i < PortCount; i++)
                    {
                        IAv9000Settings settings = Av9000Settings[i];

                        writer.WriteStartElement("Port");

                        writer.WriteAttributeString("PortNum", ((byte)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("LowLevCutout", settings.LowLevelCutout.ToString(cInfo));
                        writer.WriteAttributeString("SubstituteVelocity", settings.SubstituteVelocity.ToString(cInfo));
                        // Every boolean in this Port uses the "1"/"0" form. The numeric settings
                        // between them go through ToString(cInfo) without casts.
                        writer.WriteAttributeString("IsLowLevelCutoutEnabled", settings.IsLowLevelCutoutEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsVelocityMedianFilterEnabled", settings.IsVelocityMedianFilterEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsVelocityAverageFilterEnabled", settings.IsVelocityAverageFilterEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsLevelMedianFilterEnabled", settings.IsLevelMedianFilterEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsLevelAverageFilterEnabled", settings.IsLevelAverageFilterEnabled ? "1" : "0");
                        writer.WriteAttributeString("SiteMultiplier", settings.SiteMultiplier.ToString(cInfo));
                        writer.WriteAttributeString("Sediment", settings.SedimentHeight.ToString(cInfo));
                        writer.WriteAttributeString("SensorOffset", settings.SensorOffset.ToString(cInfo));
                        writer.WriteAttributeString("LevCalibration", settings.LevelCalibration.ToString(cInfo));
                        writer.WriteAttributeString("IsVelocityCheckingEnabled", settings.IsVelocityCheckingEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsIsolatedBinRejectEnabled", settings.IsIsoBinRejectEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsAutoSmoothingEnabled", settings.IsAutoSmoothingEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsWideCarrierNotchEnabled", settings.IsWideCarrierNotchEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsLowFrequencyRejectEnabled", settings.IsLowFrequencyRejectEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsHighFrequencyRejectEnabled", settings.IsHighFrequencyRejectEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsAlternateWindowEnabled", settings.IsAlternateWindowEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsSingleScaleReportingEnabled", settings.IsSingleScaleReportingEnabled ? "1" : "0");
                        writer.WriteAttributeString("ScaleSelect", settings.ScaleSelect.ToString(cInfo));
                        writer.WriteAttributeString("DiagnosticsMode", settings.DiagnosticsMode.ToString(cInfo));
                        writer.WriteAttributeString("QualityParameter", settings.QualityParameter.ToString(cInfo));
                        writer.WriteAttributeString("DisableDrive", settings.DisableDrive ? "1" : "0");
                        writer.WriteAttributeString("TargetSets", settings.TargetSets.ToString(cInfo));
                        writer.WriteAttributeString("IsRepeatAutoRangeEnabled", settings.IsRepeatAutoRangeEnabled ? "1" : "0");
                        writer.WriteAttributeString("ReversedSensor", settings.ReversedSensor ? "1" : "0");
                        writer.WriteAttributeString("SetNegativeVelocityToZero", settings.SetNegativeVelocityToZero ? "1" : "0");
                        writer.WriteAttributeString("IsManualGainEnabled", settings.IsManualGainEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsDspClockOutEnabled", settings.IsDspClockOutEnabled ? "1" : "0");
                        writer.WriteAttributeString("IsDifferentialClockEnabled", settings.IsDifferentialClockEnabled ? "1" : "0");
                        writer.WriteAttributeString("ApplicationPreset", settings.ApplicationPreset.ToString(cInfo));
                        writer.WriteAttributeString("Salinity", settings.Salinity.ToString(cInfo));
                        writer.WriteAttributeString("FFTAverageCountScale3", settings.FftAverageCountScale3.ToString(cInfo));
                        writer.WriteAttributeString("FFTAverageCountScale4", settings.FftAverageCountScale4.ToString(cInfo));
                        writer.WriteAttributeString("FFTAverageCountScale5", settings.FftAverageCountScale5.ToString(cInfo));
                        writer.WriteAttributeString("ThresholdingMarginScale3", settings.ThresholdingMarginScale3.ToString(cInfo));
                        writer.WriteAttributeString("ThresholdingMarginScale4", settings.ThresholdingMarginScale4.ToString(cInfo));
                        writer.WriteAttributeString("ThresholdingMarginScale5", settings.ThresholdingMarginScale5.ToString(cInfo));
                        writer.WriteAttributeString("VelocityHeadroom", settings.VelocityHeadroom.ToString(cInfo));
                        // Here the median filter sizes do pass cInfo, and the attribute names are
                        // MedianFilterSizeLevel and MedianFilterSizeVelocity rather than the
                        // MedianLSize and MedianVSize used by FloDar and FloTote3.
                        writer.WriteAttributeString("MedianFilterSizeLevel", settings.LevelMedianFilter.ToString(cInfo));
                        writer.WriteAttributeString("MedianFilterSizeVelocity", settings.VelocityMedianFilter.ToString(cInfo));
                        writer.WriteAttributeString("LevelAverages", settings.LevelAverages.ToString(cInfo));
                        writer.WriteAttributeString("RepeatCount", settings.RepeatCount.ToString(cInfo));
                        writer.WriteAttributeString("DelayTime", settings.DelayTime.ToString(cInfo));
                        writer.WriteAttributeString("DopplerMinVel", settings.DopplerMinimumVelocity.ToString(cInfo));
                        writer.WriteAttributeString("DopplerMaxVel", settings.DopplerMaximumVelocity.ToString(cInfo));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // SensorType and GainProfile are cast to Int16 and the level median filter to
                    // Byte. The distances, filter bounds, hold count, sample rate and transmit
                    // power are written in their own types.
                    writer.WriteStartElement("US9000Settings");

                    for (int i = 0; i < PortCount; i++)
                    {
                        IUs9000Settings settings = Us9000Settings[i];

                        writer.WriteStartElement("Port");

                        writer.WriteAttributeString("PortNum", ((byte)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("SensorType", ((Int16) settings.SensorType).ToString(cInfo));
                        writer.WriteAttributeString("Sediment", settings.SedimentHeight.ToString(cInfo));
                        writer.WriteAttributeString("LevelOffset", settings.LevelOffset.ToString(cInfo));
                        writer.WriteAttributeString("MedianFilterLevel", ((Byte) settings.LevelMedianFilter).ToString(cInfo));
                        writer.WriteAttributeString("InputRejectionFilterSize", settings.InputRejectionFilterSize.ToString(cInfo));
                        writer.WriteAttributeString("InputRejectionFilterUpperSize", settings.InputRejectionFilterUpper.ToString(cInfo));
                        writer.WriteAttributeString("InputRejectionFilterLowerSize", settings.InputRejectionFilterLower.ToString(cInfo));
                        writer.WriteAttributeString("NumberOfHolds", settings.NumberOfHolds.ToString(cInfo));
                        writer.WriteAttributeString("ZeroLevelDistance", settings.ZeroLevelDistance.ToString(cInfo));
                        writer.WriteAttributeString("SampleRate", settings.SampleRate.ToString(cInfo));
                        writer.WriteAttributeString("MinimumDistance", settings.MinimumDistance.ToString(cInfo));
                        writer.WriteAttributeString("MaximumDistance", settings.MaximumDistance.ToString(cInfo));
                        writer.WriteAttributeString("GainProfile", ((Int16) settings.GainProfile).ToString(cInfo));
                        writer.WriteAttributeString("TransmitPower", settings.TransmitPower.ToString(cInfo));
                        
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // Each pH port carries only two attributes. PowerMode uses the parameterless
                    // ToString, so if it is an enumeration its member name is written, unlike
                    // AcFrequency, which is cast to Byte first.
                    writer.WriteStartElement("pHSettings");

                    for (int i = 0; i < PortCount; i++)
                    {
                        IpHSensorSettings settings = pHSensorSettings[i];

                        writer.WriteStartElement("Port");

                        writer.WriteAttributeString("PortNum", ((byte)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("AcFrequency", ((Byte) settings.AcFrequency).ToString(cInfo));
                        writer.WriteAttributeString("PowerMode", settings.PowerMode.ToString());

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // One Flow element is written per index up to FlowSettingCount, each with
                    // three children in fixed order: Arguments, LevelAreaTable and HeadFlowTable.
                    // The Flow attributes come first because they cannot follow a child.
                    writer.WriteStartElement("FlowSettings");

                    for (int i = 0; i < FlowSettingCount; i++)
                    {
                        IFlowSettings settings = FlowSettings[i];

                        writer.WriteStartElement("Flow");

                        writer.WriteAttributeString("FlowNum", ((byte)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("VelocityInputSource", ((Byte) settings.VelocityInputSource).ToString(cInfo));
                        // PrimaryDeviceID is written as its Int16 code. The same value decides
                        // below which of the two tables receives real data.
                        writer.WriteAttributeString("PrimaryDeviceID", ((Int16) settings.PrimaryDeviceId).ToString(cInfo));
                        writer.WriteAttributeString("TotalizerUnit", ((Byte) settings.FlowTotalizerUnit).ToString(cInfo));
                        writer.WriteAttributeString("MaxLevel", settings.MaxLevel.ToString(cInfo));

                        writer.WriteStartElement("Arguments");

                        // The argument count is read per flow, so different flows can produce
                        // different numbers of Argument elements. A count of zero leaves an empty
                        // Arguments element. ArgNum widens j + 1 to UInt16, so the first argument
                        // is numbered 1.
                        for (byte j = 0; j < settings.PrimaryDeviceArgumentCount; j++)
                        {
                            var value = settings.GetPrimaryDeviceArgumentValue(j);

                            writer.WriteStartElement("Argument");

                            writer.WriteAttributeString("ArgNum", ((UInt16) (j + 1)).ToString(cInfo));
                            writer.WriteAttributeString("Value", value.ToString(cInfo));

                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();

                        writer.WriteStartElement("LevelAreaTable");

                        // Exactly 60 Record elements are written, numbered 1 to 60, so the table's
                        // shape never depends on the device; only the values change.
                        for (byte j = 0; j < 60; j++)
                        {
                            writer.WriteStartElement("Record");

                            writer.WriteAttributeString("RecNum", ((UInt16) (j + 1)).ToString(cInfo));

                            // The level-area table holds data only for the level/area
                            // device. Table row 0 supplies Area and row 1 supplies VMult, for each
                            // of the 60 columns.
                            if (settings.PrimaryDeviceId == PrimaryDeviceType.AreaVelocityLevelArea)
                            {
                                // GetTableValue takes the row first and the column second, with j
                                // as the column. Record 5, for example, reads column 4 of row 0
                                // for Area and row 1 for VMult.
                                writer.WriteAttributeString("Area", settings.GetTableValue(0, j).ToString(cInfo));
                                writer.WriteAttributeString("VMult", settings.GetTableValue(1, j).ToString(cInfo));
                            }
                            else
                            {
                                // For any other device both values are written as the culture's
                                // zero. Whatever the shared table storage holds for that device is
                                // therefore left out of this table.
                                writer.WriteAttributeString("Area", 0.0f.ToString(cInfo));
                                writer.WriteAttributeString("VMult", 0.0f.ToString(cInfo));
                            }

                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();

                        writer.WriteStartElement("HeadFlowTable");

                        // This uses the same 60-record layout as the level-area table, but each
                        // record carries a single FlowRate attribute.
                        for (byte j = 0; j < 60; j++)
                        {
                            writer.WriteStartElement("Record");

                            writer.WriteAttributeString("RecNum", ((UInt16) (j + 1)).ToString(cInfo));

                            // The head-flow table holds data only for the head/flow device, which
                            // reads row 0 of the same table storage the flume uses. Only one of
                            // the two tables can therefore be non-zero for a given flow.
                            if (settings.PrimaryDeviceId == PrimaryDeviceType.HeadFlow)
                            {
                                writer.WriteAttributeString("FlowRate", settings.GetTableValue(0, j).ToString(cInfo));
                            }
                            else
                            {
                                // Zero is written unless the device is HeadFlow. For a level-area
                                // flow, this table is therefore all zeros even though row 0 holds
                                // its Area values.
                                writer.WriteAttributeString("FlowRate", 0.0f.ToString(cInfo));
                            }

                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();

                        // Closes the Flow element opened at the top of this iteration, after its
                        // three child elements.
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    // IO9000Settings holds five child elements in fixed order: AnalogInputs,
                    // AnalogOutputs, DigitalOutputs, DigitalInputs and AcRelays.
                    writer.WriteStartElement("IO9000Settings");

                    writer.WriteStartElement("AnalogInputs");

                    // The analog input count comes from a member of AnalogInputSettings, while
                    // outputs and digital inputs use counts on this class. Each settings array
                    // must be at least as long as its count.
                    for (int i = 0; i < AnalogInputSettings.AnalogInputCountIo9000; i++)
                    {
                        IAnalogInputSettings settings = Io9000AnalogInputSettings[i];

                        writer.WriteStartElement("Record");

                        writer.WriteAttributeString("InputNum", ((Int16) (i + 1)).ToString(cInfo));
                        // IsEnabled goes through ToString(cInfo) rather than the "1"/"0" form used
                        // in the sensor groups, so its text is whatever that type's own formatting
                        // produces.
                        writer.WriteAttributeString("IsEnabled", settings.IsEnabled.ToString(cInfo));
                        writer.WriteAttributeString("ParameterType", ((Int16) settings.ParameterType).ToString(cInfo));
                        writer.WriteAttributeString("LoopScale", ((Byte) settings.LoopScale).ToString(cInfo));
                        writer.WriteAttributeString("LowEndCalibrationAdcCounts", settings.LowEndCalibrationAdcCounts.ToString(cInfo));
                        writer.WriteAttributeString("HighEndCalibrationAdcCounts", settings.HighEndCalibrationAdcCounts.ToString(cInfo));
                        writer.WriteAttributeString("LowProcessValue", settings.LowProcessValue.ToString(cInfo));
                        writer.WriteAttributeString("HighProcessValue", settings.HighProcessValue.ToString(cInfo));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    writer.WriteStartElement("AnalogOutputs");

                    for (int i = 0; i < AnalogOutputIo9000Count; i++)
                    {
                        IAnalogOutputSettings settings = Io9000AnalogOutputSettings[i];

                        writer.WriteStartElement("Record");

                        // Output records reuse the Record element name, so they are told apart
                        // from input records only by their parent, AnalogOutputs versus
                        // AnalogInputs.
                        writer.WriteAttributeString("OutputNum", ((Int16) (i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("IsEnabled", settings.IsEnabled.ToString(cInfo));
                        writer.WriteAttributeString("InputSource", ((Byte) settings.LogChannelSource).ToString(cInfo));
                        writer.WriteAttributeString("LoopScale", ((Byte) settings.LoopScale).ToString(cInfo));
                        writer.WriteAttributeString("LoopPower", ((Byte) settings.LoopPower).ToString(cInfo));
                        // LowLoopValue and HighLoopValue are filled from the LowProcessValue and
                        // HighProcessValue properties, so a reader must map these attribute names
                        // back to those properties.
                        writer.WriteAttributeString("LowLoopValue", settings.LowProcessValue.ToString(cInfo));
                        writer.WriteAttributeString("HighLoopValue", settings.HighProcessValue.ToString(cInfo));
                        writer.WriteAttributeString("ErrorLoopValue", settings.ErrorLoopValue.ToString(cInfo));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    writer.WriteStartElement("DigitalOutputs");

                    // Digital outputs and AC relays have no Record children. Each channel's flag
                    // is an attribute on the group element, taken from its own numbered property.
                    writer.WriteAttributeString("IsIo9000DigitalOutput1Enabled", IsIo9000DigitalOutput1Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsIo9000DigitalOutput2Enabled", IsIo9000DigitalOutput2Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsIo9000DigitalOutput3Enabled", IsIo9000DigitalOutput3Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsIo9000DigitalOutput4Enabled", IsIo9000DigitalOutput4Enabled.ToString(cInfo));

                    writer.WriteEndElement();

                    writer.WriteStartElement("DigitalInputs");

                    // PowerSource is written on DigitalInputs before any Record child starts, the
                    // only point at which this element still accepts an attribute.
                    writer.WriteAttributeString("PowerSource", ((Byte)Io9000DigitalInputPowerSourceType).ToString(cInfo));
                    for (int i = 0; i < DigitalInputIo9000Count; i++)
                    {
                        IDigitalInputSettings settings = Io9000DigitalInputSettings[i];

                        writer.WriteStartElement("Record");

                        writer.WriteAttributeString("InputNum", ((Int16) (i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("IsEnabled", settings.IsEnabled.ToString(cInfo));
                        writer.WriteAttributeString("Trigger", ((Byte) settings.Trigger).ToString(cInfo));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    writer.WriteStartElement("AcRelays");

                    writer.WriteAttributeString("IsIo9000AcRelay1Enabled", IsIo9000AcRelay1Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsIo9000AcRelay2Enabled", IsIo9000AcRelay2Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsIo9000AcRelay3Enabled", IsIo9000AcRelay3Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsIo9000AcRelay4Enabled", IsIo9000AcRelay4Enabled.ToString(cInfo));

                    writer.WriteEndElement();

                    // Closes IO9000Settings. The groups after this are its siblings inside
                    // UserParameters.
                    writer.WriteEndElement();

                    // SamplerPacing is one flat element: the pacing unit and flow source as Byte
                    // codes, and the interval in its own numeric form.
                    writer.WriteStartElement("SamplerPacing");

                    writer.WriteAttributeString("SamplerPacingUnit", ((Byte)FlowPaceUnit).ToString(cInfo));
                    writer.WriteAttributeString("SamplerPacingFlowSource", ((Byte)FlowPaceSource).ToString(cInfo));
                    writer.WriteAttributeString("SamplerPacingInterval", FlowPaceInterval.ToString(cInfo));

                    writer.WriteEndElement();

                    // The internal I/O group follows the IO9000 layout with differences. Its
                    // single analog input is written as attributes directly on AnalogInputs, not
                    // as a Record, and adds Type and pulse fields.
                    writer.WriteStartElement("InternalIOSettings");

                    writer.WriteStartElement("AnalogInputs");

                    // The property is read once into a local, so every attribute below comes from
                    // the same settings object.
                    var analogInputSettings = InternalAnalogInputSettings;

                    writer.WriteAttributeString("IsEnabled", analogInputSettings.IsEnabled.ToString(cInfo));
                    writer.WriteAttributeString("ParameterType", ((Int16)analogInputSettings.ParameterType).ToString(cInfo));
                    writer.WriteAttributeString("LoopScale", ((Byte)analogInputSettings.LoopScale).ToString(cInfo));
                    writer.WriteAttributeString("LowEndCalibrationAdcCounts", analogInputSettings.LowEndCalibrationAdcCounts.ToString(cInfo));
                    writer.WriteAttributeString("HighEndCalibrationAdcCounts", analogInputSettings.HighEndCalibrationAdcCounts.ToString(cInfo));
                    writer.WriteAttributeString("LowProcessValue", analogInputSettings.LowProcessValue.ToString(cInfo));
                    writer.WriteAttributeString("HighProcessValue", analogInputSettings.HighProcessValue.ToString(cInfo));
                    writer.WriteAttributeString("Type", analogInputSettings.Type.ToString(cInfo));
                    writer.WriteAttributeString("PulseWidth", analogInputSettings.PulseWidth.ToString(cInfo));
                    writer.WriteAttributeString("PulseFlowVolume", analogInputSettings.PulseFlowVolume.ToString(cInfo));
                    writer.WriteAttributeString("PulseVolumeUnit", ((Byte)analogInputSettings.PulseVolumeUnit).ToString(cInfo));

                    writer.WriteEndElement();

                    writer.WriteStartElement("AnalogOutputs");

                    // Internal analog outputs are counted by AnalogOutputInternalCount and write
                    // the same attributes as the IO9000 outputs, including the LowLoopValue and
                    // HighLoopValue names.
                    for (int i = 0; i < AnalogOutputInternalCount; i++)
                    {
                        IAnalogOutputSettings settings = InternalAnalogOutputSettings[i];

                        writer.WriteStartElement("Record");

                        writer.WriteAttributeString("OutputNum", ((Int16)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("IsEnabled", settings.IsEnabled.ToString(cInfo));
                        writer.WriteAttributeString("InputSource", ((Byte)settings.LogChannelSource).ToString(cInfo));
                        writer.WriteAttributeString("LoopScale", ((Byte)settings.LoopScale).ToString(cInfo));
                        writer.WriteAttributeString("LoopPower", ((Byte)settings.LoopPower).ToString(cInfo));
                        writer.WriteAttributeString("LowLoopValue", settings.LowProcessValue.ToString(cInfo));
                        writer.WriteAttributeString("HighLoopValue", settings.HighProcessValue.ToString(cInfo));
                        writer.WriteAttributeString("ErrorLoopValue", settings.ErrorLoopValue.ToString(cInfo));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    writer.WriteStartElement("DigitalOutputs");

                    // Only two internal digital outputs are written here, and two internal AC
                    // relays below, against four of each in the IO9000 group.
                    writer.WriteAttributeString("IsInternalDigitalOutput1Enabled", IsInternalDigitalOutput1Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsInternalDigitalOutput2Enabled", IsInternalDigitalOutput2Enabled.ToString(cInfo));

                    writer.WriteEndElement();

                    writer.WriteStartElement("DigitalInputs");

                    // As in the IO9000 group, PowerSource has to be written before the Record
                    // children start.
                    writer.WriteAttributeString("PowerSource", ((Byte)InternalDigitalInputPowerSourceType).ToString(cInfo));
                    for (int i = 0; i < DigitalInputInternalCount; i++)
                    {
                        IDigitalInputSettings settings = InternalDigitalInputSettings[i];

                        writer.WriteStartElement("Record");

                        writer.WriteAttributeString("InputNum", ((Int16)(i + 1)).ToString(cInfo));
                        writer.WriteAttributeString("IsEnabled", settings.IsEnabled.ToString(cInfo));
                        writer.WriteAttributeString("Trigger", ((Byte)settings.Trigger).ToString(cInfo));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    writer.WriteStartElement("AcRelays");

                    writer.WriteAttributeString("IsInternalAcRelay1Enabled", IsInternalAcRelay1Enabled.ToString(cInfo));
                    writer.WriteAttributeString("IsInternalAcRelay2Enabled", IsInternalAcRelay2Enabled.ToString(cInfo));

                    writer.WriteEndElement();

                    writer.WriteEndElement();

                    // TotalizerSettings is one flat element. For each of seven sources (four
                    // ports, the internal analog input and two IO9000 analog inputs) it writes an
                    // enable flag, a display unit and a scaling factor, then the mechanical
                    // totalizer fields.
                    writer.WriteStartElement("TotalizerSettings");

                    var totalizerSettings = TotalizerSettings;

                    writer.WriteAttributeString("IsPort1Enable", totalizerSettings.IsPort1Enable.ToString(cInfo));
                    writer.WriteAttributeString("Port1DisplayUnit", ((Byte) totalizerSettings.Port1DisplayUnit).ToString(cInfo));
                    // Scaling factors are cast to Byte like the units, so they are stored as whole
                    // numbers from 0 to 255.
                    writer.WriteAttributeString("Port1ScalingFactor", ((Byte) totalizerSettings.Port1ScalingFactor).ToString(cInfo));
                    writer.WriteAttributeString("IsPort2Enable", totalizerSettings.IsPort2Enable.ToString(cInfo));
                    writer.WriteAttributeString("Port2DisplayUnit", ((Byte) totalizerSettings.Port2DisplayUnit).ToString(cInfo));
                    writer.WriteAttributeString("Port2ScalingFactor", ((Byte) totalizerSettings.Port2ScalingFactor).ToString(cInfo));
                    writer.WriteAttributeString("IsPort3Enable", totalizerSettings.IsPort3Enable.ToString(cInfo));
                    writer.WriteAttributeString("Port3DisplayUnit", ((Byte) totalizerSettings.Port3DisplayUnit).ToString(cInfo));
                    writer.WriteAttributeString("Port3ScalingFactor", ((Byte) totalizerSettings.Port3ScalingFactor).ToString(cInfo));
                    writer.WriteAttributeString("IsPort4Enable", totalizerSettings.IsPort4Enable.ToString(cInfo));
                    writer.WriteAttributeString("Port4DisplayUnit", ((Byte) totalizerSettings.Port4DisplayUnit).ToString(cInfo));
                    writer.WriteAttributeString("Port4ScalingFactor", ((Byte) totalizerSettings.Port4ScalingFactor).ToString(cInfo));
                    writer.WriteAttributeString("IsInternalAIEnable", totalizerSettings.IsInternalAIEnable.ToString(cInfo));
                    writer.WriteAttributeString("InternalAIDisplayUnit", ((Byte) totalizerSettings.InternalAIDisplayUnit).ToString(cInfo));
                    writer.WriteAttributeString("InternalAIScalingFactor", ((Byte) totalizerSettings.InternalAIScalingFactor).ToString(cInfo));
                    writer.WriteAttributeString("IsIO9000AI1Enable", totalizerSettings.IsIO9000AI1Enable.ToString(cInfo));
                    writer.WriteAttributeString("IO9000AI1DisplayUnit", ((Byte) totalizerSettings.IO9000AI1DisplayUnit).ToString(cInfo));
                    writer.WriteAttributeString("IO9000AI1ScalingFactor", ((Byte) totalizerSettings.IO9000AI1ScalingFactor).ToString(cInfo));
                    writer.WriteAttributeString("IsIO9000AI2Enable", totalizerSettings.IsIO9000AI2Enable.ToString(cInfo));
                    writer.WriteAttributeString("IO9000AI2DisplayUnit", ((Byte) totalizerSettings.IO9000AI2DisplayUnit).ToString(cInfo));
                    writer.WriteAttributeString("IO9000AI2ScalingFactor", ((Byte) totalizerSettings.IO9000AI2ScalingFactor).ToString(cInfo));
                    writer.WriteAttributeString("IsMechanicalTotalizerEnable", totalizerSettings.IsMechanicalTotalizerEnable.ToString(cInfo));
                    writer.WriteAttributeString("MechanicalTotalizerUnit", ((Byte) totalizerSettings.MechanicalTotalizerUnit).ToString(cInfo));
                    writer.WriteAttributeString("MechanicalTotalizerVolumePerPulse", totalizerSettings.MechanicalTotalizerVolumePerPulse.ToString(cInfo));
                    writer.WriteAttributeString("MechanicalTotalizerFlowSource", ((Byte) totalizerSettings.MechanicalTotalizerFlowSource).ToString(cInfo));
                    writer.WriteAttributeString("MechanicalTotalizerPulseWidth", totalizerSettings.MechanicalTotalizerPulseWidth.ToString(cInfo));
                    writer.WriteAttributeString("MechanicalTotalizerDelayBetweenPulses", totalizerSettings.MechanicalTotalizerDelayBetweenPulses.ToString(cInfo));

                    writer.WriteEndElement();

                    // Each of the four ports writes its assignment value through ToString(cInfo)
                    // and its sensor type cast to Int32.
                    writer.WriteStartElement("PortAssignments");

                    writer.WriteAttributeString("Port1", Port1.ToString(cInfo));
                    writer.WriteAttributeString("Port1SensorType", ((Int32) Port1SensorType).ToString(cInfo));
                    writer.WriteAttributeString("Port2", Port2.ToString(cInfo));
                    writer.WriteAttributeString("Port2SensorType", ((Int32) Port2SensorType).ToString(cInfo));
                    writer.WriteAttributeString("Port3", Port3.ToString(cInfo));
                    writer.WriteAttributeString("Port3SensorType", ((Int32) Port3SensorType).ToString(cInfo));
                    writer.WriteAttributeString("Port4", Port4.ToString(cInfo));
                    writer.WriteAttributeString("Port4SensorType", ((Int32) Port4SensorType).ToString(cInfo));

                    writer.WriteEndElement();

                    // These three calls close UserParameters, Site and SiteParameters, in that
                    // order. They reach the right elements only if every start above is matched by
                    // its own end.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    // WriteEndDocument would close anything still open, but every element is
                    // already closed here, so it only ends the document.
                    writer.WriteEndDocument();
                    // Flush pushes any text the XmlTextWriter still holds into the StringWriter.
                    // Without it the returned string could be cut short.
                    writer.Flush();

                    // The string is taken inside both using blocks, before the writers are
                    // disposed, so the caller receives the whole document, declaration included.
                    return textWriter.ToString();
                }
            }
        }

        #endregion
    }
}
