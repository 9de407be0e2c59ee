/*
 * Resets a ProgramSettings object to its defaults and renders it as a multi-line text dump. Clear
 * turns off handling of child data-changed events while it writes default units, enable flags,
 * pacing and port values, and calls Clear on every child settings object. A finally block then
 * turns handling back on, drops the cached header and body CRCs, and can raise one data-changed
 * notification. GetLogChannel and GetChannelAlarmSettings check an index against a fixed bound
 * before using it. ToString walks the same settings groups in a fixed order, and GetXMLString
 * forwards to its overload with enUS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    ///     Implements the IProgramSettings interface.
    /// </summary>
    public partial class ProgramSettings : IProgramSettings
    {
        /// <summary>
        ///     Clears the program settings
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            // Handling of child data-changed events is off for the whole reset. The finally block
            // turns it back on even if one of the Clear calls below throws, so the object can't be
            // left ignoring its children.
            _handleChildDataChangedEvents = false;

            try
            {
                // FileNumber, ManufacturerId and InstrumentId are set through their properties,
                // while most values below are written straight to backing fields. _version gets
                // CurrentVersion, so a cleared object carries the current version whatever it held
                // before.
                FileNumber = 23;
                ManufacturerId = ManufacturerIdType.Garlavia;
                InstrumentId = InstrumentIdType.FS950;
                _version = CurrentVersion;

                // Units default to US customary: flow in gallons per minute, volume in gallons,
                // levels and distances in inches, velocities in feet per second, and temperature
                // in Celsius. Quantities with no physical unit, such as counts, gain, pH and bins,
                // get UnitType.Empty.
                _unitSystem = UnitSystemType.UsCustomary;
                _powerSupplyUnit = UnitType.Volts;
                _rainUnit = UnitType.Inches;
                _flowUnit = UnitType.GallonsPerMinute;
                _flowVolumeUnit = UnitType.Gallons;
                _levelUnit = UnitType.Inches;
                _velocityUnit = UnitType.FeetPerSecond;
                _temperatureUnit = UnitType.Celsius;
                _surfaceVelocityUnit = UnitType.FeetPerSecond;
                _distanceUnit = UnitType.Inches;
                _minDistanceUnit = UnitType.Inches;
                _maxDistanceUnit = UnitType.Inches;
                _distanceCountsUnit = UnitType.Empty;
                _surchargeLevelUnit = UnitType.Inches;
                _pmrUnit = UnitType.Empty;
                _nosUnit = UnitType.Empty;
                _conductivityUnit = UnitType.Empty;
                _surchargeVelocityUnit = UnitType.FeetPerSecond;
                _gainUnit = UnitType.Empty;
                _measurementFlagUnit = UnitType.Empty;
                _rawLevelUnit = UnitType.Inches;
                _pHUnit = UnitType.Empty;
                _bestScaleUnit = UnitType.Empty;
                _binsUnit = UnitType.Empty;
                _analogInputAUnit = UnitType.Empty;
                _analogInputBUnit = UnitType.Empty;
                _analogInputOnBoardUnit = UnitType.Empty;
                // All four IO9000 AC relay flags and all four IO9000 digital output flags start
                // disabled.
                _isIo9000AcRelay1Enabled = false;
                _isIo9000AcRelay2Enabled = false;
                _isIo9000AcRelay3Enabled = false;
                _isIo9000AcRelay4Enabled = false;
                _isIo9000DigitalOutput1Enabled = false;
                _isIo9000DigitalOutput2Enabled = false;
                _isIo9000DigitalOutput3Enabled = false;
                _isIo9000DigitalOutput4Enabled = false;

                // The internal analog input is one settings object rather than a collection, so it
                // is cleared directly. Only two internal digital outputs and two internal relays
                // exist here, against four of each on the IO9000.
                _internalAnalogInputSettings.Clear();
                _isInternalDigitalOutput1Enabled = false;
                _isInternalDigitalOutput2Enabled = false;
                _isInternalAcRelay1Enabled = false;
                _isInternalAcRelay2Enabled = false;


                // Sampler flow pacing defaults are set through properties: gallons, no flow
                // source, and an interval of 100.
                FlowPaceUnit = UnitType.Gallons;
                FlowPaceSource = FlowSourceType.None;
                FlowPaceInterval = 100F;

                // Clear the log channels
                foreach (var logChannel in _logChannels) logChannel.Clear();

                // Clear the channel alarms
                foreach (var channelAlarm in _channelAlarms) channelAlarm.Clear();

                // Clear the system alarms
                foreach (var systemAlarm in _systemAlarms) systemAlarm.Clear();


                // Clear the ports
                foreach (var settings in _floDarSettings) settings.Clear();
                // Only the elements are reset. This code neither adds nor removes entries, so the
                // indexed lookups in ToString still find an element in each slot they read.
                foreach (var settings in _floTote3Settings) settings.Clear();
                foreach (var settings in _av9000Settings) settings.Clear();
                // Totalizer settings are a single object, unlike the per-port collections around
                // it.
                _totalizerSettings.Clear();
                foreach (var settings in _us9000Settings) settings.Clear();
                foreach (var settings in _bl9000Settings) settings.Clear();
                foreach (var settings in _pHSensorSettings) settings.Clear();
                foreach (var settings in _flowSettings) settings.Clear();

                foreach (var settings in _io9000AnalogInputSettings) settings.Clear();
                foreach (var settings in _io9000AnalogOutputSettings) settings.Clear();

                foreach (var settings in _internalAnalogOutputSettings) settings.Clear();

                foreach (var settings in _io9000DigitalInputSettings) settings.Clear();
                foreach (var settings in _internalDigitalInputSettings) settings.Clear();

                // All four ports get the same value, 4, and a sensor type of NotDetected.
                Port1 = 4;
                Port1SensorType = SensorType.NotDetected;

                Port2 = 4;
                Port2SensorType = SensorType.NotDetected;

                Port3 = 4;
                Port3SensorType = SensorType.NotDetected;

                Port4 = 4;
                Port4SensorType = SensorType.NotDetected;

                // Each port's display time is zeroed and its end time is set to Y2KTime.Y2K.
                Port1DisplayTime = 0;
                Port1DisplayEndTime = Y2KTime.Y2K;
                Port2DisplayTime = 0;
                Port2DisplayEndTime = Y2KTime.Y2K;
                Port3DisplayTime = 0;
                Port3DisplayEndTime = Y2KTime.Y2K;
                Port4DisplayTime = 0;
                Port4DisplayEndTime = Y2KTime.Y2K;
            }
            finally
            {
                // This runs whether or not the try block finished. Child handling is switched back
                // on, and both cached CRCs are set to null so values computed before the reset are
                // not kept for the new contents.
                _handleChildDataChangedEvents = true;
                _bodyCrc = null;
                _headerCrc = null;

                // A single notification with an empty string argument, raised only when the caller
                // asks for it. Because it sits in the finally block, it is also raised when a
                // Clear call above threw, before that exception propagates.
                if (callDataChangedEvent) DoDataChanged("");
            }
        }


        /// <summary>
        ///     Gets the log channel at a specific index
        /// </summary>
        /// <param name="index">The index of the log channel</param>
        /// <returns>The log channel</returns>
        public LogChannel GetLogChannel(int index)
        {
            // Valid indices are 0 to 15. For example, -1 or 16 throws IndexOutOfRangeException
            // before LogChannels is read.
            if (index < 0 || index >= 16)
                throw new IndexOutOfRangeException();
            // The cast assumes the stored element is a LogChannel. An element of another type
            // would raise InvalidCastException here.
            return (LogChannel)LogChannels[index];
        }

        /// <summary>
        ///     Gets the channel alarm at a specific index
        /// </summary>
        /// <param name="index">The index of the channel alarm</param>
        /// <returns>The channel alarm</returns>
        public IChannelAlarm GetChannelAlarmSettings(int index)
        {
            // Valid indices are 0 to 31, and anything outside that throws before ChannelAlarms is
            // read. The element is returned as the interface, without a cast.
            if (index < 0 || index >= 32)
                throw new IndexOutOfRangeException();
            return ChannelAlarms[index];
        }

        /// <summary>
        ///     Gets a string representation of the ProgramSettings object
        /// </summary>
        /// <returns>A string</returns>
        public override string ToString()
        {
            // Each appended piece starts with its own CRLF, so sections are separated by line
            // breaks and the result does not end with one. Sections with a blank line before them
            // start with a double CRLF.
            var programSettingsData = new StringBuilder();

            // Identifiers come first, then one line per unit property, then the log channels,
            // alarms, recipients, per-port sensor settings, flow settings, IO9000 IO, sampler
            // pacing and internal IO.
            programSettingsData.AppendFormat("File Version: {0}", Version);
            programSettingsData.AppendFormat("\r\nManufacture ID: {0}", ManufacturerId);
            programSettingsData.AppendFormat("\r\nInstrument ID: {0}", InstrumentId);

            programSettingsData.AppendFormat("\r\nUnitSystem: {0}", UnitSystem);
            programSettingsData.AppendFormat("\r\nUnitsPowerSupply: {0}", PowerSupplyUnit);
            programSettingsData.AppendFormat("\r\nUnitsRain: {0}", RainUnit);
            programSettingsData.AppendFormat("\r\nUnitsFlow: {0}", FlowUnit);
            programSettingsData.AppendFormat("\r\nUnitsLevel: {0}", LevelUnit);
            programSettingsData.AppendFormat("\r\nUnitsVelocity: {0}", VelocityUnit);
            programSettingsData.AppendFormat("\r\nUnitsTemperature: {0}", TemperatureUnit);
            programSettingsData.AppendFormat("\r\nUnitsSurfaceVelocity: {0}", SurchargeVelocityUnit);
            programSettingsData.AppendFormat("\r\nUnitsDistance: {0}", DistanceUnit);
            programSettingsData.AppendFormat("\r\nUnitsMinimumDistance: {0}", MinimumDistanceUnit);
            programSettingsData.AppendFormat("\r\nUnitsMaximumDistance: {0}", MaximumDistanceUnit);
            programSettingsData.AppendFormat("\r\nUnitsDistanceCounts: {0}", DistanceCountsUnit);
            programSettingsData.AppendFormat("\r\nUnitsSurchargeLevel: {0}", SurchargeLevelUnit);
            programSettingsData.AppendFormat("\r\nUnitsPmr: {0}", PmrUnit);
            programSettingsData.AppendFormat("\r\nUnitsNos: {0}", NosUnit);
            programSettingsData.AppendFormat("\r\nUnitsConductivity: {0}", ConductivityUnit);
            programSettingsData.AppendFormat("\r\nUnitsSurchargeVelocity: {0}", SurchargeVelocityUnit);
            programSettingsData.AppendFormat("\r\nUnitsGain: {0}", GainUnit);
            programSettingsData.AppendFormat("\r\nUnitsMeasurementFlag: {0}", MeasurementFlagUnit);
            programSettingsData.AppendFormat("\r\nUnitsRawLevel: {0}", RawLevelUnit);
            programSettingsData.AppendFormat("\r\nUnitspH: {0}", pHUnit);
            programSettingsData.AppendFormat("\r\nUnitsBestScale: {0}", BestScaleUnit);
            programSettingsData.AppendFormat("\r\nUnitsBins: {0}", BinsUnit);

            // List the log channels
            for (ushort i = 0; i < LogChannelCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\nLog Channel {0}:\r\n{1}", i, LogChannels[i]);

            // List the channel alarms
            for (ushort i = 0; i < ChannelAlarmCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\nChannel Alarm {0}:\r\n{1}", i, ChannelAlarms[i]);

            // List the system alarms
            for (ushort i = 0; i < SystemAlarmCount; ++i)
                programSettingsData.AppendFormat("\r\nSystem Alarms:\r\n{0}", SystemAlarms[i]);

            // List the alarm recipients
            programSettingsData.AppendFormat("\r\nAlarm Recipients:\r\n{0}", AlarmRecipients);
            // Email and mobile recipients are each listed as five numbered entries. The loop index
            // is zero-based for the lookup but printed one-based, so i = 0 prints "EmailNum - 1"
            // followed by GetEmailRecipient(0).
            programSettingsData.AppendFormat("\r\nEmailRecipients:\r\n");
            for (var i = 0; i < 5; i++)
            {
                programSettingsData.AppendFormat("\r\nEmailNum - {0}\r\n", i + 1);
                programSettingsData.AppendFormat("\r\nData - {0}", AlarmRecipients.GetEmailRecipient(i));
            }

            programSettingsData.AppendFormat("\r\nMobileRecipients:\r\n");
            // Same five-entry layout as the email list. Here the number line ends in a space
            // rather than a line break, so the entry spacing differs from the email block.
            for (var i = 0; i < 5; i++)
            {
                programSettingsData.AppendFormat("\r\nMobileNum - {0} ", i + 1);
                programSettingsData.AppendFormat("\r\nData - {0}", AlarmRecipients.GetMobileRecipient(i));
            }

            // List the Flo-Dar port configurations
            for (ushort i = 0; i < PortCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\nFlo-Dar Port {0}:\r\n{1}", i, FloDarSettings[i]);

            // List the Flo-Tote3 port configurations
            for (ushort i = 0; i < PortCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\nFlo-Tote Port {0}:\r\n{1}", i, FloTote3Settings[i]);

            // List the AV9000 port configurations
            for (ushort i = 0; i < PortCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\nAV9000 Port {0}:\r\n{1}", i, Av9000Settings[i]);

            // List the US 9000 port configurations
            for (ushort i = 0; i < PortCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\nUS9000 Port {0}:\r\n{1}", i, Us9000Settings[i]);

            // List the pH port configurations
            for (ushort i = 0; i < PortCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\npH Port {0}:\r\n{1}", i, pHSensorSettings[i]);

            // List the Flow port configurations
            for (ushort i = 0; i < FlowSettingCount; ++i)
                programSettingsData.AppendFormat("\r\n\r\nFlow Setting {0}:\r\n{1}", i, FlowSettings[i]);

            // List the IO9000 settings
            programSettingsData.AppendFormat("\r\nIO9000Settings");

            // List Analog Inputs
            programSettingsData.AppendFormat("\r\nAnalogInputs\r\n");
            // The IO9000 analog input count comes from AnalogInputSettings.AnalogInputCountIo9000.
            // The output and digital input loops below use counts on this class instead.
            for (ushort i = 0; i < AnalogInputSettings.AnalogInputCountIo9000; ++i)
            {
                var io9000AnalogInputSetting = Io9000AnalogInputSettings[i];
                // i is a ushort, and i + 1 is promoted to int, so inputs are numbered from 1. The
                // first input prints "InputNum: 1".
                programSettingsData.AppendFormat("\r\nInputNum: {0}", i + 1);
                programSettingsData.AppendFormat("\r\nIsEnabled: {0}", io9000AnalogInputSetting.IsEnabled);
                programSettingsData.AppendFormat("\r\nParameterType: {0}", io9000AnalogInputSetting.ParameterType);
                // Each input lists its calibration pair, the low and high ADC counts, next to the
                // low and high process values.
                programSettingsData.AppendFormat("\r\nLoopScale: {0}", io9000AnalogInputSetting.LoopScale);
                programSettingsData.AppendFormat("\r\nLowEndCalibrationAdcCounts: {0}",
                    io9000AnalogInputSetting.LowEndCalibrationAdcCounts);
                programSettingsData.AppendFormat("\r\nHighEndCalibrationAdcCounts: {0}",
                    io9000AnalogInputSetting.HighEndCalibrationAdcCounts);
                programSettingsData.AppendFormat("\r\nLowProcessValue: {0}", io9000AnalogInputSetting.LowProcessValue);
                programSettingsData.AppendFormat("\r\nHighProcessValue: {0}",
                    io9000AnalogInputSetting.HighProcessValue);
            }

            // List Analog Outputs
            programSettingsData.AppendFormat("\r\nAnalogOutputs");
            for (ushort i = 0; i < AnalogOutputIo9000Count; ++i)
            {
                var io9000AnalogOutputSetting = Io9000AnalogOutputSettings[i];
                // The cast applies to i before the addition, so the sum is an int and the number
                // printed is the same one-based value as in the other loops.
                programSettingsData.AppendFormat("\r\nOutputNum: {0}", (short)i + 1);
                programSettingsData.AppendFormat("\r\nIsEnabled: {0}", io9000AnalogOutputSetting.IsEnabled);
                // The "InputSource" label shows the output's LogChannelSource value.
                programSettingsData.AppendFormat("\r\nInputSource: {0}", io9000AnalogOutputSetting.LogChannelSource);
                programSettingsData.AppendFormat("\r\nLoopScale: {0}", io9000AnalogOutputSetting.LoopScale);
                programSettingsData.AppendFormat("\r\nLoopPower: {0}", io9000AnalogOutputSetting.LoopPower);
                // The "LowLoopValue" and "HighLoopValue" labels show LowProcessValue and
                // HighProcessValue.
                programSettingsData.AppendFormat("\r\nLowLoopValue: {0}", io9000AnalogOutputSetting.LowProcessValue);
                programSettingsData.AppendFormat("\r\nHighLoopValue: {0}", io9000AnalogOutputSetting.HighProcessValue);
                programSettingsData.AppendFormat("\r\nErrorLoopValue: {0}",
                    io9000AnalogOutputSetting.ErrorLoopValue);
            }

            // List Digital Outputs
            programSettingsData.AppendFormat("\r\nDigitalOutputs");
            // IO9000 digital outputs are four separate boolean properties rather than a
            // collection, so each is printed by name.
            programSettingsData.AppendFormat("\r\nIsIo9000DigitalOutput1Enabled: {0}", IsIo9000DigitalOutput1Enabled);
            programSettingsData.AppendFormat("\r\nIsIo9000DigitalOutput2Enabled: {0}", IsIo9000DigitalOutput2Enabled);
            programSettingsData.AppendFormat("\r\nIsIo9000DigitalOutput3Enabled: {0}", IsIo9000DigitalOutput3Enabled);
            programSettingsData.AppendFormat("\r\nIsIo9000DigitalOutput4Enabled: {0}", IsIo9000DigitalOutput4Enabled);

            // List DigitalInputs
            programSettingsData.AppendFormat("\r\nDigitalInputs");
            // The power source is printed once for the whole digital input group, before the
            // per-input enable flags.
            programSettingsData.AppendFormat("\r\nPowerSource: {0}", Io9000DigitalInputPowerSourceType);
            for (ushort i = 0; i < DigitalInputIo9000Count; ++i)
            {
                var io9000DigitalInputSetting = Io9000DigitalInputSettings[i];
                programSettingsData.AppendFormat("\r\nInputNum: {0}", i + 1);
                programSettingsData.AppendFormat("\r\nIsEnabled: {0}", io9000DigitalInputSetting.IsEnabled);
            }

            // List AcRelays
            programSettingsData.AppendFormat("\r\nAcRelays");
            // The four IO9000 AC relays are printed as individual properties, in relay order.
            programSettingsData.AppendFormat("\r\nIsIo9000AcRelay1Enabled: {0}", IsIo9000AcRelay1Enabled);
            programSettingsData.AppendFormat("\r\nIsIo9000AcRelay2Enabled: {0}", IsIo9000AcRelay2Enabled);
            programSettingsData.AppendFormat("\r\nIsIo9000AcRelay3Enabled: {0}", IsIo9000AcRelay3Enabled);
            programSettingsData.AppendFormat("\r\nIsIo9000AcRelay4Enabled: {0}", IsIo9000AcRelay4Enabled);

            // List Sampler Pacing Settings
            programSettingsData.AppendFormat("\r\nSamplerPacingUnit: {0}", FlowPaceUnit);
            // Sampler pacing is printed between the IO9000 and internal IO sections, with the same
            // three values that Clear resets.
            programSettingsData.AppendFormat("\r\nSamplerPacingFlowSource: {0}", FlowPaceSource);
            programSettingsData.AppendFormat("\r\nSamplerPacingInterval: {0}", FlowPaceInterval);

            // List internal IO
            programSettingsData.AppendFormat("\r\n\r\nInternalIOSettings");
            // The internal IO section follows the IO9000 layout. Because the internal analog input
            // is a single object, no input number is printed for it.
            programSettingsData.AppendFormat("\r\nAnalogInputs");
            // The property is read once into a local, and every following line reads from that
            // same reference.
            var internalAnalogInputSetting = InternalAnalogInputSettings;
            programSettingsData.AppendFormat("\r\nIsEnabled: {0}", internalAnalogInputSetting.IsEnabled);
            programSettingsData.AppendFormat("\r\nParameterType: {0}", internalAnalogInputSetting.ParameterType);
            programSettingsData.AppendFormat("\r\nLoopScale: {0}", internalAnalogInputSetting.LoopScale);
            programSettingsData.AppendFormat("\r\nLowEndCalibrationAdcCounts: {0}",
                internalAnalogInputSetting.LowEndCalibrationAdcCounts);
            programSettingsData.AppendFormat("\r\nHighEndCalibrationAdcCounts: {0}",
                internalAnalogInputSetting.HighEndCalibrationAdcCounts);
            programSettingsData.AppendFormat("\r\nLowProcessValue: {0}", internalAnalogInputSetting.LowProcessValue);
            programSettingsData.AppendFormat("\r\nHighProcessValue: {0}", internalAnalogInputSetting.HighProcessValue);
            programSettingsData.AppendFormat("\r\nAnalogOutputs");
            // Internal analog outputs are looped the same way as the IO9000 outputs, using
            // AnalogOutputInternalCount for the bound.
            for (ushort i = 0; i < AnalogOutputInternalCount; ++i)
            {
                var internalAnalogOutputSetting = InternalAnalogOutputSettings[i];
                programSettingsData.AppendFormat("\r\nOutputNum: {0}", i + 1);
                programSettingsData.AppendFormat("\r\nIsEnabled: {0}", internalAnalogOutputSetting.IsEnabled);
                programSettingsData.AppendFormat("\r\nInputSource: {0}", internalAnalogOutputSetting.LogChannelSource);
                programSettingsData.AppendFormat("\r\nLoopScale: {0}", internalAnalogOutputSetting.LoopScale);
                programSettingsData.AppendFormat("\r\nLoopPower: {0}", internalAnalogOutputSetting.LoopPower);
                programSettingsData.AppendFormat("\r\nLowLoopValue: {0}", internalAnalogOutputSetting.LowProcessValue);
                programSettingsData.AppendFormat("\r\nHighLoopValue: {0}", internalAnalogOutputSetting.HighProcessValue);
                programSettingsData.AppendFormat("\r\nErrorLoopValue: {0}",
                    internalAnalogOutputSetting.ErrorLoopValue);
            }

            // Only two internal digital outputs are printed, against four on the IO9000.
            programSettingsData.AppendFormat("\r\nDigitalOutputs");
            programSettingsData.AppendFormat("\r\nIsInternalDigitalOutput1Enabled: {0}",
                IsInternalDigitalOutput1Enabled);
            programSettingsData.AppendFormat("\r\nIsInternalDigitalOutput2Enabled: {0}",
                IsInternalDigitalOutput2Enabled);
            programSettingsData.AppendFormat("\r\nDigitalInputs");
            // As with the IO9000 group, the power source line comes before the per-input flags.
            programSettingsData.AppendFormat("\r\nPowerSource: {0}", InternalDigitalInputPowerSourceType);
            for (ushort i = 0; i < DigitalInputInternalCount; ++i)
            {
                var internalDigitalInputSetting = InternalDigitalInputSettings[i];
                programSettingsData.AppendFormat("\r\nInputNum: {0}", i + 1);
                programSettingsData.AppendFormat("\r\nIsEnabled: {0}", internalDigitalInputSetting.IsEnabled);
            }

            // Only two internal AC relays are printed.
            programSettingsData.AppendFormat("\r\nAcRelays");
            programSettingsData.AppendFormat("\r\nIsInternalAcRelay1Enabled: {0}", IsInternalAcRelay1Enabled);
            programSettingsData.AppendFormat("\r\nIsInternalAcRelay2Enabled: {0}", IsInternalAcRelay2Enabled);

            // Builds the final string once, from the accumulated buffer.
            return programSettingsData.ToString();
        }

        /// <summary>
        ///     Get the XML string representation of the program settings.
        /// </summary>
        /// <returns>The XML string.</returns>
        public string GetXMLString()
        {
            // The parameterless form passes the enUS field to the overload that takes it, so
            // callers of this form always get output built with that value.
            return GetXMLString(enUS);
        }
    }
}
