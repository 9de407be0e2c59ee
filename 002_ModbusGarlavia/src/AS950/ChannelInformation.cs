/*
 * Builds a fixed snapshot of one logging channel's configuration from the program settings when
 * the object is constructed. For IO port channels, the effective parameter is looked up in the
 * analog input settings, while the raw logged parameter is kept separately as the original. Base
 * and user units are then derived from that effective parameter.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AS950.ExtensionMethods;
using Modbus.Garlavia.AS950.ProgramSettings;

namespace Modbus.Garlavia.AS950
{
	// Describes the configuration of a single logging channel
	public class ChannelInformation : IChannelInformation
	{
		internal ChannelInformation(IProgramSettings programSettings, int logChannelIndex)
		{
			if (programSettings == null)
			{
				throw new ArgumentNullException("programSettings");
			}
			// The index must fall within LogChannels, otherwise the constructor throws before
			// setting any property.
			if (logChannelIndex < 0 || logChannelIndex >= programSettings.LogChannels.Length)
			{
				throw new ArgumentOutOfRangeException("logChannelIndex");
			}

			ILogChannel logChannel = programSettings.LogChannels[logChannelIndex];
			ChannelSource = logChannel.LogChannelSource;
			ChannelSensor = logChannel.LogChannelSensor;
			ChannelParameterOriginal = logChannel.LogChannelParameter;

			if (ChannelSource != ChannelSourceType.IoPort)
			{
				ChannelParameter = logChannel.LogChannelParameter;
			}
			else
			{
				// IO port channels take their parameter from the analog input settings
				int analogInputIndex = (byte)logChannel.LogChannelParameter - (byte)ChannelType.AnalogInputA;
				// The index is the parameter's offset from AnalogInputA, so a parameter one step
				// past AnalogInputA selects AnalogInputSettings[1].
				ChannelParameter = programSettings.AnalogInputSettings[analogInputIndex].ParameterType;
			}

			ChannelPrimaryInterval = logChannel.LogChannelPrimaryInterval;
			ChannelSecondaryInterval = logChannel.LogChannelSecondaryInterval;
			// Units come from the effective parameter rather than the original, so IO port
			// channels report the units of their analog input's parameter type.
			BaseUnit = ChannelParameter.GetBaseUnit();
			UserUnit = ChannelParameter.GetUserUnit(programSettings);
		}

		public ChannelSourceType ChannelSource { get; private set; }

		public SensorType ChannelSensor { get; private set; }

		public ChannelType ChannelParameterOriginal { get; private set; }

		public ChannelType ChannelParameter { get; private set; }

		public LoggingIntervalType ChannelPrimaryInterval { get; private set; }

		public LoggingIntervalType ChannelSecondaryInterval { get; private set; }

		public UnitType BaseUnit { get; private set; }

		public UnitType UserUnit { get; private set; }
	}
}
